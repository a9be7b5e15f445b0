using System;
using System.Globalization;
using SelreFen.IO.Profile;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A symbol of the CSV format; AsciiIndex is its (first) character's code, which results store
    /// to tell how their numbers were written.
    /// </summary>
    public class iSymbolInfo
    {
        public static readonly iSymbolInfo SIDot = new iSymbolInfo(".");
        internal static readonly iSymbolInfo SIComma = new iSymbolInfo(",");
        internal static readonly iSymbolInfo SITab = new iSymbolInfo("\t");
        internal static readonly iSymbolInfo SICrLf = new iSymbolInfo("\r\n");
        internal static readonly iSymbolInfo SILf = new iSymbolInfo("\n");

        private string _Symbol;
        public string Symbol
        {
            get { return _Symbol; }
        }

        public int AsciiIndex
        {
            get { return _Symbol[0]; }
        }

        private iSymbolInfo(string symbol)
        {
            _Symbol = symbol;
        }

        internal static iSymbolInfo FromAsciiIndex(int asciiIndex, params iSymbolInfo[] choices)
        {
            foreach (iSymbolInfo symbol in choices)
            {
                if (symbol.AsciiIndex == asciiIndex)
                    return symbol;
            }
            return null;
        }
    }

    /// <summary>
    /// The format of the CSV files the program exports: decimal symbol '.' or ',', line break CR LF
    /// or LF. The list separator follows the decimal symbol, as the result viewers split the rows:
    /// ',' with a decimal point, a tab with a decimal comma. They are kept in the profile given to
    /// Initialize, section "CSV", keys DecimalSymbol, ListSeparator and LineBreak (the AsciiIndex).
    /// </summary>
    public static class CsvFormatEx
    {
        private const string Section = "CSV";

        private static iSymbolInfo _DecimalSymbol = iSymbolInfo.SIDot;
        private static iSymbolInfo _ListSeparator = iSymbolInfo.SIComma;
        private static iSymbolInfo _LineBreak = iSymbolInfo.SICrLf;

        public static iSymbolInfo DecimalSymbol
        {
            get { return _DecimalSymbol; }
        }

        public static iSymbolInfo ListSeparator
        {
            get { return _ListSeparator; }
        }

        public static iSymbolInfo LineBreak
        {
            get { return _LineBreak; }
        }

        /// <summary>
        /// Reads the format from profile; unknown or missing entries keep the defaults ('.', CR LF).
        /// With saveDefault the format in use is written back.
        /// </summary>
        public static void Initialize(iProfile profile, bool saveDefault)
        {
            if (profile == null)
                return;
            iSymbolInfo symbol = Read(profile, "DecimalSymbol", _DecimalSymbol, iSymbolInfo.SIDot, iSymbolInfo.SIComma);
            _DecimalSymbol = symbol;
            _ListSeparator = symbol == iSymbolInfo.SIDot ? iSymbolInfo.SIComma : iSymbolInfo.SITab;
            _LineBreak = Read(profile, "LineBreak", _LineBreak, iSymbolInfo.SICrLf, iSymbolInfo.SILf);
            if (saveDefault)
            {
                profile.SetValue(Section, "DecimalSymbol", _DecimalSymbol.AsciiIndex);
                profile.SetValue(Section, "ListSeparator", _ListSeparator.AsciiIndex);
                profile.SetValue(Section, "LineBreak", _LineBreak.AsciiIndex);
            }
        }

        private static iSymbolInfo Read(iProfile profile, string key, iSymbolInfo defaultSymbol, params iSymbolInfo[] choices)
        {
            int index;
            if (int.TryParse(profile.GetValue(Section, key, defaultSymbol.AsciiIndex.ToString()), out index))
                return iSymbolInfo.FromAsciiIndex(index, choices) ?? defaultSymbol;
            return defaultSymbol;
        }

        /// <summary>
        /// A number as the program shows it ("12.5") written with the CSV decimal symbol.
        /// </summary>
        public static string FormatNumberText(string text)
        {
            if (text == null || _DecimalSymbol == iSymbolInfo.SIDot)
                return text;
            return text.Replace(".", _DecimalSymbol.Symbol);
        }

        public static string FormatNumber(double value)
        {
            return FormatNumberText(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}

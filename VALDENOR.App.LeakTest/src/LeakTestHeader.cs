/*
 * Holds the summary of one leak test and writes it out as a small CSV file. The values are start,
 * minimum, maximum and end readings, each with a pressure, a temperature and a timestamp, plus
 * unit ids, decimal counts and timing. ResultInfoForm fills this class from a JSON ".header" file,
 * shows it on screen, and calls TransformToCSVFile when exporting. The export writes one labelled
 * row per value, followed by the leakage and leak-rate rows. It uses the list separator, decimal
 * symbol and number formatting from CsvFormatEx, so the file follows the current CSV settings.
 */
using System;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALDENOR.Resources;
using SelreFen.OS;
using VALDENOR.Core;
using SelreFen.Conversion;
using VALDENOR.Module;

namespace VALDENOR.App.LeakTest
{
    /// <summary>
    /// Plain property bag: every property reads and writes its backing field with no validation, so
    /// any range checks belong to whoever fills it.
    /// </summary>
    public class LeakTestHeader
    {

        public Guid Guid
        {
            set
            {
                _guid = value;
            }
            get
            {
                return _guid;
            }
        }
        public string Name
        {
            set
            {
                _name = value;
            }
            get
            {
                return _name;
            }
        }

        public string Operator
        {
            set
            {
                _operator = value;
            }
            get
            {
                return _operator;
            }
        }

        /// <summary>
        /// Both time spans are stored in whole seconds and converted to display text by
        /// Helper.GetTimeStr, both here and in ResultInfoForm.
        /// </summary>
        public int WaitTimeSeconds
        {
            set
            {
                _waitTimeSeconds = value;
            }
            get
            {
                return _waitTimeSeconds;
            }
        }

        public int TestTimeSeconds
        {
            set
            {
                _testTimeSeconds = value;
            }
            get
            {
                return _testTimeSeconds;
            }
        }

        /// <summary>
        /// Id of the pressure unit, resolved through Units.GetUnitById; an id with no matching unit
        /// gives an empty unit name in the CSV.
        /// </summary>
        public int UnitID
        {
            set
            {
                _unitID = value;
            }
            get
            {
                return _unitID;
            }
        }
        /// <summary>
        /// Stored as an int; ResultInfoForm casts it to PressureType to build the unit label.
        /// </summary>
        public int PType
        {
            set
            {
                _pType = value;
            }
            get
            {
                return _pType;
            }
        }
        /// <summary>
        /// Number of decimals used for every pressure value and for the derived leakage and rate
        /// values; TDecimals plays the same role for temperatures.
        /// </summary>
        public int Decimals
        {
            set
            {
                _decimals = value;
            }
            get
            {
                return _decimals;
            }
        }

        /// <summary>
        /// Id of the temperature unit, looked up the same way as UnitID.
        /// </summary>
        public int TUnitId
        {
            set
            {
                _TUnitId = value;
            }
            get
            {
                return _TUnitId;
            }
        }
        public int TDecimals
        {
            set
            {
                _TDecimals = value;
            }
            get
            {
                return _TDecimals;
            }
        }

        /// <summary>
        /// Divisor for the per-second leak rate, and passed to ResultDetailForm along with
        /// DecimalSymbolIndex.
        /// </summary>
        public int ActualCount
        {
            set
            {
                _actualCount = value;
            }
            get
            {
                return _actualCount;
            }
        }

        /// <summary>
        /// Not read by TransformToCSVFile, which takes the decimal symbol from CsvFormatEx instead;
        /// ResultInfoForm hands it to the detail view.
        /// </summary>
        public int DecimalSymbolIndex
        {
            set
            {
                _decimalSymbolIndex = value;
            }
            get
            {
                return _decimalSymbolIndex;
            }
        }

        /// <summary>
        /// The Start, End, Min and Max groups each pair a pressure (P) with a temperature (T) and
        /// the DateTime of that reading, and each group becomes one CSV row.
        /// </summary>
        public double StartP
        {
            set
            {
                _startP = value;
            }
            get
            {
                return _startP;
            }
        }

        public double StartT
        {
            set
            {
                _startT = value;
            }
            get
            {
                return _startT;
            }
        }

        public DateTime StartPTime
        {
            set
            {
                _startPTime = value;
            }
            get
            {
                return _startPTime;
            }
        }



        public double EndP
        {
            set
            {
                _endP = value;
            }
            get
            {
                return _endP;
            }
        }
        public double EndT
        {
            set
            {
                _endT = value;
            }
            get
            {
                return _endT;
            }
        }
        public DateTime EndPTime
        {
            set
            {
                _endPTime = value;
            }
            get
            {
                return _endPTime;
            }
        }

        public double MinP
        {
            set
            {
                _minP = value;
            }
            get
            {
                return _minP;
            }
        }
        public double MinT
        {
            set
            {
                _minT = value;
            }
            get
            {
                return _minT;
            }
        }
        public DateTime MinPTime
        {
            set
            {
                _minPTime = value;
            }
            get
            {
                return _minPTime;
            }
        }

        public double MaxP
        {
            set
            {
                _maxP = value;
            }
            get
            {
                return _maxP;
            }
        }
        public double MaxT
        {
            set
            {
                _maxT = value;
            }
            get
            {
                return _maxT;
            }
        }
        public DateTime MaxPTime
        {
            set
            {
                _maxPTime = value;
            }
            get
            {
                return _maxPTime;
            }
        }

        public string DateFormat
        {
            set
            {
                _DateFormat = value;
            }
            get
            {
                return _DateFormat;
            }
        }
        public string TimeFormat
        {
            set
            {
                _TimeFormat = value;
            }
            get
            {
                return _TimeFormat;
            }
        }

        //私有变量
        private Guid _guid;
        private string _name;
        private string _operator;
        private int _waitTimeSeconds;
        private int _testTimeSeconds;

        private int _unitID;
        private int _pType;
        private int _decimals;

        private int _TUnitId;
        private int _TDecimals;

        private int _actualCount;
        private int _decimalSymbolIndex;

        /// <summary>
        /// Temperatures start as NaN rather than 0, so a header whose JSON never sets them still
        /// holds NaN and is formatted from NaN. Pressures and times keep their type defaults of 0
        /// and DateTime.MinValue.
        /// </summary>
        private double _startT = double.NaN;
        private double _startP;
        private DateTime _startPTime;

        private double _endT = double.NaN;
        private double _endP;
        private DateTime _endPTime;

        private double _minT = double.NaN;
        private double _minP;
        private DateTime _minPTime;

        private double _maxT = double.NaN;
        private double _maxP;
        private DateTime _maxPTime;

        private string _DateFormat;
        private string _TimeFormat;


        /// <summary>
        /// 默认构造函数
        /// </summary>
        public LeakTestHeader()
        { }
        
        /// <summary>
        /// 此函数新建一个CSV文件，主要用于导出header；
        /// 如果CSV文件存在，先删掉
        /// </summary>
        public void TransformToCSVFile(string csvFilePath)
        {
            // Removing any existing file first means the writer always starts an empty file at
            // this path.
            if (System.IO.File.Exists(csvFilePath)) System.IO.File.Delete(csvFilePath);

            System.IO.StreamWriter sw;

            // Chooses the encoding by comparing the configured decimal symbol with the dot symbol.
            // A dot gives UTF-8, with or without a byte-order mark as set by CSVWithBOM. Any other
            // symbol gives UnicodeEncoding, which is little-endian UTF-16 with a byte-order mark.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)   
            {
                sw = new System.IO.StreamWriter(csvFilePath, false, new System.Text.UTF8Encoding(Core.Settings.SystemSettings.CSVWithBOM));
            }
            else
            {
                sw = new System.IO.StreamWriter(csvFilePath, false, new System.Text.UnicodeEncoding());
            }

            // With AutoFlush each WriteLine reaches the file at once, so the rows written so far
            // are on disk even if a later line throws.
            sw.AutoFlush = true;


            // Two-column rows: the localized label, then the value. With a comma separator, the
            // name "T1" becomes "<Name label>,T1".
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Name"), Name));
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Operator"), Operator));

            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_WaitTime"), Helper.GetTimeStr(WaitTimeSeconds)));
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_TestTime"), Helper.GetTimeStr(TestTimeSeconds)));
            
            // Both unit lookups fall back to an empty name when the id is unknown, so the rows
            // keep their column count.
            Unit tmpUnit = Units.GetUnitById(UnitID);

            string pUnitName = (tmpUnit != null ? tmpUnit.Name : string.Empty);

            tmpUnit = Units.GetUnitById(TUnitId);

            string tUnitName = (tmpUnit != null ? tmpUnit.Name : string.Empty);
            
            // Leakage is end pressure minus start pressure, so a falling pressure gives a negative
            // value. For example, start 100.0 and end 97.0 give -3.0; with ActualCount 60 that is
            // -0.05 per second and -3.0 per minute.
            double leakage = EndP - StartP;
            // Division in double: an ActualCount of 0 gives infinity, or NaN when the leakage is
            // also 0, rather than an exception.
            double perSecond = leakage / ActualCount;
            double perMinute = perSecond * 60;

            // Row layout is label, pressure, pressure unit, temperature, temperature unit, then a
            // space and the long date-time of the reading. Numbers go through TextConverter.Format
            // and then CsvFormatEx.FormatNumberText, so they use the configured decimal symbol.
            sw.WriteLine(string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0} {6}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_StartPressure"), CsvFormatEx.FormatNumberText(TextConverter.Format(StartP, Decimals)), pUnitName, CsvFormatEx.FormatNumberText(TextConverter.Format(StartT, TDecimals)), tUnitName, ((DateTimeEx)StartPTime).ToLongDateTimeString()));

            sw.WriteLine(string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0} {6}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_MinPressure"), CsvFormatEx.FormatNumberText(TextConverter.Format(MinP, Decimals)), pUnitName, CsvFormatEx.FormatNumberText(TextConverter.Format(MinT, TDecimals)), tUnitName, ((DateTimeEx)MinPTime).ToLongDateTimeString()));

            sw.WriteLine(string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0} {6}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_MaxPressure"), CsvFormatEx.FormatNumberText(TextConverter.Format(MaxP, Decimals)), pUnitName, CsvFormatEx.FormatNumberText(TextConverter.Format(MaxT, TDecimals)), tUnitName, ((DateTimeEx)MaxPTime).ToLongDateTimeString()));

            sw.WriteLine(string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0} {6}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_EndPressure"), CsvFormatEx.FormatNumberText(TextConverter.Format(EndP, Decimals)), pUnitName, CsvFormatEx.FormatNumberText(TextConverter.Format(EndT, TDecimals)), tUnitName, ((DateTimeEx)EndPTime).ToLongDateTimeString()));

            // The three derived rows have only a label and a value. The rate labels get a literal
            // "/s" or "/min" suffix ahead of the separator.
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_Leakage"), CsvFormatEx.FormatNumberText(TextConverter.Format(leakage, Decimals))));
            sw.WriteLine(string.Format("{1}/s{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_LeakRate"), CsvFormatEx.FormatNumberText(TextConverter.Format(perSecond, Decimals))));
            sw.WriteLine(string.Format("{1}/min{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_LeakRate"), CsvFormatEx.FormatNumberText(TextConverter.Format(perMinute, Decimals))));          

            // Closing the writer releases the file, so ResultInfoForm.Export can then hand it to
            // the USB export form.
            sw.Close();
        }
    }

    
}

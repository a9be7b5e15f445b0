/*
 * Parses SCPI message text against a table of custom command patterns and registered units.
 * GetCommandsInfo splits a message at ';' outside quotes and parentheses and hands each piece to
 * GetCommandInfo. GetCommandInfo splits the head from the parameters, finds the matching pattern,
 * reads the numeric suffixes and, only when those fit their ranges, the parameters. Parameters are
 * tried first as keywords, then as each type the pattern allows; a number followed by a unit is
 * converted with that unit's factor. The two collections are instance state, so commands and units
 * must be registered before parsing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// SCPI 分析器: holds the custom command patterns and units, splits a received message into
    /// commands and matches each against the patterns, filling a CommandInfo per command.
    /// </summary>
    public class ScpiParser
    {
        private CustomCommandCollection customCommands = new CustomCommandCollection();
        private CustomUnitCollection customUnits = new CustomUnitCollection();

        /// <summary>
        /// num is a decimal with optional fraction and exponent (blanks allowed around 'e'), or a
        /// #b, #q or #h radix number. unit is any trailing letters or '%'. For example "1.5 mV"
        /// gives num "1.5" and unit "mV".
        /// </summary>
        private static readonly Regex numericRegex = new Regex(
            @"^(?<num>[-+]?(\d+\.?\d*|\.\d+)(\s*e\s*[-+]?\d+)?|#b[01]+|#q[0-7]+|#h[0-9a-f]+)\s*(?<unit>[a-z%]*)$",
            RegexOptions.IgnoreCase);

        #region Split helpers

        /// <summary>
        /// Splits at the first blank into head and parameter text, both trimmed. A command without
        /// parameters gives an empty second element.
        /// </summary>
        public static string[] SplitCommand(string command)
        {
            // Null reads as "". For example "  :VOLT 1.5, 2 " gives [":VOLT", "1.5, 2"].
            string text = (command == null) ? string.Empty : command.Trim();
            // Only a space or a tab ends the head.
            int idx = text.IndexOfAny(new char[] { ' ', '\t' });
            if (idx < 0)
            {
                return new string[] { text, string.Empty };
            }
            return new string[] { text.Substring(0, idx), text.Substring(idx + 1).Trim() };
        }

        /// <summary>
        /// Splits at separator, except inside quotes or parentheses; empty pieces are kept.
        /// </summary>
        public static string[] SplitString(string str, char separator)
        {
            // Null gives an empty array. Any other input gives at least one element, and "" gives
            // [""].
            List<string> parts = new List<string>();
            if (str == null)
            {
                return parts.ToArray();
            }
            StringBuilder sb = new StringBuilder();
            char quote = '\0';
            int depth = 0;
            foreach (char c in str)
            {
                if (quote != '\0')
                {
                    // Inside quotes every character is kept, separators and parentheses included,
                    // until the same quote character closes the run.
                    if (c == quote) quote = '\0';
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && depth > 0)
                {
                    // The depth > 0 guard keeps a stray ')' from driving depth negative; such a
                    // ')' is kept as text.
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    // For example "a,(1,2),'x,y'" split at ',' gives ["a", "(1,2)", "'x,y'"].
                    parts.Add(sb.ToString());
                    sb.Length = 0;
                    continue;
                }
                sb.Append(c);
            }
            // The last piece is added even when empty, so "a," gives ["a", ""].
            parts.Add(sb.ToString());
            return parts.ToArray();
        }

        public static int CountOf(string str, char c)
        {
            // Counts occurrences of c in str.
            int count = 0;
            foreach (char ch in str)
            {
                if (ch == c) count++;
            }
            return count;
        }

        #endregion

        #region Custom commands

        public void AddCustomCommand(string command)
        {
            customCommands.Add(command);
        }

        public void InsertCustomCommand(int index, string command)
        {
            customCommands.Insert(index, command);
        }

        public bool RemoveCustomCommandAt(int index)
        {
            return customCommands.RemoveAt(index);
        }

        public CustomCommandInfo[] GetCustomCommands()
        {
            return customCommands.GetAll();
        }

        public CustomCommandInfo GetCustomCommandAt(int index)
        {
            return customCommands.GetOne(index);
        }

        public int FindCommandIndex(string head)
        {
            // A negative result means no pattern matches the head, which GetCommandInfo treats as
            // a header error.
            return customCommands.FindIndex(head);
        }

        #endregion

        #region Custom units

        public void AddCustomUnit(UnitInfo unit)
        {
            customUnits.Add(unit);
        }

        public bool RemoveCustomUnit(string unitName)
        {
            return customUnits.RemoveByName(unitName);
        }

        public UnitInfo[] GetCustomUnits()
        {
            return customUnits.GetAll();
        }

        #endregion

        #region Parse

        /// <summary>
        /// One CommandInfo per ';'-separated command of the message; blank commands are skipped.
        /// </summary>
        public CommandInfo[] GetCommandsInfo(string message)
        {
            List<CommandInfo> infos = new List<CommandInfo>();
            foreach (string cmd in SplitString(message, ';'))
            {
                // Blank pieces are skipped, so "*RST;;*CLS;" yields two infos.
                if (cmd.Trim().Length > 0)
                {
                    infos.Add(GetCommandInfo(cmd));
                }
            }
            return infos.ToArray();
        }

        /// <summary>
        /// Matches one command against the custom commands. ErrorMessage stays
        /// Command_header_error when no pattern matches.
        /// </summary>
        public CommandInfo GetCommandInfo(string command)
        {
            CommandInfo info = new CommandInfo();
            string[] parts = SplitCommand(command);
            info.HeaderPart = parts[0];
            info.ParamPart = parts[1];
            // An empty head returns the fresh info, whose ErrorMessage is still the default header
            // error.
            if (info.HeaderPart.Length == 0)
            {
                return info;
            }

            int index = customCommands.FindIndex(info.HeaderPart);
            // No matching pattern returns with the same default error and no suffix or parameter
            // data.
            if (index < 0)
            {
                return info;
            }
            CustomCommandInfo custom = customCommands.GetOne(index);
            info.IndexInCustomCommands = index;
            info.CmdInCustomCommands = custom.Command;
            // Set for heads ending in ":ECHO" or ":ECHO?", in any letter case.
            info.IsEcho = Regex.IsMatch(info.HeaderPart, @":ECHO\??$", RegexOptions.IgnoreCase);

            // Parameters are read only after the suffixes are in range. On a suffix error
            // ParamInfo is never filled.
            CommandError error = GetNumericSuffix(info, custom);
            if (error == CommandError.No_error)
            {
                error = GetParameters(info, custom);
            }
            info.ErrorMessage = error;
            return info;
        }

        /// <summary>
        /// Reads the digits standing for each '#' of the pattern; a missing number counts as 1. A
        /// range "#(min:max)" bounds the number; "#(-1)" or a bare '#' leaves it open.
        /// </summary>
        private CommandError GetNumericSuffix(CommandInfo info, CustomCommandInfo custom)
        {
            // Finds each '#' of the pattern head, with its optional "(range)". ":MEAS#(1:4)" gives
            // one mark whose range is "1:4".
            MatchCollection marks = Regex.Matches(custom.Head, @"#(\((?<range>[^\(\)]*)\))?");
            if (marks.Count == 0)
            {
                info.NumericSuffix = new int[0];
                return CommandError.No_error;
            }
            int n = 0;
            // Each "[0-9]*" in the head regex becomes a named group s0, s1, and so on in order.
            // The i-th group is thus read as the digits of the i-th '#'.
            string pattern = Regex.Replace(custom.HeadRegexExpression, @"\[0-9\]\*", m => "(?<s" + (n++) + ">[0-9]*)");
            Match match = Regex.Match(info.HeaderPart, pattern, RegexOptions.IgnoreCase);
            int[] suffix = new int[marks.Count];
            for (int i = 0; i < suffix.Length; i++)
            {
                // If the head does not match the rewritten pattern, every suffix reads as 1.
                string digits = match.Success ? match.Groups["s" + i].Value : string.Empty;
                suffix[i] = digits.Length > 0 ? int.Parse(digits, CultureInfo.InvariantCulture) : 1;
                // "(1:4)" splits into two bounds. "(-1)" gives one element and a bare '#' gives
                // [""], so neither is checked. With (1:2), ":CH3" gives 3 > 2 and returns
                // Header_suffix_out_of_range.
                string[] range = marks[i].Groups["range"].Value.Split(':');
                if (range.Length == 2)
                {
                    int min = int.Parse(range[0], CultureInfo.InvariantCulture);
                    int max = int.Parse(range[1], CultureInfo.InvariantCulture);
                    if (suffix[i] < min || suffix[i] > max)
                    {
                        return CommandError.Header_suffix_out_of_range;
                    }
                }
            }
            // The suffix array is stored only when every suffix passes its range.
            info.NumericSuffix = suffix;
            return CommandError.No_error;
        }

        /// <summary>
        /// One ParameterInfo per parameter the pattern defines (at least one), so an optional
        /// parameter that is left out reads as its default, "" unless the pattern names one.
        /// </summary>
        private CommandError GetParameters(CommandInfo info, CustomCommandInfo custom)
        {
            string[] items = SplitString(info.ParamPart, ',');
            // An empty ParamPart splits into [""], which counts as zero parameters given.
            int given = (items.Length == 1 && items[0].Trim().Length == 0) ? 0 : items.Length;
            CustomParameterAttr[] attrs = custom.CustomParamAttr;
            // The array is as long as the larger of the items given and the parameters defined.
            // With three defined parameters and "1" given there are three entries. The array is
            // stored before the count checks, so on a count error its entries stay null.
            ParameterInfo[] infos = new ParameterInfo[Math.Max(items.Length, attrs == null ? 0 : attrs.Length)];
            info.ParamInfo = infos;
            if (given > custom.MaxParamCount)
            {
                return CommandError.Parameter_not_allowed;
            }
            if (given < custom.MinParamCount)
            {
                return CommandError.Missing_parameter;
            }

            for (int i = 0; i < infos.Length; i++)
            {
                // An item beyond the defined parameters gets a null attr. If it is not blank,
                // ParseParameter returns null and the result is Command_parameter_error.
                CustomParameterAttr attr = (attrs != null && i < attrs.Length) ? attrs[i] : null;
                string text = i < items.Length ? items[i].Trim() : string.Empty;
                if (text.Length == 0)
                {
                    if (attr != null && !attr.IsOptional)
                    {
                        return CommandError.Missing_parameter;
                    }
                    // A blank item with no definition becomes an empty ParameterInfo. An optional
                    // one takes the pattern's default value, type and unit, with the last argument
                    // set to true.
                    infos[i] = (attr == null) ? new ParameterInfo()
                        : new ParameterInfo(attr.DefaultValue, attr.DefaultType, NumericSubType.None, attr.DefaultUnit, true);
                    continue;
                }
                infos[i] = ParseParameter(text, attr);
                if (infos[i] == null)
                {
                    return CommandError.Command_parameter_error;
                }
            }
            return CommandError.No_error;
        }

        /// <summary>
        /// Literal keywords first (long or short form, any case, handed on as the pattern spells
        /// them), then the types in the order the pattern lists them. Null when nothing fits.
        /// </summary>
        private ParameterInfo ParseParameter(string text, CustomParameterAttr attr)
        {
            if (attr == null)
            {
                return null;
            }
            // Keywords are tried before any type, so a text that equals a listed keyword is always
            // handed on as Character.
            foreach (string value in attr.OptionalValues)
            {
                if (KeywordMatches(text, value))
                {
                    return new ParameterInfo(value, ParameterType.Character, NumericSubType.None, string.Empty, false);
                }
            }
            foreach (ParameterType type in attr.OptionalTypes)
            {
                switch (type)
                {
                    case ParameterType.Numeric:
                    // A Boolean is parsed the numeric way, so "1" and "0" pass. Words like "ON"
                    // succeed only when they are listed as keywords.
                    case ParameterType.Boolean:
                        {
                            ParameterInfo p = ParseNumeric(text, type, attr.DefaultUnit);
                            if (p != null) return p;
                        }
                        break;
                    case ParameterType.QuoteStr:
                        // Needs at least two characters, opening and closing with the same quote
                        // character.
                        if (text.Length >= 2 && (text[0] == '"' || text[0] == '\'') && text[text.Length - 1] == text[0])
                            return new ParameterInfo(text, type, NumericSubType.None, string.Empty, false);
                        break;
                    case ParameterType.UnquoStr:
                        // Accepts any text, so types listed after UnquoStr are never tried.
                        return new ParameterInfo(text, type, NumericSubType.None, string.Empty, false);
                    case ParameterType.NumericList:
                        if (text.StartsWith("(") && text.EndsWith(")"))
                            return new ParameterInfo(text, type, NumericSubType.None, string.Empty, false);
                        break;
                    case ParameterType.BlockData:
                        // A '#' followed by a digit. The #b, #q and #h number forms do not
                        // qualify.
                        if (Regex.IsMatch(text, @"^#\d"))
                            return new ParameterInfo(text, type, NumericSubType.None, string.Empty, false);
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// A number in decimal, #b, #q or #h form, given as decimal text. A unit after it must be a
        /// registered one and converts the value to that unit's base unit.
        /// </summary>
        private ParameterInfo ParseNumeric(string text, ParameterType type, string defaultUnit)
        {
            Match m = numericRegex.Match(text);
            if (!m.Success)
            {
                return null;
            }
            // Blanks are removed, so "1 e 3" becomes "1e3".
            string num = m.Groups["num"].Value.Replace(" ", string.Empty);
            string unit = m.Groups["unit"].Value;
            NumericSubType subType = NumericSubType.Integer;
            string value;
            if (num.StartsWith("#"))
            {
                // 'b' gives radix 2, 'q' gives 8, and anything else gives 16. The regex has
                // already limited the digits to that radix.
                int radix = char.ToLower(num[1]) == 'b' ? 2 : (char.ToLower(num[1]) == 'q' ? 8 : 16);
                // "#hFF" gives "255" with subtype Integer.
                value = Convert.ToInt64(num.Substring(2), radix).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                value = num;
                // A point or an exponent makes the number Real; otherwise it stays Integer.
                if (num.IndexOfAny(new char[] { '.', 'e', 'E' }) >= 0) subType = NumericSubType.Real;
            }
            if (unit.Length == 0)
            {
                // Without a unit the value keeps the caller's default unit, or "" when that is
                // null.
                return new ParameterInfo(value, type, subType, defaultUnit ?? string.Empty, false);
            }
            if (!customUnits.Contains(unit))
            {
                // An unregistered unit gives null, so ParseParameter goes on to the next allowed
                // type.
                return null;
            }
            UnitInfo u = customUnits.FindByName(unit);
            // "2.5mV" with factor 0.001 and base unit "V" gives "0.0025" as Real. The "R" format
            // keeps the double round-trippable.
            double d = double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) * u.ConversionFactor;
            return new ParameterInfo(d.ToString("R", CultureInfo.InvariantCulture), type, NumericSubType.Real, u.BaseUnit, false);
        }

        /// <summary>
        /// Keyword in full or in its short form (the part before the first lower-case letter),
        /// in any letter case.
        /// </summary>
        private static bool KeywordMatches(string text, string keyword)
        {
            if (string.Equals(text, keyword, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            // The short form is the leading run of characters that are not lower-case, so
            // "VOLTage" gives "VOLT" and "volt" matches it.
            int shortLen = 0;
            while (shortLen < keyword.Length && !char.IsLower(keyword[shortLen])) shortLen++;
            // An all-upper-case keyword has no shorter form and matches only in full. A keyword
            // that starts lower-case gives a short form of "", which a non-empty text never
            // equals.
            return shortLen < keyword.Length
                && string.Equals(text, keyword.Substring(0, shortLen), StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}

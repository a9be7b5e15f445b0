/*
 * Turns one SCPI command definition string into matching rules. The header is split into
 * colon-separated keys, with bracketed keys optional, and the parameter list holds typed
 * placeholders, literal choices and bracketed optional parts. The constructor splits the
 * definition with ScpiParser, counts the allowed header keys and parameters, and builds two
 * anchored regular expressions that callers read through the read-only properties.
 * GetParamAttributes makes one CustomParameterAttr per comma-separated entry and marks bracketed
 * ones optional. GetParamRegexExpressions then builds the parameter regex from those attributes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SelreFen.Protocols.SCPI
{
    public class CustomCommandInfo
    {
        #region Data

        protected string command;
        protected string head;
        protected int minHeadKeyCount;
        protected int maxHeadKeyCount;
        protected string headRegexExpression;
        protected string param;
        protected int minParamCount;
        protected int maxParamCount;
        protected string paramRegexExpression;
        protected CustomParameterAttr[] customParamAttr;

        #endregion

        #region Construction

        /// <summary>
        /// Lets derived classes fill the protected fields themselves without parsing a definition.
        /// </summary>
        protected CustomCommandInfo()
        {
        }

        public CustomCommandInfo(string command)
        {
            this.command = command;
            string[] commands = ScpiParser.SplitCommand(command);
            this.head = commands[0];
            // A leading colon is removed so the stored Head and its key counts do not depend on
            // it; the header regex makes it optional again.
            if (this.head.StartsWith(":"))
            {
                this.head = this.head.Remove(0, 1);
            }
            this.param = commands[1];
            string[] headkeys = ScpiParser.SplitString(this.head, ':');
            this.maxHeadKeyCount = headkeys.Length;
            // Each '[' marks one key that may be left out: a head that SplitString cuts into 3
            // pieces and that holds one '[' gives max 3, min 2.
            this.minHeadKeyCount = this.maxHeadKeyCount - ScpiParser.CountOf(this.head, '[');
            this.headRegexExpression = GetHeaderRegexExpression(this.head);
            try
            {
                this.customParamAttr = GetParamAttributes(this.param);
            }
            catch
            {
                // Any exception while reading parameter definitions, such as an unknown type name
                // in Enum.Parse, leaves zero parameters allowed and an empty parameter regex;
                // customParamAttr stays null.
                this.minParamCount = 0;
                this.maxParamCount = 0;
                this.paramRegexExpression = "";
                return;
            }
            if (!this.param.Equals(string.Empty))
            {
                int minCount = 0;
                // Every entry not inside brackets is required; "<numeric>,[<boolean>]" gives min
                // 1, max 2.
                for (int i = 0; i < customParamAttr.Length; i++)
                {
                    if (!customParamAttr[i].IsOptional)
                    {
                        minCount++;
                    }
                }
                this.minParamCount = minCount;
                this.maxParamCount = this.customParamAttr.Length;
            }
            else
            {
                this.minParamCount = 0;
                this.maxParamCount = 0;
            }
            this.paramRegexExpression = GetParamRegexExpressions(this.customParamAttr);
        }

        #endregion

        #region Public Members

        public string Command
        {
            get
            {
                return this.command;
            }
        }

        public string Head
        {
            get
            {
                return this.head;
            }
        }

        public int MinHeadKeyCount
        {
            get
            {
                return this.minHeadKeyCount;
            }
        }

        public int MaxHeadKeyCount
        {
            get
            {
                return this.maxHeadKeyCount;
            }
        }

        public string HeadRegexExpression
        {
            get
            {
                return this.headRegexExpression;
            }
        }

        public string Param
        {
            get
            {
                return this.param;
            }
        }

        public int MinParamCount
        {
            get
            {
                return this.minParamCount;
            }
        }

        public int MaxParamCount
        {
            get
            {
                return this.maxParamCount;
            }
        }

        public string ParamRegexExpression
        {
            get
            {
                return this.paramRegexExpression;
            }
        }

        public CustomParameterAttr[] CustomParamAttr
        {
            get
            {
                return this.customParamAttr;
            }
        }

        #endregion

        #region Help Parse Functions

        /// <summary>
        /// Returns null for an empty definition. Otherwise each comma-separated entry is parsed on
        /// its own, and a second pass over the full text finds bracket ranges and marks as optional
        /// each entry whose start falls strictly inside one.
        /// </summary>
        protected CustomParameterAttr[] GetParamAttributes(string paramDefine)
        {
            if (paramDefine == string.Empty)
            {
                return null;
            }
            string[] singleParamDefines = paramDefine.Split(',');
            CustomParameterAttr[] attrs = new CustomParameterAttr[singleParamDefines.Length];
            for (int i = 0; i < singleParamDefines.Length; i++)
            {
                attrs[i] = GetParamAttribute(singleParamDefines[i]);
            }
            List<int[]> optionalPostion = new List<int[]>();
            // A '[' opens a new range only when none is open, and every ']' moves the end of the
            // latest range, so nested brackets collapse into one outer range.
            for (int i = 0; i < paramDefine.Length; i++)
            {
                if (paramDefine[i] == '[')
                {
                    if (optionalPostion.Count == 0)
                    {
                        optionalPostion.Add(new int[2] { i, -1 });
                    }
                    else if (optionalPostion[optionalPostion.Count - 1][1] != -1)
                    {
                        optionalPostion.Add(new int[2] { i, -1 });
                    }
                }
                else if (paramDefine[i] == ']')
                {
                    if (optionalPostion.Count > 0)
                    {
                        optionalPostion[optionalPostion.Count - 1][1] = i;
                    }
                }
            }
            if (optionalPostion.Count > 0)
            {
                int countDefine = 0;
                // countDefine tracks where each bracket-free entry starts in the original string
                // while paramDefine is cut down behind it. For "<numeric>,[<boolean>]" the range
                // is (10,20) and the first entry starts at 0, outside it. The rest is
                // ",[<boolean>]", where the second entry is found at 2. It therefore starts at
                // 9+2=11, inside the range, and becomes optional.
                for (int i = 0; i < singleParamDefines.Length; i++)
                {
                    string param = singleParamDefines[i].Replace("[", string.Empty).Replace("]", string.Empty);
                    int index = paramDefine.IndexOf(param);
                    countDefine += index;
                    for (int j = 0; j < optionalPostion.Count; j++)
                    {
                        if (countDefine > optionalPostion[j][0] && countDefine < optionalPostion[j][1])
                        {
                            attrs[i].IsOptional = true;
                        }
                    }
                    paramDefine = paramDefine.Substring(index + param.Length);
                    countDefine += param.Length;
                }
            }
            return attrs;
        }

        /// <summary>
        /// Trims the entry, drops its brackets and splits it on '|' into alternatives; returns null
        /// for a blank entry.
        /// </summary>
        private CustomParameterAttr GetParamAttribute(string paramDefine)
        {
            paramDefine = paramDefine.Trim();
            if (paramDefine == string.Empty)
            {
                return null;
            }
            paramDefine = paramDefine.Replace("[", string.Empty).Replace("]", string.Empty);
            string[] optionalParams = paramDefine.Split('|');
            CustomParameterAttr attr = new CustomParameterAttr(null, null, "", "", ParameterType.None, false);
            ParameterType[] paramTypes = new ParameterType[optionalParams.Length];
            int typeCount = 0;
            string[] values = new string[optionalParams.Length];
            int valueCount = 0;
            bool isFindCharacter = false;
            for (int i = 0; i < optionalParams.Length; i++)
            {
                // An alternative in angle brackets names a ParameterType, matched
                // case-insensitively, and may carry ':' followed by a default: for Numeric it is
                // the default unit, otherwise a default value of that type. "<numeric:V>" gives
                // type Numeric and unit V.
                if (optionalParams[i].StartsWith("<"))
                {
                    int subIndex = optionalParams[i].IndexOf(':');
                    if (subIndex == -1)
                    {
                        paramTypes[typeCount] = (ParameterType)Enum.Parse(typeof(ParameterType), optionalParams[i].Substring(1, optionalParams[i].Length - 2), true);
                    }
                    else
                    {
                        paramTypes[typeCount] = (ParameterType)Enum.Parse(typeof(ParameterType), optionalParams[i].Substring(1, subIndex - 1), true);
                        if (paramTypes[typeCount] == ParameterType.Numeric)
                        {
                            attr.DefaultUnit = optionalParams[i].Substring(subIndex + 1, optionalParams[i].Length - 2 - subIndex);
                        }
                        else
                        {
                            attr.DefaultValue = optionalParams[i].Substring(subIndex + 1, optionalParams[i].Length - 2 - subIndex);
                            attr.DefaultType = paramTypes[typeCount];
                        }
                    }
                    typeCount++;
                }
                else
                {
                    // Any other alternative is a literal value; the first literal adds one
                    // Character type unless one is already listed. "<numeric:V>|MIN|MAX" ends with
                    // types Numeric and Character and values MIN and MAX.
                    for (int j = 0; j < typeCount; j++)
                    {
                        if (paramTypes[j] == ParameterType.Character)
                        {
                            isFindCharacter = true;
                        }
                    }

                    if (isFindCharacter == false)
                    {
                        paramTypes[typeCount] = ParameterType.Character;
                        typeCount++;
                        isFindCharacter = true;
                    }
                    values[valueCount] = optionalParams[i];
                    valueCount++;
                }
            }
            // The working arrays are sized for the worst case, so only the filled prefixes are
            // copied out.
            attr.OptionalTypes = new ParameterType[typeCount];
            for (int i = 0; i < typeCount; i++)
            {
                attr.OptionalTypes[i] = paramTypes[i];
            }
            attr.OptionalValues = new string[valueCount];
            for (int i = 0; i < valueCount; i++)
            {
                attr.OptionalValues[i] = values[i];
            }
            return attr;
        }

        /// <summary>
        /// Builds the header pattern. '#(...)' suffixes become a digit run, an optional ":ECHO" key
        /// is added before any trailing '?', and brackets become optional groups. Each run of
        /// lowercase letters also becomes optional, so short and long forms both match.
        /// "VOLTage[:DC]?" becomes "^:?VOLT(age)?(:DC)?(:ECHO)?\?$".
        /// </summary>
        protected string GetHeaderRegexExpression(string header)
        {
            header = Regex.Replace(header, @"#\([^\(\)]*\)", @"#", RegexOptions.Compiled);
            header = header.EndsWith("?") ? header.TrimEnd('?') + "[:ECHO]?" : header + "[:ECHO]";
            // '?' and '*' are escaped before ']' turns into ")?", so the quantifiers added by that
            // replacement stay unescaped.
            string result = header.Replace("?", "\\?").Replace("*", "\\*").Replace("[", "(").Replace("]", ")?").Replace("#", "[0-9]*");
            result = Regex.Replace(result, @"(?<name>[a-z]+)", @"(${name})?", RegexOptions.Compiled);
            // The leading colon is made optional; a common command starting with '*' gets no colon
            // prefix.
            if (result.StartsWith(":"))
            {
                result = result.Insert(1, "?");
            }
            else if (!result.StartsWith("\\*"))
            {
                result = result.Insert(0, ":?");
            }
            result = "^" + result + "$";
            return result;
        }

        /// <summary>
        /// Builds a skeleton with placeholders pattern1, pattern2 and so on, copying commas and
        /// turning brackets into optional groups, then swaps each placeholder for its entry's
        /// pattern. "&lt;numeric&gt;,[&lt;boolean&gt;]" gives the skeleton
        /// "^pattern1,(pattern2)?$". Null attributes give a pattern allowing only spaces.
        /// </summary>
        protected string GetParamRegexExpressions(CustomParameterAttr[] paramAttr)
        {
            if (paramAttr == null)
            {
                return "^[ ]*$";
            }
            string result = string.Empty;
            if (this.param[0] == '[')
            {
                result = "^(pattern1";
            }
            else
            {
                result = "^pattern1";
            }
            int paramCount = 1;
            bool hasDevider = false;
            // Scanning starts at 1 because pattern1 is always written first; each later
            // placeholder is written at the first character after a comma that is neither a
            // bracket nor a comma.
            for (int i = 1; i < this.param.Length; i++)
            {
                if (this.param[i] == '[')
                {
                    result += "(";
                }
                else if (this.param[i] == ']')
                {
                    result += ")?";
                }
                else if (this.param[i] == ',')
                {
                    hasDevider = true;
                    paramCount++;
                    result += this.param[i];
                }
                else if (hasDevider)
                {
                    result += "pattern" + paramCount;
                    hasDevider = false;
                }
            }
            result += "$";
            // Replacing from the highest number down keeps pattern1 from matching inside pattern10
            // or higher.
            for (int i = paramAttr.Length - 1; i >= 0; i--)
            {
                string regPart = GetParamRegexExpression(paramAttr[i]);
                result = result.Replace(string.Format("pattern{0}", i + 1), regPart);
            }
            return result;
        }

        /// <summary>
        /// Gives one alternative per type and per literal value, joined with '|' and wrapped in
        /// optional spaces. Numeric takes decimals, exponents and #b, #q, #h based numbers,
        /// followed by the optional default unit. Boolean reuses that numeric pattern. Quoted
        /// strings, text up to a comma, lists such as "(1,3:5)" and block data starting with '#'
        /// and a digit each have their own pattern. Character adds nothing itself; its words come
        /// from the literal values.
        /// </summary>
        private string GetParamRegexExpression(CustomParameterAttr paramAttr)
        {
            if (paramAttr == null)
            {
                return "^[ ]*$";
            }
            string[] optionalRegParts = new string[paramAttr.OptionalTypes.Length + paramAttr.OptionalValues.Length];
            int regCount = 0;
            for (int i = 0; i < paramAttr.OptionalTypes.Length; i++)
            {
                if (paramAttr.OptionalTypes[i] == ParameterType.Numeric)
                {
                    if (paramAttr.DefaultUnit != string.Empty)
                    {
                        optionalRegParts[regCount] = @"\s*([-|+]?(\.\d|\d+\.|\d)\d*\s*(e\s*(\-\d|\+\d|\d)\d*)?|#b[0|1]+|#q[0-7]+|#h[0-9a-f]+)\s*(" + paramAttr.DefaultUnit + @")?";
                    }
                    else
                    {
                        optionalRegParts[regCount] = @"\s*([-|+]?(\.\d|\d+\.|\d)\d*\s*(e\s*(\-\d|\+\d|\d)\d*)?|#b[0|1]+|#q[0-7]+|#h[0-9a-f]+)\s*";
                    }
                    regCount++;
                }
                else if (paramAttr.OptionalTypes[i] == ParameterType.Boolean)
                {
                    optionalRegParts[regCount] = @"\s*([-|+]?(\.\d|\d+\.|\d)\d*\s*(e\s*(\-\d|\+\d|\d)\d*)?|#b[0|1]+|#q[0-7]+|#h[0-9a-f]+)\s*";
                    regCount++;
                }
                else if (paramAttr.OptionalTypes[i] == ParameterType.QuoteStr)
                {
                    optionalRegParts[regCount] = "\\s*(\".*\"|'.*')\\s*";
                    regCount++;
                }
                else if (paramAttr.OptionalTypes[i] == ParameterType.UnquoStr)
                {
                    optionalRegParts[regCount] = @"[^,]+";
                    regCount++;
                }
                else if (paramAttr.OptionalTypes[i] == ParameterType.NumericList)
                {
                    optionalRegParts[regCount] = @"\s*\((\d+|(\d+:\d+))(,\d+|(,\d+:\d+))*\)\s*";
                    regCount++;
                }
                else if (paramAttr.OptionalTypes[i] == ParameterType.BlockData)
                {
                    optionalRegParts[regCount] = @"\s*#\d.*\s*";
                    regCount++;
                }
            }
            for (int i = 0; i < paramAttr.OptionalValues.Length; i++)
            {
                // Lowercase parts of a literal become optional, so "MAXimum" also matches "MAX",
                // and each space matches one or more spaces.
                string part = Regex.Replace(paramAttr.OptionalValues[i], @"(?<name>[a-z]+)", @"(${name})?", RegexOptions.Compiled);
                part = part.Replace(" ", @"[ ]+");
                optionalRegParts[regCount] = part;
                regCount++;
            }
            string ret = @"[ ]*(" + string.Join("|", optionalRegParts,0,regCount) + @")[ ]*";
            return ret;
        }
        #endregion
    }
}

/*
 * Turns numbers into display text and back, and compares floating-point values within tolerances.
 * The fixed-width and fixed-decimals Format methods push a value away from zero by a tiny relative
 * amount before Math.Round, then apply an "F" format string; FormatRange and IsValueInRange build
 * on them. IsEqual, IsLessEqual and IsGreaterEqual test against powers of ten derived from a
 * decimals count. Compare and the private AlmostEqual use an absolute threshold near zero and a
 * relative one elsewhere. The other helpers parse text with exceptions turned into false, convert
 * between hex text and bytes, and wrap text by measured character widths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

namespace SelreFen.Conversion {
    /// <summary>
    /// 提供数据类型之间的转换方法. 说明, 对于Float的精度, 由于普遍应用在图形及位置计算, 这里统一全部为7位精度.
    /// </summary>
    public class TextConverter {
        #region 常量
        /// <summary>
        /// Float_Accuracy caps the decimals used by the float comparisons; Double_Accuracy caps the
        /// double comparisons and is the exclusive upper bound on decimals accepted by the Format
        /// methods, which fall back to ToString() at or above it.
        /// </summary>
        public const Int32 Float_Accuracy = 7;// float(单精度)的数据精度为10的负7次方.用Single.Epsilon.ToString()获得单精度的最小值.
        public const Int32 Double_Accuracy = 15;// double(双精度)的数据精度为10的负15次方.用Double.Epsilon.ToString()获得双精度的最小值.

        /// <summary>
        /// FLT_EPSILON and DBL_EPSILON are the relative tolerances passed by the default Compare
        /// overloads; AlmostEqual scales them by the larger magnitude of the two values.
        /// </summary>
        public const float FLT_EPSILON = 1.192092896e-07f;// FLOAT相对精度
        public const double DBL_EPSILON = 2.2204460492503131e-016; /* smallest such that 1.0+DBL_EPSILON != 1.0 */// DOUBLE相对精度
        /// <summary>
        /// The ABSOLUTE_ values are the default absolute tolerances for Compare, used when either
        /// value is zero or the two differ by no more than this amount.
        /// </summary>
        public const float ABSOLUTE_FEPSILON = 1.11162078e-13f;//FLOAT绝对精度误差,临时用7位取代
        public const double ABSOLUTE_DEPSILON = 2.1175823681357508e-22;// DOUBLE绝对精度误差,临时用15位取代。
        #endregion

        /// <summary>
        /// value must not be null, because Trim runs before the empty check. All four patterns must
        /// agree: only digits, '.' and '-' appear and the text is not just a sign or dots; at most
        /// one '.'; at most one '-'; and the shape is an optional leading '-' or '.' followed by
        /// digits with an optional point. Example: " -12.5 " passes, while "1.2.3" and "1-2" fail.
        /// </summary>
        public static bool IsNumber(string value) {
            value = value.Trim();
            if (!string.IsNullOrEmpty(value)) {
                return (!Regex.IsMatch(value, @"[^0-9.-]|(^([-]|[.])[.]*$)", RegexOptions.IgnoreCase)
                    && !Regex.IsMatch(value, @"[0-9]*[.][0-9]*[.][0-9]*", RegexOptions.IgnoreCase)
                    && !Regex.IsMatch(value, @"[0-9]*[-][0-9]*[-][0-9]*", RegexOptions.IgnoreCase)
                    && Regex.IsMatch(value, @"(^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]*$)|(^([-]|[0-9])[0-9]*$)", RegexOptions.IgnoreCase));
            } else {
                return false;
            }
        }

        /// <summary>
        /// Also trims first, so null throws. The pattern takes an optional sign, digits with an
        /// optional point, and an optional E or e exponent with optionally signed digits, so
        /// "1.5e-3" and "-.5" both match.
        /// </summary>
        public static bool IsScienticNumber(string value) {
            value = value.Trim();
            if (!string.IsNullOrEmpty(value)) {
                return Regex.IsMatch(value, @"^[-+]?[0-9]*\.?[0-9]*(E(\d*|[+-]?\d+))?$", RegexOptions.IgnoreCase);
            } else {
                return false;
            }
        }

        /// <summary>
        /// No trimming here, so surrounding spaces fail; a sign is not allowed, so "-5" fails, and
        /// \d also accepts non-ASCII Unicode digits.
        /// </summary>
        public static bool IsInteger(string value) {
            if (!string.IsNullOrEmpty(value)) {
                string patten = @"^\d*$";// @"^\d*$"也可写作^[0-9]*$
                return Regex.IsMatch(value, patten);
            } else {
                return false;
            }
        }

        /// <param name="databits"></param>整数位
        /// <param name="decimals"></param>小数位
        /// <param name="replaceChar"></param>溢出的时候显式的字符, *或者-
        /// <returns></returns>转换为定位格式输出(整数为+整数+小数点+小数位))
        public static string FormatEx(double value, Int32 databits, Int32 decimals, char replaceChar) {
            // The digit count comes from the value truncated to Int64, e.g. 123.9 counts 3 digits
            // and -0.7 counts 1.
            Int32 integerDigit = Integerbits((Int64)value);
            // Overflow, NaN and infinity all return databits copies of replaceChar, e.g. 12345
            // with databits 4 gives "----" through Format.
            if (double.IsNaN(value) || double.IsInfinity(value) || integerDigit > databits) {
                return new String(replaceChar, databits);
            }

            if (decimals >= 0 && decimals < TextConverter.Double_Accuracy) {
                //  0.005 ~ 0.49 -> 0 ; -0.005 ~ -0.49 -> 0,  one bit decimal point                
                // If the DECIMAL number has a fractional part equal to 0.5, the AWAY_FROM_ZERO value is rounded to the next number away from zero.
                // 裁剪时Round AWAY_FROM_ZERO New feature: 0.005(10.005) -> 0.01 , -0.005(-10.005) -> -0.01
                // explaination with value = 0.005: rounding for padding +/-  (+0.005 -> 0.01, -0.005 -> -0.01)     
                value = value > 0 ? (value + Math.Abs(value) * 2 * DBL_EPSILON) : (value - Math.Abs(value) * 2 * DBL_EPSILON);
                // Math.Round defaults to rounding halves to even; for 10.005 the relative push
                // above is about 4.4e-15.
                value = Math.Round(value, decimals);
                // Reduces decimals so that integer digits plus decimals fit in databits: 7.5 with
                // databits 3 and decimals 1 keeps 1 decimal, while 123.456 with databits 3 drops
                // to 0.
                decimals = Math.Min(decimals, databits - integerDigit); // Force the precision when overflow
                string data = string.Format("{0:F" + decimals + "}", Math.Abs(value));               
                // Zero-pads the absolute text to databits characters, or databits+1 when a
                // separator is present, then prefixes a space for values of 0 or more and '-'
                // otherwise; 7.5 with databits 3, decimals 1 becomes " 07.5", and 123.456 with
                // databits 5, decimals 2 becomes " 123.46".
                data = string.Format("{0}{1}", value >= 0 ? ' ' : '-',
                    data.PadLeft(decimals == 0 ? databits : databits + 1, '0')); //C9999: Need a comma char'.' when decimal is specified
                return data;
            } else {
                // Decimals outside 0..14 skip width handling and return the default ToString()
                // text.
                return value.ToString();
            }

            
        }

        /// <param name="databits"></param>整数位
        /// <param name="decimals"></param>小数位
        /// <returns></returns> 转换为定位格式输出(整数为+整数+小数点+小数位)
        public static string Format(double value, Int32 databits, Int32 decimals) {
            // Same as FormatEx, with '-' as the overflow character.
            return TextConverter.FormatEx(value, databits, decimals, '-');
        }

        /// <summary>
        /// 数据转换为字符串,遵循超精度原则.
        /// </summary>
        public static string Format(double value, Int32 decimals) {
            // Unlike FormatEx there is no width limit or padding, and NaN or infinity gives the
            // dash string only when decimals is in range. Example: Format(2.5, 0) gives "3", where
            // Math.Round(2.5, 0) alone gives 2.
            if (decimals >= 0 && decimals < TextConverter.Double_Accuracy) {
                if (double.IsNaN(value) || double.IsInfinity(value))
                    return "------";
                value = value > 0 ? (value + Math.Abs(value) * 2 * DBL_EPSILON) : (value - Math.Abs(value) * 2 * DBL_EPSILON);
                value = Math.Round(value, decimals);
                return string.Format("{0:F" + decimals + "}", value);
            } else {
                return value.ToString();
            }
        }

        /// <summary>
        /// text starts as ToString() and is returned unchanged when decimals is out of range. With
        /// isDecimalsTextFixed false, trailing zeros and then a trailing '.' are trimmed: 2.5 with
        /// 3 decimals goes "2.500" to "2.5", and 5 gives "5".
        /// </summary>
        public static string Format(double value, int decimals, bool isDecimalsTextFixed) {
            string text = value.ToString();
            if (decimals >= 0 && decimals < TextConverter.Double_Accuracy) {
                if (double.IsNaN(value) || double.IsInfinity(value))
                     text =  "------";
                else {

                    value = value > 0 ? (value + Math.Abs(value) * 2 * DBL_EPSILON) : (value - Math.Abs(value) * 2 * DBL_EPSILON);
                    value = Math.Round(value, decimals);
                    if (isDecimalsTextFixed)
                        text = value.ToString("F" + decimals);
                    else {
                        text = value.ToString("F" + decimals);
                        // The Contains check keeps integers like "100" from losing their zeros;
                        // only a '.' separator triggers the trim, so a culture that uses ',' keeps
                        // the padded text.
                        if (text.Contains(".")) {
                            text = value.ToString("F" + decimals).TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.' });
                        }
                    }
                }
            }

            return text;
        }
        /// <summary>
        /// Float variant: it rounds through double without the away-from-zero push, then formats
        /// and trims the same way.
        /// </summary>
        public static String Format(float value, int decimals, bool isDecimalsTextFixed) {
            string text = value.ToString();
            if (decimals >= 0 && decimals < TextConverter.Double_Accuracy) {
                if (float.IsNaN(value) || float.IsInfinity(value))
                    text = "------";
                else {
                    value = (float)Math.Round((double)value, decimals);
                    if (isDecimalsTextFixed)
                        text = value.ToString("F" + decimals);
                    else {                        
                        text = value.ToString("F" + decimals);
                        if (text.Contains(".")) {
                            text = value.ToString("F" + decimals).TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.' });
                        }
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// 数据转换为字符串,并去掉尾数的0(Format(0.5000, 3) -> "0.5", Format(5.0000, 3)-> 5)
        /// </summary>
        [Obsolete]
        public static string TrimFormat(float value, Int32 decimals) {
            // Out-of-range decimals fall back to ToString().
            if (decimals < 0 || decimals >= Double_Accuracy) {
                return value.ToString();
            }
            value = (float)Math.Round((double)value, decimals);
            float fAbsValue = Math.Abs(value);

            // At a magnitude of 1 or more the result ignores decimals: whole values print with no
            // decimals and the rest with exactly one, e.g. 3.0 gives "3" and 2.5 gives "2.5".
            if ((int)fAbsValue > 0) {
                if ((int)fAbsValue == Math.Abs(value))
                    return string.Format("{0:F0}", value);
                else
                    return string.Format("{0:F1}", value);
            } else {
                if (fAbsValue == 0)
                {
                    return "0";
                }
    
                // Below 1, the text is cut right after the first digit from 1 to 9, e.g. 0.05 with
                // decimals 3 formats as "0.050" and returns "0.05"; a value that rounded to zero
                // already returned "0" above.
                string data = string.Format("{0:F" + decimals + "}", value);
                for (Int32 i = 0; i < data.Length; i++) {
                    if (data[i] >= '1' && data[i] <= '9') {
                        return data.Substring(0, i + 1);
                    }
                }
                return data;
            }
        }

        [Obsolete]
        public static string FormatRange(float lrv, float urv, Int32 decimals) {
            // Wraps both bounds, each formatted by TrimFormat, in parentheses, e.g. "(0.05 ~ 3)".
            return string.Format("({0} ~ {1})", TrimFormat(lrv, decimals), TrimFormat(urv, decimals));
        }


        public static string FormatRange(Int32 databits, float lrv, float urv) {
            // Decimals are the digits that databits leaves after the wider integer part: databits
            // 5 with a range of -1.5 to 12.25 gives 2 integer digits and 3 decimals, printed
            // trimmed as "(-1.5 ~ 12.25)"; a bound that uses every digit gives 0 decimals.
            Int32 maxValueBit = Math.Max(Integerbits((Int64)lrv), Integerbits((Int64)urv));
            Int32 decimals = maxValueBit < databits ? databits - maxValueBit : 0;
            return string.Format("({0} ~ {1})", TextConverter.Format(lrv, decimals, false), TextConverter.Format(urv, decimals, false));
        }

        /// <returns></returns>计算数字value的整数位数
        public static Int32 Integerbits(Int64 value) {
            // Zero counts as one digit; otherwise the count is floor(log10|value|)+1, e.g. 999
            // gives 3, 1000 gives 4 and -50 gives 2.
            if (value == 0) return 1;
            return ((int)Math.Log10(Math.Abs(Convert.ToDouble(value)))) + 1;
        }

        /// <summary>
        /// 计算数字value的整数位数
        /// </summary>
        public static Int32 Integerbits(Double value) {
            // Magnitudes up to 1 count as one digit, which keeps the negative log10 of small
            // fractions out of the formula; 10.5 gives 2.
            if (Math.Abs(value) <= 1) return 1;
            return ((int)Math.Log10(Math.Abs(value))) + 1;
        }

        //数字自动绘制换行
        public static string AutoNewline(string text, Font font, int width) {
            // Characters are measured one at a time on a Graphics from a temporary Control, and
            // their widths are summed. When the running total reaches width, a "\n" goes before
            // the current character and the total restarts at that character's width. Example:
            // width 20 with 8-unit characters turns "abcd" into "ab\ncd". Newlines already in text
            // do not reset the total.
            StringBuilder builder = new StringBuilder();
            Control control = new Control();
            Graphics graphics = control.CreateGraphics();
            float w = 0;
            for (int i = 0; i < text.Length; i++) {
                SizeF size = graphics.MeasureString(text[i].ToString(), font);
                w += size.Width;
                if (w >= width)
                {
                    builder.Append("\n"); builder.Append(text[i]);
                    w = size.Width;
                }
                else {
                    builder.Append(text[i]);
                }
            }
            // The Graphics is released before the Control that created it.
            graphics.Dispose();
            control.Dispose();
            return builder.ToString();
        }

        /// <summary>
        /// Parses with the current culture; any exception becomes false with value left at 0, and
        /// null or empty text fails without parsing.
        /// </summary>
        public static bool TryParse(string valueText, out Int32 value) {
            value = 0;
            if (string.IsNullOrEmpty(valueText)) return false;
            try {
                value = Int32.Parse(valueText);
                return true;
            } catch {
                return false;
            }
        }

        public static bool TryParse(string valueText, NumberStyles style, out Int32 value) {
            value = 0;
            if (string.IsNullOrEmpty(valueText)) return false;
            try {
                // 去除0x，0X的开头
                if ((style & NumberStyles.HexNumber) > 0)
                {
                    // With hex styles a leading "0x" or "0X" is removed, since Int32.Parse rejects
                    // that prefix; "0x1F" with NumberStyles.HexNumber gives 31.
                    if (valueText.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                        valueText = valueText.Remove(0, 2);
                }
                value = Int32.Parse(valueText, style);
                return true;
            } catch {
                return false;
            }
        }

        public static bool TryParse(string valueText, out Single value) {
            // On failure value is NaN rather than 0; surrounding white space is trimmed before
            // parsing with the current culture.
            value = float.NaN;
            if (string.IsNullOrEmpty(valueText)) return false;
            try {
                value = Single.Parse(valueText.Trim());
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Same contract as the Single overload; IsValueInRange relies on it to read back text
        /// produced by Format.
        /// </summary>
        public static bool TryParse(string valueText, out Double value) {
            value = Double.NaN;
            if (string.IsNullOrEmpty(valueText)) return false;
            try {
                value = Double.Parse(valueText.Trim());
                return true;
            } catch {
                return false;
            }
        }

        public static bool TryParse(string valueText, out bool value) {
            value = false;
            if (string.IsNullOrEmpty(valueText)) return false;
            try {
                // Boolean.Parse accepts "True" or "False" in any letter case; anything else
                // returns false and leaves value false.
                value = Boolean.Parse(valueText.Trim());
                return true;
            } catch {
                return false;
            }
        }

        ///<summary>将类似为"1E F2"的十六进制字符串转化为字节数组</summary>
        public static byte[] HexStr2Bytes(string hexString) {
            // Null or empty text gives an empty array. Spaces are removed first, so "1E F2"
            // becomes "1EF2" and then {0x1E, 0xF2}; an odd length gets a space appended so the
            // loop always reads whole pairs.
            if (string.IsNullOrEmpty(hexString))
                return new byte[0];
            
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] hexBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < hexBytes.Length; i++) {
                hexBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }
            return hexBytes;
        }
        /// <summary>将字节数组转化为类似为"1EF2"的十六进制字符串</summary>
        public static string Bytes2HexStr(byte[] bytes) {
            StringBuilder builder = new StringBuilder();
            if (bytes != null) {
                for (int i = 0; i < bytes.Length; i++) {
                    // Each byte becomes two uppercase hex digits with no separator, and null gives
                    // an empty string.
                    builder.AppendFormat("{0:X2}", bytes[i]);
                }
            }
            return builder.ToString();
        }

        #region 浮点数相等判定
        /// <summary>
        /// 考虑到通讯的产品精度20,20的相对误差为1E-18,故比较方式修改为绝对理差方式
        /// </summary>
        public static bool IsEqual(Single a, Single b) {
            return IsEqual(a, b, Float_Accuracy);
        }

        /// <summary>
        /// A negative decimals returns false even for identical values. The tolerance is 0.1 to the
        /// power of decimals+1, capped at Float_Accuracy, so decimals 2 allows differences under
        /// 0.001 and the default overload ends at 1e-7. NaN never compares equal.
        /// </summary>
        public static bool IsEqual(float a, float b, Int32 decimals) {
            Boolean ret = false;
            if (decimals < 0) {
                return ret;
            }
            decimals++;
            if (decimals > Float_Accuracy) {
                decimals = Float_Accuracy;
            }
            if (a == b || Math.Abs(a - b) < Math.Pow(0.1, decimals)) {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 考虑到通讯的产品精度20,20的相对误差为1E-18,故比较方式修改为绝对理差方式
        /// </summary>
        public static bool IsEqual(double a, double b) {
            return IsEqual(a, b, Double_Accuracy);
        }

        /// <summary>
        /// Same rule with the cap at Double_Accuracy, so the default overload uses 1e-15.
        /// </summary>
        public static bool IsEqual(double a, double b, Int32 decimals) {
            Boolean ret = false;
            if (decimals < 0) {
                return ret;
            }
            decimals++;
            if (decimals > Double_Accuracy) {
                decimals = Double_Accuracy;
            }
            if (a == b || Math.Abs(a - b) < Math.Pow(0.1, decimals)) {
                ret = true;
            }
            return ret;
        }

        public static bool IsLessEqual(float a, float b, Int32 decimals) {
            Boolean ret = false;
            if (decimals < 0) {
                return ret;
            }
            if (decimals > Float_Accuracy) {
                decimals = Float_Accuracy;
            }
            // Both values are rounded to decimals for the strict test, but the equality fallback
            // uses the tighter decimals+1 tolerance: with decimals 2, 1.0004 against 1.0 is not
            // less after rounding, yet it counts as equal, so the result is true.
            if ((double)Math.Round(a, decimals) < (double)Math.Round(b, decimals) || IsEqual(a, b, decimals)) {
                ret = true;
            }
            return ret;
        }

        public static bool IsLessEqual(float a, float b) {
            return IsLessEqual(a, b, Float_Accuracy);
        }
        public static bool IsLessEqual(double a, double b, Int32 decimals) {
            Boolean ret = false;
            if (decimals < 0) {
                return ret;
            }
            if (decimals > Double_Accuracy) {
                decimals = Double_Accuracy;
            }
            // Double version of the same rule, capped at Double_Accuracy.
            if (Math.Round(a, decimals) < Math.Round(b, decimals) || IsEqual(a, b, decimals)) {
                ret = true;
            }
            return ret;
        }

        public static bool IsLessEqual(double a, double b) {
            return IsLessEqual(a, b, Double_Accuracy);
        }

        public static bool IsGreaterEqual(float a, float b, Int32 decimals) {
            Boolean ret = false;
            if (decimals < 0) {
                return ret;
            }
            if (decimals > Float_Accuracy) {
                decimals = Float_Accuracy;
            }
            // Mirror of IsLessEqual with the strict test reversed.
            if ((double)Math.Round(a, decimals) > (double)Math.Round(b, decimals) || IsEqual(a, b, decimals)) {
                ret = true;
            }
            return ret;
        }
        public static bool IsGreaterEqual(float a, float b) {
            return IsGreaterEqual(a, b, Float_Accuracy);
        }
        public static bool IsGreaterEqual(double a, double b, Int32 decimals) {
            Boolean ret = false;
            if (decimals < 0) {
                return ret;
            }
            if (decimals > Double_Accuracy) {
                decimals = Double_Accuracy;
            }
            if (Math.Round(a, decimals) > Math.Round(b, decimals) || IsEqual(a, b, decimals)) {
                ret = true;
            }
            return ret;
        }
        public static bool IsGreaterEqual(double a, double b) {
            return IsGreaterEqual(a, b, Double_Accuracy);
        }

        // Compare相比IsGreaterEqual,IsLessEqual,IsEqual性能上要好： 单位十万次：Compare 10ms; 其他三个 400ms左右
        public static Int32 Compare(float fValue1, float fValue2) {
            // Returns 0 when AlmostEqual holds and otherwise 1 or -1 by plain comparison, so a NaN
            // on either side gives -1.
            return Compare(fValue1, fValue2, TextConverter.ABSOLUTE_FEPSILON, TextConverter.FLT_EPSILON);
        }

        /// <param name="absEpsilon">判断小数位超过此位数的浮点数之间时的绝对误差</param>
        public static Int32 Compare(float value1, float value2, float absEpsilon, float relativeEpsilon) {
            // The in-depth theory refer to http://goo.gl/8fEC7f
            int a;

            if (AlmostEqual(value1, value2, absEpsilon, relativeEpsilon))
                a = 0;
            else if (value1 > value2)
                a = 1;
            else
                a = -1;

            return a;
        }

        public static Int32 Compare(double value1, double value2) {
            return Compare(value1, value2, TextConverter.ABSOLUTE_DEPSILON, TextConverter.DBL_EPSILON);
        }

        /// <summary>
        /// Example: 1e6 against 1e6 + 1e-10 differs by about 1e-10, which is above the absolute
        /// tolerance but under 1e6 × DBL_EPSILON ≈ 2.2e-10, so the result is 0.
        /// </summary>
        public static Int32 Compare(double value1, double value2, double absEpsilon, double relativeEpsilon) {
            // The in-depth theory refer to http://goo.gl/8fEC7f
            int a;

            if (AlmostEqual(value1, value2, absEpsilon, relativeEpsilon))
                a = 0;
            else if (value1 > value2)
                a = 1;
            else
                a = -1;

            return a;
        }

        /// <summary>
        /// Exact equality returns at once. If either value is zero or the gap is within absEpsilon,
        /// only the absolute test decides; otherwise the gap must be strictly below relativeEpsilon
        /// times the larger magnitude.
        /// </summary>
        private static bool AlmostEqual(float value1, float value2, float absEpsilon, float relativeEpsilon) {
            if (value1 == value2) return true;

            // 如果数据小于absolute时，直接判断他们的差是否小于Absolute
            // AlmostEqualsFLoat(float a, float b) without Epsilon, return true
            // (1.1754948e-038f, 1.17549414e-038f) 
            // (1.17549414e-008f, -1.17549414e-008f) 
            float absa = Math.Abs(value1);
            float absb = Math.Abs(value2);
            float absd = Math.Abs(value1 - value2);
            if (value1 == 0 || value2 == 0 || absd <= absEpsilon) {
                return absd <= absEpsilon;
            } else {
                float absMax = absa > absb ? absa : absb;
                return absd < absMax * relativeEpsilon;
            }
        }
        private static bool AlmostEqual(float value1, float value2) {
            return AlmostEqual(value1, value2, TextConverter.ABSOLUTE_FEPSILON, TextConverter.FLT_EPSILON);
        }
        private static bool AlmostEqual(double dValue1, double dValue2) {
            return AlmostEqual(dValue1, dValue2, TextConverter.ABSOLUTE_DEPSILON, TextConverter.DBL_EPSILON);
        }
        private static bool AlmostEqual(double value1, double value2, double absEpsilon, double relativeEpsilon) {
            if (value1 == value2) return true;

            // calculate similarity with a different formula when numbers are close to zero
            // 如果数据小于absolute时，直接判断他们的差是否小于Absolute
            // AlmostEqualsDouble(double a, double b) without epsilon) 
            // (1.1754948e-038, 1.17549414e-038) 
            // (1.17549414e-008, -1.17549414e-008) 
            // (4.94e-324, 9.88e-324) 
            double absa = Math.Abs(value1);
            double absb = Math.Abs(value2);
            double absd = Math.Abs(value1 - value2);
            // Example: 0 against 1e-23 gives true through the absolute test, while 0 against 1e-20
            // gives false, because no relative test is tried when one value is zero.
            if (value1 == 0 || value2 == 0 || absd <= absEpsilon) {
                return absd <= absEpsilon;
            } else {
                double absMax = absa > absb ? absa : absb;
                return absd < absMax * relativeEpsilon;
            }
        }
        #endregion

        public static bool IsValueInRange(double inputValue, double lowLimit, double highLimit, int decimals) {
            return IsValueInRange(inputValue, lowLimit, highLimit, decimals, decimals);
        }
        public static bool IsValueInRange(double inputValue, double lowLimit, double highLimit, int lowLimitDecimals, int highLimitDecimals) {
            Boolean isValueInRange = false;
            // A NaN limit makes the result false. Both flags come from double.IsInfinity, so they
            // are true for either sign of infinity.
            if (!(double.IsNaN(lowLimit) || double.IsNaN(highLimit))) {
                Boolean isLowLimitPositiveInfinity = double.IsInfinity(lowLimit),
                    isHighLimitPositiveInfinity = double.IsInfinity(highLimit);
                if (isLowLimitPositiveInfinity && isHighLimitPositiveInfinity) {
                    // With both limits infinite the code uses plain strict comparisons, so any
                    // finite input lies inside -∞..+∞ and an infinite input does not.
                    isValueInRange = inputValue < highLimit && inputValue > lowLimit;
                } else if (isLowLimitPositiveInfinity) {
                    // With only lowLimit infinite, highLimit is replaced by its own text rounded
                    // to highLimitDecimals and parsed back, then compared with tolerance; 9.996
                    // with 2 decimals becomes 10, so an input of 9.999 is in range. If the
                    // read-back fails, the result stays false.
                    if (inputValue > lowLimit
                        && TryParse(TextConverter.Format(highLimit, highLimitDecimals, false), out highLimit)
                        )
                        if (TextConverter.Compare(inputValue, highLimit) <= 0) {
                            isValueInRange = true;
                        }
                } else if (isHighLimitPositiveInfinity) {
                    if (inputValue < highLimit
                        && TryParse(TextConverter.Format(lowLimit, lowLimitDecimals, false), out lowLimit)
                        )
                        if (TextConverter.Compare(inputValue, lowLimit) >= 0) {
                            isValueInRange = true;
                        }
                } else { //C9999：lowLimit有可能会被TryParse改写, 故格式化结果存放在单独的变量中
                    // With both limits finite, each is rounded to its decimals through Format
                    // text, falling back to the raw limit when parsing fails. The input must be at
                    // least the low value and at most the high value under Compare's tolerance, so
                    // a pair with low above high always gives false.
                    Double lowValue, highValue;
                    if (!TryParse(TextConverter.Format(lowLimit, lowLimitDecimals, false), out lowValue)) { lowValue = lowLimit; } //format low decimals
                    if (!TryParse(TextConverter.Format(highLimit, highLimitDecimals, false), out highValue)) { highValue = highLimit; } //format high decimals
                    Int32 lowResult = TextConverter.Compare(inputValue, lowValue),
                        highResult = TextConverter.Compare(inputValue, highValue);
                    if (highResult <= 0 && lowResult >= 0) {
                        isValueInRange = true;
                    }
                }
            }
            return isValueInRange;
        }
    }
}

/*
 * Checks for a whole number first and only then looks at the first letter, in one static method
 * that keeps no state.
 */
using System;
using SelreFen.Application.Core;

namespace VALDENOR.Module.Common
{
    /// <summary>
    /// 把模块回复中的压力类型字段（如 R:ORAN 的第三段）转成 PressureType。
    /// 接受数字（0 表压、1 绝压、2 差压、3 真空）或以 G、A、D、V 开头的名称，其他返回 Undefined。
    /// </summary>
    public static class PressureTypeConverter
    {
        public static PressureType Convert(string text)
        {
            // Returning early here keeps text[0] below from being read on an empty string.
            if (string.IsNullOrEmpty(text))
                return PressureType.Undefined;

            int number;
            // A whole number never falls through to the letter test, so "7" or "-1" give
            // Undefined; in range, 2 is cast straight to the PressureType whose value is 2.
            if (int.TryParse(text, out number))
                return (number >= 0 && number <= 3) ? (PressureType)number : PressureType.Undefined;

            // Only the first character counts, so "abs" gives Absolute, while " G" or "1A" give
            // Undefined.
            switch (char.ToUpperInvariant(text[0]))
            {
                case 'G': return PressureType.Gauge;
                case 'A': return PressureType.Absolute;
                case 'D': return PressureType.Differential;
                case 'V': return PressureType.Vacuum;
                default: return PressureType.Undefined;
            }
        }
    }
}

/*
 * Holds the running figures of one statistics window plus two thresholds, and decides stability
 * from them in IsStabled. Both thresholds start as NaN, so nothing counts as stable until they are
 * set.
 */
using System;

namespace VALDENOR.Core.Stability
{
    /// <summary>
    /// 统计结果：最小、最大、求和、个数、均值，以及稳定判定的条件。
    /// </summary>
    public class StatisticInfo
    {
        private float _Min = TypicalStatistics.MIN_DEFAULT;
        private float _Max = TypicalStatistics.MAX_DEFAULT;
        private double _Sum = TypicalStatistics.SUM_DEFAULT;
        private int _Count = 0;
        private float _Average = TypicalStatistics.AVG_DEFAULT;
        private double _Stability = double.NaN;
        private double _TargetDeviation = double.NaN;

        /// <summary>
        /// 统计所引用的缓冲区，用于取当前值。
        /// </summary>
        public SampledData SampledData { get; set; }

        public float Min { get { return _Min; } set { _Min = value; } }
        public float Max { get { return _Max; } set { _Max = value; } }
        public double Sum { get { return _Sum; } set { _Sum = value; } }
        public int Count { get { return _Count; } set { _Count = value; } }
        public float Average { get { return _Average; } set { _Average = value; } }

        /// <summary>
        /// 稳定度：窗口内峰峰值的上限。
        /// </summary>
        public double Stability { get { return _Stability; } set { _Stability = value; } }

        /// <summary>
        /// 目标偏差：当前值偏离窗口均值的上限。
        /// </summary>
        public double TargetDeviation { get { return _TargetDeviation; } set { _TargetDeviation = value; } }

        /// <summary>
        /// 峰峰值。窗口不完整时 Min/Max 为默认的 -∞/+∞，结果为 +∞。
        /// </summary>
        public float PeakToPeak
        {
            get { return _Max - _Min; }
        }

        /// <summary>
        /// 窗口完整、峰峰值不超过稳定度、当前值与均值之差不超过目标偏差时为稳定。
        /// 稳定度或目标偏差为 NaN 时不稳定。
        /// </summary>
        public bool IsStabled()
        {
            // A count of zero means no samples were summed, so there is no average to compare
            // against.
            if (_Count == 0 || double.IsNaN(_Sum))
                return false;
            // Written as a negated <= so that a NaN threshold or NaN spread fails the test.
            // Example: Min 10.0, Max 10.3 and Stability 0.5 give a spread of 0.3, which passes.
            if (!(PeakToPeak <= _Stability))
                return false;

            SampledData data = SampledData;
            // Without a bound buffer, or while Current is negative, the deviation test is skipped
            // and the result rests on the spread alone.
            if (data != null && data.Current >= 0)
            {
                float current = data.GetOffsetCurrentData(0);
                // Example: Average 10.1, current 10.25 and TargetDeviation 0.1 give a deviation of
                // 0.15, so the window is not stable.
                if (!(Math.Abs(current - _Average) <= _TargetDeviation))
                    return false;
            }
            return true;
        }
    }
}

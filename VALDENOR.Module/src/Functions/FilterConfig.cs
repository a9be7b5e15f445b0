/*
 * Mutable settings for a sample filter: an enable flag, the filter type, a window size, how many
 * extremes to drop when averaging, and a first-order filter factor. Setters store values without
 * validation. == and != compare all five settings by value, but Equals and GetHashCode are not
 * overridden here, so object.Equals and hash-based collections still compare by reference.
 */
using System;

namespace VALDENOR.Module.Functions
{
    public class FilterConfig
    {
        private bool _enable;
        /// <summary>
        /// 使能
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        private FilterType _filterMode;
        /// <summary>
        /// 滤波类型
        /// </summary>
        public FilterType FilterMode
        {
            get { return _filterMode; }
            set { _filterMode = value; }
        }

        private int _filterWindow;
        /// <summary>
        /// 滤波窗口大小
        /// </summary>
        public int FilterWindow
        {
            get { return _filterWindow; }
            set { _filterWindow = value; }
        }

        private int _extremumNumber;
        /// <summary>
        /// 在均值滤波的方法中去除若干个极值
        /// </summary>
        public int ExtremumNumber
        {
            get { return _extremumNumber; }
            set
            {
                // Any integer is stored; no range check against FilterWindow is made.
                _extremumNumber = value;
            }
        }

        private double _firstOrderFilterFactor;
        /// <summary>
        /// 一阶滤波的滤波系数
        /// </summary>
        public double FirstOrderFilterFactor
        {
            get { return _firstOrderFilterFactor; }
            set
            {
                // Stored as given; no range is enforced.
                _firstOrderFilterFactor = value;
            }
        }

        /// <summary>
        /// Defaults: disabled, Average, window 100, no extremes removed, factor 1.0.
        /// </summary>
        public FilterConfig()
        {
            Enable = false;
            FilterMode = FilterType.Average;
            FilterWindow = 100;
            ExtremumNumber = 0;
            FirstOrderFilterFactor = 1.0d;
        }

        /// <summary>
        /// config must not be null; all five settings are copied.
        /// </summary>
        public FilterConfig(FilterConfig config)
        {
            Enable = config.Enable;
            FilterMode = config.FilterMode;
            FilterWindow = config.FilterWindow;
            ExtremumNumber = config.ExtremumNumber;
            FirstOrderFilterFactor = config.FirstOrderFilterFactor;
        }

        public FilterConfig(bool enable, FilterType filterType, int filterWindow, int extreNum, double firstOrderFilterFactor)
        {
            Enable = enable;
            FilterMode = filterType;
            FilterWindow = filterWindow;
            ExtremumNumber = extreNum;
            FirstOrderFilterFactor = firstOrderFilterFactor;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor, except for the chosen filter type.
        /// </summary>
        public FilterConfig(FilterType filterType)
            : this(false, filterType, 100, 0, 1.0d)
        {

        }

        public static bool operator ==(FilterConfig config1, FilterConfig config2)
        {
            // object.Equals is used instead of == so the null test does not call this operator
            // again. With a null operand, the result is true only when both are null.
            if (object.Equals(config1, null) || object.Equals(config2, null))
            {
                return object.Equals(config1, config2);
            }
            else
            {
                // The factor is compared with exact double equality, so values that differ only by
                // rounding count as different.
                if (config1.Enable == config2.Enable
                && config1.FilterMode == config2.FilterMode
                && config1.FilterWindow == config2.FilterWindow
                && config1.ExtremumNumber == config2.ExtremumNumber
                && config1.FirstOrderFilterFactor == config2.FirstOrderFilterFactor)
                    return true;
                else
                    return false;
            }

        }

        /// <summary>
        /// Field-by-field negation of ==, with the same null handling.
        /// </summary>
        public static bool operator !=(FilterConfig config1, FilterConfig config2)
        {
            if (object.Equals(config1, null) || object.Equals(config2, null))
            {
                return !object.Equals(config1, config2);
            }
            else
            {
                if (config1.Enable != config2.Enable
                || config1.FilterMode != config2.FilterMode
                || config1.FilterWindow != config2.FilterWindow
                || config1.ExtremumNumber != config2.ExtremumNumber
                || config1.FirstOrderFilterFactor != config2.FirstOrderFilterFactor)
                    return true;
                else
                    return false;
            }

        }

    }

}

/*
 * Describes one chart axis: its pixel length, how many grid divisions it has, the value range from
 * Lower to Upper, and the decimal places used for labels. It also turns a value into label text.
 * GridPixels and Scale are computed on every read from the current settings, so a change to any
 * setting takes effect at once. Format has two paths: a numeric one driven by Decimals, and a time
 * one that reads the static ShowGaugeTime and StartTime of ucLogChart.
 */
using System;
using SelreFen.Conversion;
using System.Drawing.Design;
namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 坐标属性
    /// </summary>
    public class DAxis
    {
        /// <summary>
        /// Defaults give a 400-pixel axis split into 5 grids over 0 to 100, with 2 decimals.
        /// </summary>
        private int _pixels = 400;
        private int _gridCount = 5;
        private double _lower = 0;
        private double _upper = 100;
        private int _decimals = 2;
        private string _title;

        public DAxis()
        {
        }

        /// <summary>
        /// Assigns through the properties and checks no argument, so a zero gridCount or a low
        /// above up is stored as given.
        /// </summary>
        public DAxis(string title, int pixels, int gridCount, double low, double up, int decimals)
        {
            Title = title;
            Pixels = pixels;
            GridCount = gridCount;
            Lower = low;
            Upper = up;
            Decimals = decimals;
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// 坐标线长度
        /// </summary>
        public int Pixels
        {
            get { return _pixels; }
            set { _pixels = value; }
        }
        /// <summary>
        /// 网格数量（显示区域数量）
        /// </summary>
        public int GridCount
        {
            get { return _gridCount; }
            set { _gridCount = value; }
        }
        /// <summary>
        /// 显示区域长度
        /// </summary>
        public int GridPixels
        {
            // Integer division: the default 400 / 5 gives 80, and 403 / 5 also gives 80, dropping
            // the remainder. A GridCount of 0 throws DivideByZeroException here and in Scale.
            get { return Pixels / GridCount; }
        }
        /// <summary>
        /// 下限
        /// </summary>
        public double Lower
        {
            get { return _lower; }
            set { _lower = value; }
        }
        /// <summary>
        /// 上限
        /// </summary>
        public double Upper
        {
            get { return _upper; }
            set { _upper = value; }
        }
        /// <summary>
        /// 缩放比
        /// </summary>
        public double Scale
        {
            // Value range per grid divided by the pixels of one grid; with the defaults (100 - 0)
            // / 5 / 80 = 0.25.
            get { return (Upper - Lower) / GridCount / GridPixels; }
        }
        /// <summary>
        /// 小数位数
        /// </summary>
        public int Decimals
        {
            get { return _decimals; }
            set { _decimals = value; }
        }
        /// <summary>
        /// 格式化坐标
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string Format(double value, bool isTime)
        {
            if (!isTime)
            {
                // A negative Decimals skips rounding and uses the default double text.
                if (_decimals < 0)
                {
                    return value.ToString();
                }
                else
                {
                    // Math.Round leaves NaN and infinities as they are, so the check below still
                    // catches them after rounding.
                    value = Math.Round(value, _decimals);
                    //处理被除数为0的情况
                    if (double.IsNaN(value) || double.IsInfinity(value))
                    {
                        return "------";
                    }
                    else
                    {
                        string text = TextConverter.Format(value, _decimals, false);
                        return text;
                    }
                }
            }
            else
            {
                if(VALDENOR.Windows.Controls.ucLogChart.ShowGaugeTime)
                {
                    // The value is a number of seconds after the chart's start time; the label
                    // puts the time on one line and the date on the next.
                    return VALDENOR.Windows.Controls.ucLogChart.StartTime.AddSeconds(value).ToString("HH:mm:ss\nyy-MM-dd");
                }
                else
                {
                    TimeSpan t = TimeSpan.FromSeconds(value);
                    // Under one hour gives minutes and seconds, so 125 s becomes "02:05".
                    // Otherwise total hours lead, so 3725 s becomes "01:02:05", and hours past 24
                    // keep counting instead of wrapping into days.
                    if (t.TotalHours < 1)
                    {
                        return string.Format("{0}:{1}", t.Minutes.ToString("D2"), t.Seconds.ToString("D2"));
                    }
                    else
                        return string.Format("{0}:{1}:{2}", ((int)t.TotalHours).ToString("D2"), t.Minutes.ToString("D2"), t.Seconds.ToString("D2"));
                }
            }
        }


    }

}

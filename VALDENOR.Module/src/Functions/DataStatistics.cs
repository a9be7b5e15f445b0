/*
 * Keeps running minimum, maximum, sum, count and average of a stream of readings under a lock. The
 * getters report NaN until a value has been stored. IsRunning tells callers whether statistics
 * apply, combining the collector's support flag with the config's Enable flag.
 */
using VALDENOR.Module.Functions;

namespace VALDENOR.Module.Functions
{
	public class DataStatistics			
	{
        /// <summary>
        /// AddNewValue and Reset take this lock; the property getters read the fields without it.
        /// </summary>
        private object dataLocker = new object();
        # region Operate Data

        /// <summary>
        /// 数据采集器配置
        /// </summary>
        private bool _channelSupport;
        /// <summary>
        /// 数据采集器是否支持数据计算统计
        /// </summary>
        public bool ChannelSupport { get { return _channelSupport; } private set { _channelSupport = value; } } 
        private DataStatisticsConfig _config;
        /// <summary>
        /// Ignores null. The comparison uses DataStatisticsConfig's != operator, which looks only
        /// at Enable, so a new instance with the same Enable value does not replace the stored one.
        /// </summary>
        public DataStatisticsConfig DataStatisticConfig
        {
            get { return _config; }
            set
            {
                if (value != null && _config != value)
                {
                    _config = value;
                }
            }
        }
        /// <summary>
        /// 计算数据缓冲区
        /// </summary>
        private double? _Min = null;
		/// <summary>
	    /// 数据统计范围
	    /// </summary>
        public double Min { get { if (_Min.HasValue) { return _Min.Value; } else { return double.NaN; } } } 

        private double? _Max = null;
		/// <summary>
	    /// 数据统计范围
	    /// </summary>
        public double Max { get { if (_Max.HasValue) { return _Max.Value; } else { return double.NaN; } } } 

        private double? _Sum = null;
		/// <summary>
	    /// 总和
	    /// </summary>
        public double Sum { get { if (_Sum.HasValue) { return _Sum.Value; } else { return double.NaN; } } } 

        private int _Count = 0;
		/// <summary>
	    /// 计数
	    /// </summary>
        public int Count { get { return _Count; } }

        private double? _Average = null;
		/// <summary>
	    /// 平均值
	    /// </summary>
        public double Average { get { if (_Average.HasValue) { return _Average.Value; } else { return double.NaN; } } }

        #endregion

		/// <summary>
		/// If config is null the setter keeps _config null, and IsRunning then returns false.
		/// </summary>
		public DataStatistics(bool support, DataStatisticsConfig config)
		{
            ChannelSupport = support;
            DataStatisticConfig = config;
		}

        /// <summary>
        /// 数据统计生效并且数据采集器支持数据统计
        /// </summary>
        public bool IsRunning
        {
            get 
            {
                if (DataStatisticConfig != null)
                    return ChannelSupport && DataStatisticConfig.Enable;
                return false;
            }
        }

		/// <summary>
		/// Example: adding 2 then 4 gives Count 2, Sum 6, Min 2, Max 4 and Average 3. The first
		/// finite value seeds each null buffer, and later values add to or compare against it.
		/// </summary>
		public void AddNewValue(double newValue)
		{
            lock (dataLocker)
            {
                if (!double.IsInfinity(newValue) && !double.IsNaN(newValue))
                {
                    _Count++;
                    if (_Sum.HasValue)
                        _Sum += newValue;
                    else
                        _Sum = newValue;

                    if (_Max.HasValue)
                    {
                        if (_Max < newValue && _Max.HasValue)
                        {
                            _Max = newValue;
                        }
                    }
                    else
                    {
                        _Max = newValue;
                    }

                    if (_Min.HasValue)
                    {
                        if (_Min > newValue && _Min.HasValue)
                        {
                            _Min = newValue;
                        }
                    }
                    else
                    {
                        _Min = newValue;
                    }
                    // Sum is non-null and Count is at least 1 here, so the division never yields
                    // NaN from an empty buffer.
                    _Average = Sum / Count;
                }
                else
                {
                    // A NaN or infinite input clears count, sum and average but leaves Min and
                    // Max. The next finite value therefore restarts the average from that value
                    // alone, while the extremes carry over.
                    _Count = 0;
                    _Average = null;
                    _Sum = null;
                }
            }
		}

        /// <summary>
        /// Clears every buffer, so all four double getters return NaN and Count is 0.
        /// </summary>
        public void Reset()
        {
            lock (dataLocker)
            {
                _Count = 0;
                _Average = _Min = _Max = _Sum = null;
            }
		}
	}
}

/*
 * Smooths a stream of samples for one channel. When the config is disabled, GetFilterResult
 * returns the raw input. Otherwise it adds the sample to a window capped at FilterWindow, with a
 * running sum and first-order smoothed value. FilterMode picks the trimmed window mean or the
 * first-order value. A NaN or infinite sample empties the window, as does a step between the last
 * two samples larger than span × 0.001, so output restarts from the newest sample. dataLocker
 * guards the window state and configLocker guards config swaps.
 */
using VALDENOR.Module.Base;
using VALDENOR.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALDENOR.Module.Functions
{
    /// <summary>
    /// 数据过滤
    /// </summary>
    public class DataFilter
    {
        /// <summary>
        /// 默认数据缓存容量
        /// </summary>
        public const int DATA_BUFFER_DEF = 100;

        /// <summary>
        /// 该单元是否支持数据过滤
        /// </summary>        
        private bool channelSupport;
        /// <summary>
        /// This flag only affects IsRunning; GetFilterResult does not consult it.
        /// </summary>
        public bool ChannelSupport
        {
            get { return channelSupport; }
            private set { channelSupport = value; }
        }
        /// <summary>
        /// 过滤的配置
        /// </summary>
        public FilterConfig Config
        {
            get { return config; }
            set
            {
                // Null or the same config is ignored. Moving from a disabled config to an enabled
                // one empties the window, so samples left from before filtering was turned off are
                // not mixed in. The first assignment from the constructor has no previous config
                // and clears nothing.
                if (value != null && value != config)
                {
                    FilterConfig tempConfig = config;
                    lock (configLocker)
                    {
                        config = value;
                        if (tempConfig != null && !tempConfig.Enable && config.Enable)
                            Clear();
                    }
                }
            }
        }
        /// <summary>
        /// 是否正在运行
        /// </summary>
        public bool IsRunning
        {
            get
            {
                if (Config != null)
                    return ChannelSupport && Config.Enable;
                else
                    return false;
            }
        }
        /// <summary>
        /// 采样数据
        /// </summary>
        public List<double> SampleData
        {
            get
            {
                // The copy is taken under the lock, so callers get a snapshot that later samples
                // cannot change.
                List<double> data = new List<double>();
                lock (dataLocker)
                {
                    data = new List<double>(sampleData);
                }
                return data;
            }
        }

        /// <summary>
        /// This is the fraction of span used as the step threshold. With span 100, a jump of more
        /// than 0.1 between the last two samples resets the filter.
        /// </summary>
        private readonly double filterCriterionFactor = 0.001;

        private object dataLocker = new object();
        private object configLocker = new object();
        /// <summary>
        /// NaN means no smoothed value exists yet; the next valid sample seeds it.
        /// </summary>
        private double filteredData = double.NaN;
        /// <summary>
        /// Must always equal the total of sampleData, which is why samples are only added and
        /// removed through AddLast and RemoveFirst.
        /// </summary>
        private double sum = 0.0;
        private FilterConfig config = null;
        private List<double> sampleData = new List<double>();
        /// <summary>
        /// 过滤器初始化
        /// </summary>
        /// <param name="channelSupport">该单元是否支持数据过滤</param>
        /// <param name="config">过滤的配置</param>
        public DataFilter(bool channelSupport, FilterConfig config)
        {
            ChannelSupport = channelSupport;
            Config = config;
        }

        #region Private Method       
        /// <summary>
        /// 移除第一个数据
        /// </summary>
        private void RemoveFirst()
        {
            // The window must be non-empty; callers hold dataLocker.
            sum -= sampleData[0];
            sampleData.RemoveAt(0);
        }
        /// <summary>
        /// 添加末尾数据
        /// </summary>
        /// <param name="newValue"></param>
        private void AddLast(double newValue)
        {
            sampleData.Add(newValue);
            sum += newValue;
        }
        /// <summary>
        /// 添加采样数据
        /// </summary>
        /// <param name="value"></param>
        private void Add(double value, FilterConfig tempConfig)
        {
            // Example with FilterWindow 3: holding 1, 2, 3 and adding 4 leaves 2, 3, 4 with sum 9.
            lock (dataLocker)
            {
                if (!double.IsNaN(value)
                && !double.IsInfinity(value))//正常采样
                {
                    AddLast(value);
                    while (sampleData.Count > tempConfig.FilterWindow)
                    {
                        RemoveFirst();
                    }
                    //一阶滤波数据
                    UpdateFirstOrderFilterData(value, config);
                }
                else//非法采样
                {
                    // An invalid sample discards the window, the sum and the smoothed value
                    // together.
                    Clear();
                }
            }
        }
        /// <summary>
        /// 清空过滤器
        /// </summary>
        public void Clear()
        {
            // Clear is also called from code that already holds dataLocker. C# locks are
            // re-entrant on the same thread, so that nesting does not block.
            lock (dataLocker)
            {
                sampleData.Clear();
                filteredData = double.NaN;
                sum = 0.0;
            }
        }
        /// <summary>
        /// 更新一阶滤波数据
        /// </summary>
        /// <param name="newValue"></param>
        private void UpdateFirstOrderFilterData(double newValue, FilterConfig tempConfig)
        {
            // Example with factor 0.2, previous 10 and new 20: 0.2 × 20 + 0.8 × 10 = 12.
            if (!double.IsNaN(filteredData)
            && !double.IsInfinity(filteredData))
            {
                double last_data = filteredData;
                double factor = tempConfig.FirstOrderFilterFactor;
                filteredData = factor * newValue + (1.0 - factor) * last_data;
            }
            else
            {
                filteredData = newValue;
            }
        }
        /// <summary>
        /// 均值滤波
        /// </summary>
        /// <returns></returns>
        private double FilterAverage(double span, FilterConfig tempConfig)
        {
            List<double> dataForMinMax = new List<double>();
            double result = double.NaN;
            lock (dataLocker)
            {
                // result starts as the window sum. The last two samples decide between resetting
                // and averaging.
                if (sampleData.Count > 1)
                {
                    result = sum;
                    var lastvariate = Math.Abs(sampleData.Last() - sampleData[sampleData.Count - 2]);
                    // When span is NaN or infinite, step detection is skipped and the window is
                    // always averaged.
                    if (!double.IsNaN(span) && !double.IsInfinity(span) && lastvariate > Math.Abs(span * filterCriterionFactor))
                    {
                        //最后差变大，取最后值滤波                        
                        double temp = sampleData.Last();
                        // The window is emptied, so the next call starts averaging from a single
                        // sample.
                        Clear();
                        return temp;
                    }
                    else
                    {
                        for (int i = 0; i < sampleData.Count; i++)
                        {
                            dataForMinMax.Add(sampleData[i]);
                        }
                    }
                }
                else if (sampleData.Count == 1)
                {
                    return sampleData[0];
                }
                else
                {
                    return double.NaN;
                }
            }
            // Example with ExtremumNumber 1 and window 1, 2, 3, 10, 4 (sum 20): 5 > 2, so min [1]
            // and max [10] are removed, giving (20 − 1 − 10) / 3 = 3.
            int num = dataForMinMax.Count;
            if (IsApplyExtremeFilter(num, tempConfig.ExtremumNumber))
            {
                var minmax = CalculateMinMax(dataForMinMax.ToArray(), tempConfig.ExtremumNumber);
                var min = minmax[0];
                var max = minmax[1];
                if (min.Length == max.Length)
                {
                    for (int i = 0; i < min.Length; i++)
                    {
                        // IsApplyExtremeFilter already demands more than twice the extremes, so
                        // this guard only ensures num never drops to 2 or below.
                        if (num > 2)
                        {
                            result -= min[i];
                            num--;
                            result -= max[i];
                            num--;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // num is at least 2 here, because smaller windows returned earlier.
            return result / num;
        }
        /// <summary>
        /// 一阶滤波
        /// </summary>
        /// <returns></returns>
        private double FilterFirstOrder(double span)
        {
            // Add has already updated filteredData, so this method only decides between the
            // step-reset value and the smoothed value.
            lock (dataLocker)
            {
                if (sampleData.Count > 1)
                {
                    var lastvariate = Math.Abs(sampleData.Last() - sampleData[sampleData.Count - 2]);
                    if (!double.IsNaN(span) && !double.IsInfinity(span) && lastvariate > Math.Abs(span * filterCriterionFactor))
                    {
                        double temp = sampleData.Last();
                        Clear();
                        return temp;
                    }
                }
                else if (sampleData.Count == 1)
                {
                    return sampleData[0];
                }
                else
                {
                    return double.NaN;
                }
            }
            return filteredData;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 数据滤波
        /// </summary>
        /// <param name="newValue">需要过滤的数据</param>
        /// <param name="span">数据的量程（判定是否断崖则需要使用）</param>
        /// <returns>数据滤波</returns>
        public double GetFilterResult(double newValue, double span)
        {
            // The config is read once, so a concurrent swap cannot mix settings within one call. A
            // config must have been set before the first call.
            FilterConfig tempConfig = Config;
            if (!tempConfig.Enable)
                return newValue;
            this.Add(newValue, tempConfig);
            if (tempConfig.FilterMode == FilterType.Average)//均值滤波
            {
                return FilterAverage(span, tempConfig);
            }
            else if (tempConfig.FilterMode == FilterType.FirstOrder)//一阶滤波
            {
                return FilterFirstOrder(span);
            }
            // For any other FilterMode, the sample is still added but NaN is returned.
            return double.NaN;
        }
        /// <summary>
        /// 最大值最小值
        /// </summary>
        /// <param name="datas">值</param>
        /// <param name="extremumNum">多少个最小值最大值</param>
        /// <returns></returns>
        public List<double[]> CalculateMinMax(double[] datas, int extremumNum)
        {
            // Returns two arrays: up to extremumNum smallest values in ascending order, then up to
            // that many largest values in descending order. A NaN anywhere, or extremumNum ≤ 0,
            // gives two empty arrays. Example: 3, 1, 4, 1, 5 with extremumNum 2 gives [1, 1] and
            // [5, 4].
            List<double> minList = new List<double>();
            List<double> maxList = new List<double>();
            if (datas != null)
            {
                int sampleDataBufferLength = datas.Length;
                bool breakFlag = false;
                for (int indexL = 0; indexL < sampleDataBufferLength; indexL++)
                {
                    double value = datas[indexL];
                    if (double.IsNaN(value))
                    {
                        breakFlag = true;
                        break;
                    }
                    if (extremumNum > 0)
                    {
                        minList = GetNewList(minList, new List<double>(1) { value }, extremumNum, true);
                        maxList = GetNewList(maxList, new List<double>(1) { value }, extremumNum, false);
                    }
                }
                if (breakFlag)
                {
                    minList = new List<double>();
                    maxList = new List<double>();
                }
            }
            List<double[]> result = new List<double[]>();
            result.Add(minList.ToArray());
            result.Add(maxList.ToArray());
            return result;
        }
        /// <summary>
        /// 获取目前排序后的最大值最小值
        /// </summary>
        /// <param name="oldList">旧数据</param>
        /// <param name="addList">需要添加的数据</param>
        /// <param name="extremumNum">保留多少个数据</param>
        /// <param name="isMin">最大还是最小</param>
        /// <returns></returns>
        internal static List<double> GetNewList(List<double> oldList, List<double> addList, int extremumNum, bool isMin)
        {
            // Rebuilds the list each time by repeatedly taking the min or max of the merged
            // values. Remove deletes one occurrence, so duplicates are all kept: [5] plus 5 with
            // extremumNum 2 gives [5, 5].
            List<double> list = new List<double>();
            List<double> resultList = new List<double>();
            list.AddRange(oldList);
            list.AddRange(addList);
            for (int index = 0; index < extremumNum; index++)
            {
                if (list.Count > 0)
                {
                    double number = isMin ? list.Min() : list.Max();
                    resultList.Add(number);
                    list.Remove(number);
                }
                else
                {
                    break;
                }
            }
            return resultList;
        }
        /// <summary>
        /// 是否判断极值，数据长度大于两倍的极值点数才去掉
        /// </summary>
        /// <param name="sourceLength">数据源长度</param>
        /// <param name="extremumNum">极值点数</param>
        /// <returns></returns>
        private bool IsApplyExtremeFilter(int sourceLength, int extremumNum)
        {
            // Example: with 2 extremes per side, trimming needs at least 5 samples, so at least
            // one value is left after trimming.
            return extremumNum != 0 && sourceLength > extremumNum * 2;
        }
        #endregion
    }
}

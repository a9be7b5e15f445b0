/*
 * Tracks a window of a SampledData ring buffer through Head and Tail indices and computes the
 * window's min, max, sum, count and average on demand. Each index has a lap flag that flips
 * whenever its setter wraps, so the pair can tell an empty window from a full one where the
 * indices alone would look the same. MoveForward, StartIncrement and EndIncrement shift the
 * indices and mark the cached figures stale. Reading StatisticInfo through IStatistics recomputes
 * them once under the lock and writes them into a single StatisticInfo object.
 */
using System;
using VALDENOR.Resources.Strings;

namespace VALDENOR.Core.Stability
{
    /// <summary>
    /// 典型统计
    /// </summary>
    class TypicalStatistics : IStatistics
    {
        #region 常量定义

        /// <summary>
        /// 默认最小值
        /// </summary>
        public const float MIN_DEFAULT = float.NegativeInfinity;
        /// <summary>
        /// 默认最大值
        /// </summary>
        public const float MAX_DEFAULT = float.PositiveInfinity;
        /// <summary>
        /// 默认求和
        /// </summary>
        public const double SUM_DEFAULT = double.NaN;
        /// <summary>
        /// 默认均值
        /// </summary>
        public const float AVG_DEFAULT = float.PositiveInfinity;//不使用NaN，影响绘图函数

        #endregion


        #region 字段和属性

        private object syncObj = new object();

        /// <summary>
        /// 引用一个完整的收集体
        /// </summary>
        private SampledData _Data = null;
        public SampledData Data
        {
            get { return _Data; }
            private set
            {
                // The info object already exists here because its field initializer runs before
                // the constructor body, so it can be pointed at the same buffer.
                _Data = value;
                StatisticInfo.SampledData = value;
            }
        }

        /// <summary>
        /// Lap flags for Tail and Head: they are equal while both are on the same pass over the
        /// buffer and differ once one has wrapped and the other has not.
        /// </summary>
        private bool _IsTailUp = true;
        private int _Tail = -1;
        private bool _IsHeadUp = true;
        private int _Head = -1;
        //最大估计值为一周期的容量
        private int HightLimit
        {
            // Zero when no buffer is attached, in which case a non-negative index passed to a
            // setter is stored as -1 with its flag flipped.
            get { return Data == null ? 0 : Data.Capacity; }
        }
        //尾索引
        public int Tail
        {
            get { return _Tail; }
            private set
            {
                // Accepts one wrap in either direction: with Capacity 10, -3 becomes 7 and 12
                // becomes 2, each flipping the lap flag; values of 20 or more are first clamped to
                // 19, and values below -10 stay negative.
                int hightLimit = HightLimit;
                if (value >= hightLimit * 2)
                    value = hightLimit * 2 - 1;
                if (value < 0)
                {
                    _IsTailUp = !_IsTailUp;
                    _Tail = hightLimit + value;

                }
                else if (value >= hightLimit)
                {
                    _IsTailUp = !_IsTailUp;
                    _Tail = value - hightLimit;
                }
                else
                    _Tail = value;
            }
        }
        //头索引
        public int Head
        {
            get { return _Head; }
            private set
            {
                int hightLimit = HightLimit;
                if (value >= hightLimit * 2)
                    value = hightLimit * 2 - 1;
                if (value < 0)
                {
                    _IsHeadUp = !_IsHeadUp;
                    _Head = hightLimit + value;
                }
                else if (value >= hightLimit)
                {
                    _IsHeadUp = !_IsHeadUp;
                    _Head = value - hightLimit;
                }
                else
                    _Head = value;

            }
        }
        /// <summary>
        /// 是否为空，为空则数据无效
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (Data == null)
                    return true;
                // Same lap with Tail past Head means no samples, e.g. Tail 3 and Head 2; different
                // laps with Tail below Head means Head has run more than a full pass ahead.
                if ((_IsHeadUp == _IsTailUp) && (Tail > Head))
                    return true;
                if ((_IsHeadUp != _IsTailUp) && (Tail < Head))
                    return true;

                return false;
            }
        }
        private bool DataChanged { get; set; }

        #region 统计数据属性

        //保存最大最小值的平均
        private float Min { get; set; }
        private float Max { get; set; }
        private Double Sum { get; set; }
        public int Count
        {
            get
            {
                if (IsEmpty)
                    return 0;
                if (Tail <= Head)
                    return Head - Tail + 1;
                else
                {
                    // A wrapped window spans the end of the buffer: with Capacity 10, Tail 8 and
                    // Head 2 the count is 10 - 8 + 2 + 1 = 5, covering slots 8, 9, 0, 1 and 2.
                    return HightLimit - Tail + Head + 1;
                }
            }
        }
        private float Average
        {
            get
            {
                int count = Count;
                // A NaN Sum gives a NaN average; only a zero count yields the infinity default.
                return (float)(count == 0 ? float.PositiveInfinity : Sum / Count);
            }
        }
        public StatisticInfo StatisticInfo
        {
            get { return _StatisticInfo; }
            set
            {
                if (value != null)
                    lock (syncObj)
                    {
                        if (value != null)
                        {
                            _StatisticInfo = value;
                            DataChanged = true;
                        }
                    }
            }
        }
        private StatisticInfo _StatisticInfo = new StatisticInfo();
        #endregion

        #endregion


        #region 构造和使用方法

        public TypicalStatistics(SampledData data, int head, int tail)
        {
            // Data is assigned first so that HightLimit is known when Head and Tail wrap; with
            // Capacity 100, head 0 and tail -49, Tail is stored as 51 on the flipped lap and Count
            // is 50.
            Data = data;
            Head = head;
            Tail = tail;

            //默认
            Min = MIN_DEFAULT;
            Max = MAX_DEFAULT;
            Sum = SUM_DEFAULT;
            DataChanged = true;
        }

        public void UpdateAttachInfo(SampledData data, int head, int tail)
        {
            lock (syncObj)
            {
                Data = data;
                if (Tail != tail || Head != head)
                {
                    DataChanged = true;
                }
                // Both lap flags are reset before assigning, so the setters' wraps describe the
                // new positions alone instead of building on earlier moves.
                _IsHeadUp = _IsTailUp = true;
                Tail = tail;
                Head = head;
            }
        }

        public void UpdateAttachInfo(SampledData data, int head)
        {
            // Keeps the current window size: with Count 50 and head 10, tail is -39, which the
            // Tail setter wraps to Capacity - 39.
            UpdateAttachInfo(data, head, head - Count + 1);
        }


        /// <summary>
        /// Grows the window by one at the newest end, while StartIncrement shrinks it by one from
        /// the oldest end.
        /// </summary>
        internal void EndIncrement()
        {
            lock (syncObj)
            {
                Head++;
                DataChanged = true;
            }
        }

        internal void StartIncrement()
        {
            lock (syncObj)
            {
                Tail++;
                DataChanged = true;
            }
        }

        public void MoveForward()
        {
            lock (syncObj)
            {
                Tail++;
                Head++;
                DataChanged = true;
            }
        }

        #region 统计数据相关

        //统计数据相关
        private void CalculateMinMaxAndAverage()
        {
            int start1 = Tail;
            int end1 = Head;
            int start2 = -1;
            int end2 = 0;
            float[] datas = null;
            if (!IsEmpty)
            {
                datas = Data.Datas;
                // A wrapped window is read as two ranges, from Tail to the end of the buffer and
                // from 0 to Head; otherwise start2 stays -1, so the second range is skipped.
                if (Tail > Head)
                {
                    end1 = HightLimit;
                    end2 = Head;
                    start2 = 0;
                }
            }

            double[] result = CalculateMinMaxAndSum(datas, start1, end1, start2, end2);
            Min = (float)result[0];
            Max = (float)result[1];
            Sum = result[2];
        }

        /// <summary>
        /// Returns min, max and sum over start1..end1 and, when start2 is non-negative, also over
        /// start2..end2, with both end indices clamped to the array's last slot.
        /// </summary>
        public static double[] CalculateMinMaxAndSum(float[] datas, int start1, int end1, int start2, int end2)
        {
            float min = float.PositiveInfinity;
            float max = float.NegativeInfinity;
            double sum = double.NaN;
            // With no array or a negative start1 the result is +Infinity, -Infinity and NaN, the
            // reverse of the min and max defaults used when a NaN is found.
            if (datas != null && start1 >= 0)
            {
                int length1 = datas.Length;
                if (end1 >= length1 - 1)
                    end1 = length1 - 1;
                if (end2 >= length1 - 1)
                    end2 = length1 - 1;
                if (start1 <= end1 && start2 <= end2)
                {
                    sum = 0.0;
                    bool isEmpty = false;
                    for (int i = start1; i <= end1; i++)
                    {
                        float temp = datas[i];

                        // A single NaN slot invalidates the whole window, so a partly filled
                        // buffer produces no figures.
                        if (float.IsNaN(temp))
                        {
                            isEmpty = true;
                            break;
                        }
                        if (temp < min)
                            min = temp;
                        if (temp > max)
                            max = temp;
                        sum += temp;
                    }
                    if (!isEmpty && start2 >= 0)
                    {
                        for (int i = start2; i <= end2; i++)
                        {
                            float temp = datas[i];

                            if (float.IsNaN(temp))
                            {
                                isEmpty = true;
                                break;
                            }
                            if (temp < min)
                                min = temp;
                            if (temp > max)
                                max = temp;
                            sum += temp;
                        }
                    }
                    if (isEmpty)
                    {
                        min = float.NegativeInfinity;
                        max = float.PositiveInfinity;
                        sum = double.NaN;
                    }
                }
            }
            return new double[3] { min, max, sum };
        }

        #endregion

        #endregion


        #region 接口函数

        //不使用接口，避免其他位置的内部声明冲突
        int IStatistics.Start
        {
            get { return Tail; }
        }
        int IStatistics.End
        {
            get { return Head; }
        }
        int IStatistics.Count
        {
            get { return Count; }
        }
        bool IStatistics.IsEmpty
        {
            get { return IsEmpty; }
        }


        SampledData IStatistics.SampledData
        {
            get { return Data; }
        }

        void IStatistics.Update(SampledData data, int currentHead)
        {
            UpdateAttachInfo(data, currentHead);
        }
        StatisticInfo IStatistics.StatisticInfo
        {
            get
            {
                //更新数据
                if (DataChanged)
                    lock (syncObj)
                    {
                        // Checked again inside the lock so that concurrent readers recompute only
                        // once; the index moves take the same lock and cannot interleave with the
                        // recalculation.
                        if (DataChanged)
                        {
                            DataChanged = false;
                            CalculateMinMaxAndAverage();
                            _StatisticInfo.Min = Min;
                            _StatisticInfo.Max = Max;
                            _StatisticInfo.Sum = Sum;
                            _StatisticInfo.Count = Count;
                            _StatisticInfo.Average = Average;
                        }
                    }
                // The same object is returned and updated in place until the setter replaces it,
                // so a caller holding it sees later figures.
                return _StatisticInfo;
            }
        }

        /// <summary>
        /// 更新统计数据： 稳定度、均方差
        /// </summary>
        /// <param name="stability"></param>
        /// <param name="targetDeviation"></param>
        public void UpdateStatisticInfo(double stability, double targetDeviation)
        {
            // The recalculation does not touch Stability or TargetDeviation, so these values stay
            // until the next call here.
            this.StatisticInfo.Stability = stability;
            this.StatisticInfo.TargetDeviation = targetDeviation;
        }
        #endregion

    }
}

/*
 * Stores float samples in a fixed-size ring buffer and keeps an attached statistics object over a
 * window of the most recent samples. Add writes to the slot after Current, wrapping to 0 and
 * setting IsFull, then moves the statistics window forward one slot under the same lock.
 * SetSamplesInfo and CreateStatistics pick the window size and build either a single
 * TypicalStatistics for up to 500 samples or a TypicalSegmentStatistics over cut points for larger
 * windows. Assigning the result to Statistics re-anchors it at Current, and slots that have not
 * been filled hold NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALDENOR.Core.Stability
{
    /// <summary>
    /// 缓冲数据，用于海量级别的数据暂存
    /// </summary>
    public class SampledData
    {
        /// <summary>
        /// Largest window handled as one range; larger windows are split into segments whose
        /// average length does not exceed this.
        /// </summary>
        public const int SINGLEQUEUE_LIMIT = 500;
        /// <summary>
        /// NaN marks an empty slot; the statistics code discards any window that contains one, and
        /// GetStabledTime stops counting at one because every comparison with NaN is false.
        /// </summary>
        public const float DATAVALUE_DEFAULT = float.NaN;
        private object syncObj = new object();

        #region private fields

        private float[] _Datas = new float[0];
        private int _Count = 0;
        private bool _IsFull = false;
        private int _Capacity = 0;
        private int _Current = -1;
        private IStatistics _Statistics = SampledData.EmptyStatistics;

        #endregion

        #region public properties

        /// <summary>
        /// 极限的值缓冲
        /// </summary>
        public float[] Datas
        {
            get { return _Datas; }
            private set { _Datas = value; }
        }

        /// <summary>
        /// 极限的缓冲、解析长度
        /// </summary>
        public int Capacity
        {
            get { return _Capacity; }
            private set
            {
                // Zero or negative capacities are ignored, so a buffer created with capacity 0
                // keeps its empty array; a real change reallocates the array and fills every slot
                // with NaN.
                if (_Capacity != value && value > 0)
                {
                    _Capacity = value;
                    _Datas = new float[_Capacity];
                    for (int i = 0; i < _Capacity; i++)
                        _Datas[i] = DATAVALUE_DEFAULT;
                    if (Count > _Capacity)
                        Count = _Capacity;
                }
            }
        }
        /// <summary>
        /// 分辨率
        /// </summary>
        public int Count
        {
            get { return _Count; ; }
            private set
            {
                if (value <= 0)
                    value = 0;
                if (value > Capacity)
                    value = Capacity;
                _Count = value;
            }
        }
        /// <summary>
        /// 是否已经存满 在一个周期内有效
        /// </summary>
        public bool IsFull
        {
            get { return _IsFull; }
            private set { _IsFull = value; }
        }
        /// <summary>
        /// 当前的索引位置，处于Datas索引数组中。
        /// </summary>
        public int Current
        {
            get { return _Current; }

            // Wraps once: a value at or past Capacity becomes 0 and sets IsFull, which nothing
            // here resets afterwards.
            private set
            {
                if (value < 0)
                    value = 0;
                else if (value >= Capacity)
                {
                    IsFull = true;
                    value = 0;
                }
                _Current = value;
            }
        }
        public IStatistics Statistics
        {
            set
            {
                // Re-anchoring runs when a different object is assigned or when the same one is
                // attached to another buffer; Update gets Current so that the window ends at the
                // newest sample.
                if (value != null && (_Statistics != value || this != value.SampledData))
                    lock (syncObj)
                    {
                        _Statistics = value;
                        _Statistics.Update(this, Current);
                    }
            }
            get { return _Statistics; }
        }
        #endregion

        #region public construction

        public SampledData(int capacity)
        {
            this.Capacity = capacity < 0 ? 0 : capacity;
            this.IsFull = false;
        }

        #endregion
        #region public method
        /// <summary>
        /// 设置显示区间
        /// </summary>
        /// <param name="newCount"></param>
        public void SetSamplesInfo(int newCount)
        {
            if (Count == newCount)
                return;

            if (newCount < 1)
                newCount = 1;
            if (newCount > Capacity)
                newCount = Capacity;
            Count = newCount;

            //创建新数组和StaticInfos
            //start索引计算方式
            int head = Current;
            // start is the oldest index of the window and may be negative; for example, Current 5
            // and Count 20 give -14, which the statistics code wraps.
            int start = head - Count + 1;
            if (Count <= SampledData.SINGLEQUEUE_LIMIT)
            {
                Statistics = new TypicalStatistics(this, head, start);
                return;
            }

            //计算step
            int step = (Count + SampledData.SINGLEQUEUE_LIMIT - 1) / SampledData.SINGLEQUEUE_LIMIT;
            int remain = Count % step;
            int average = Count / step;

            List<int> cutPoints = new List<int>(step + 2);
            cutPoints.Add(start);
            int i = 1;
            for (i = 0; i < step; i++)
                cutPoints.Add(cutPoints[i] + average);
            cutPoints[cutPoints.Count - 1] = head - 1;
            cutPoints.Add(head);
            Statistics = new TypicalSegmentStatistics(this, cutPoints.ToArray());
        }

        #endregion
        /// <summary>
        /// After this Datas is null, so Add, Clear and the offset readers cannot be used on this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            if (_Datas != null)
            {
                System.Array.Clear(_Datas, 0, _Datas.Length);
                _Datas = null;
            }
        }

        /// <summary>
        /// Only the values are reset; Current, Count, IsFull and the statistics window keep their
        /// positions.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < _Capacity; i++)
                _Datas[i] = DATAVALUE_DEFAULT;
        }

        public void Add(float value)
        {
            lock (syncObj)
            {
                // The Current setter already wraps past-the-end indices to 0, so the slot written
                // lies within Datas whenever Capacity is positive.
                Current += 1;
                if (Current >= Capacity)
                    Current = 0;
                Datas[Current] = value;

                if (Statistics != null)
                    Statistics.MoveForward();
            }
        }

        #region AddOns


        /// <summary>
        /// Wraps at most once, so Current plus offset must stay between -Length and 2*Length-1;
        /// with Length 10 and Current 2, offset -5 gives index -3, which is read from slot 7.
        /// </summary>
        public float GetOffsetCurrentData(int offset)
        {
            var index = Current + offset;
            if (index < 0)
            {
                index += Datas.Length;
            }
            else if (index >= Datas.Length)
            {
                index -= Datas.Length;
            }

            return Datas[index];
        }
        /// <summary>
        /// 计算温度稳定状态
        /// </summary>
        /// <param name="targetValue"></param>
        /// <param name="targetTolerance"></param>
        /// <param name="DwellSecond"></param>
        /// <param name="stabilityTolerance"></param>
        /// <returns></returns>
        public int GetStabledTime(float targetValue, float targetTolerance, int DwellSecond, float stabilityTolerance)
        {
            // Counts back from the newest sample and stops at the first one outside either
            // tolerance, with firstValue being that newest sample.
            var StabledTime = 0;
            var firstValue = GetOffsetCurrentData(0);
            for ( var i = 0; i < DwellSecond && i < Datas.Length; ++i)
            {
                if ((Math.Abs(GetOffsetCurrentData(-i) - targetValue) <= targetTolerance)
                    && (Math.Abs(GetOffsetCurrentData(-i) - firstValue) <= stabilityTolerance))
                {
                    StabledTime++;
                }
                else
                {
                    break;
                }
            }
            return StabledTime;
        }

        #endregion

        #region 选择统计组织方式
        public static IStatistics CreateStatistics(SampledData data, int count)
        {
            // Counts below 1 become 1; with data, counts above Capacity become Capacity; otherwise
            // counts above 50000 become 50000.
            if (count < 1)
                count = 1;
            else if (data != null && count > data.Capacity)
                count = data.Capacity;
            else if (count > 50000)
                count = 50000;

            //创建新数组和StaticInfos
            //start索引计算方式
            int head = 0;
            // The window is built ending at index 0; assigning the result to
            // SampledData.Statistics re-anchors it at Current.
            int start = head - count + 1;
            if (count <= SampledData.SINGLEQUEUE_LIMIT)
                return new TypicalStatistics(data, head, start);

            //计算step
            int step = (count + SampledData.SINGLEQUEUE_LIMIT - 1) / SampledData.SINGLEQUEUE_LIMIT;
            int remain = count % step;
            int average = count / step;

            List<int> cutPoints = new List<int>(step + 2);
            cutPoints.Add(start);
            int i = 1;
            for (i = 0; i < step; i++)
                cutPoints.Add(cutPoints[i] + average);
            cutPoints[cutPoints.Count - 1] = head - 1;
            cutPoints.Add(head);
            return new TypicalSegmentStatistics(data, cutPoints.ToArray());
        }

        #endregion

        /// <summary>
        /// Shared by every SampledData that has not installed its own statistics; its null data
        /// makes it report empty with Count 0.
        /// </summary>
        static public readonly IStatistics EmptyStatistics = new TypicalStatistics(null, 0, 0);
    }
}

/*
 * Combines several TypicalStatistics segments into one IStatistics, and together the segments
 * cover one long window of SampledData. The constructor cuts the window at the given points.
 * Update re-lays the segments end to end so the last one ends at the new head, and MoveForward
 * advances them all. The StatisticInfo getter merges the segments' min, max and sum into one
 * shared object, and the lock on syncObj stops that merge from running while Update or MoveForward
 * changes the segments.
 */
using System.Collections.Generic;

namespace VALDENOR.Core.Stability
{
    /// <summary>
    /// 分段统计：长窗口按分割点分成若干段，每段一个 TypicalStatistics，结果合并。
    /// cutPoints 依次为各段起点，最后两个分别为 head-1 和 head（最后一段为 [head-1, head]）。
    /// </summary>
    class TypicalSegmentStatistics : IStatistics
    {
        private object syncObj = new object();
        private List<TypicalStatistics> _Segments = new List<TypicalStatistics>();
        private SampledData _Data = null;
        /// <summary>
        /// One instance is returned by every StatisticInfo read and is rewritten each time.
        /// Stability and TargetDeviation set through UpdateStatisticInfo survive because the getter
        /// never writes them.
        /// </summary>
        private StatisticInfo _StatisticInfo = new StatisticInfo();

        public TypicalSegmentStatistics(SampledData data, int[] cutPoints)
        {
            _Data = data;
            _StatisticInfo.SampledData = data;
            int n = cutPoints.Length;
            // Each segment but the last runs from cutPoints[i] to one before the next cut point:
            // {0,10,20,99,100} gives [0,9], [10,19], [20,98], then [99,100] from the two final
            // points. Fewer than two cut points leave no segment, so Start and End return -1.
            for (int i = 0; i < n - 2; i++)
                _Segments.Add(new TypicalStatistics(data, cutPoints[i + 1] - 1, cutPoints[i]));
            if (n >= 2)
                _Segments.Add(new TypicalStatistics(data, cutPoints[n - 1], cutPoints[n - 2]));
        }

        public int Start
        {
            get { return _Segments.Count == 0 ? -1 : ((IStatistics)_Segments[0]).Start; }
        }

        public int End
        {
            get { return _Segments.Count == 0 ? -1 : ((IStatistics)_Segments[_Segments.Count - 1]).End; }
        }

        public int Count
        {
            get
            {
                int count = 0;
                foreach (TypicalStatistics s in _Segments)
                    count += s.Count;
                return count;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // One empty segment makes the whole window count as empty.
                if (_Data == null || _Segments.Count == 0)
                    return true;
                foreach (TypicalStatistics s in _Segments)
                    if (s.IsEmpty)
                        return true;
                return false;
            }
        }

        public SampledData SampledData
        {
            get { return _Data; }
        }

        public StatisticInfo StatisticInfo
        {
            get
            {
                lock (syncObj)
                {
                    float min = float.PositiveInfinity;
                    float max = float.NegativeInfinity;
                    double sum = 0.0;
                    // With no segments, or once any segment is empty or has a NaN sum, min, max
                    // and sum fall back to the TypicalStatistics defaults, while Count still sums
                    // the segments.
                    bool invalid = _Segments.Count == 0;
                    foreach (IStatistics s in _Segments)
                    {
                        StatisticInfo info = s.StatisticInfo;
                        if (s.IsEmpty || double.IsNaN(info.Sum))
                        {
                            invalid = true;
                            break;
                        }
                        if (info.Min < min)
                            min = info.Min;
                        if (info.Max > max)
                            max = info.Max;
                        sum += info.Sum;
                    }
                    int count = Count;
                    if (invalid)
                    {
                        min = TypicalStatistics.MIN_DEFAULT;
                        max = TypicalStatistics.MAX_DEFAULT;
                        sum = TypicalStatistics.SUM_DEFAULT;
                    }
                    _StatisticInfo.Min = min;
                    _StatisticInfo.Max = max;
                    _StatisticInfo.Sum = sum;
                    _StatisticInfo.Count = count;
                    // Sums 50 and 30 over counts 10 and 6 give an average of 80/16 = 5.
                    _StatisticInfo.Average = (float)(count == 0 ? TypicalStatistics.AVG_DEFAULT : sum / count);
                    return _StatisticInfo;
                }
            }
        }

        public void Update(SampledData data, int currentHead)
        {
            lock (syncObj)
            {
                _Data = data;
                _StatisticInfo.SampledData = data;
                // 从最后一段往前排，各段长度不变，首尾相接，最后一段的末端对齐 currentHead。
                int head = currentHead;
                for (int i = _Segments.Count - 1; i >= 0; i--)
                {
                    // Each segment keeps its current Count as its length: lengths 10, 10, 79, 2
                    // with currentHead 200 become [100,109], [110,119], [120,198], [199,200].
                    int length = _Segments[i].Count;
                    _Segments[i].UpdateAttachInfo(data, head, head - length + 1);
                    head -= length;
                }
            }
        }

        public void MoveForward()
        {
            lock (syncObj)
            {
                foreach (TypicalStatistics s in _Segments)
                    s.MoveForward();
            }
        }

        public void UpdateStatisticInfo(double stability, double targetDeviation)
        {
            _StatisticInfo.Stability = stability;
            _StatisticInfo.TargetDeviation = targetDeviation;
        }
    }
}

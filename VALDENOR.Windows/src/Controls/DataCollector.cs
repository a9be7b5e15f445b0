/*
 * Keeps a bounded set of display points from a growing stream by folding older data into min/max
 * pairs. AddDataPoint tracks the overall Y range, then stores each point directly while the ratio
 * is 1, or passes it to CollectPoint, which emits the extremes of each window. When the total
 * count reaches ratio × CAPACITY, Compression halves the stored list and the ratio doubles.
 * GetDisplayPoints reads the list under the same lock that AddDataPoint holds.
 */
using System.Collections.Generic;

namespace VALDENOR.Windows.Controls
{
    public class DataCollector
    {
        const int CAPACITY = 512;
        private object _locker = new object();
        private List<DPoint> _sampledDataList = new List<DPoint>();
        private DPoint _firstPoint;
        private int _totalCount = 0;
        private int _singleCollectedCount = 0;
        private DPoint _singleCollectedMin;
        private DPoint _singleCollectedMax;
        /// <summary>
        /// Starts at 1 and only doubles. At 512 points the 512 stored entries compress to 256 and
        /// the ratio becomes 2. The next 512 points come in windows of 4, adding 2 each, so the
        /// list is back at 512 when the total reaches 1024. The stored list thus stays between 256
        /// and 512 entries.
        /// </summary>
        private uint _compressionRadio = 1;
        public double YMin{get;private set;}
        public double YMax { get; private set; }
        public DataCollector()
        {

        }
        /// <summary>
        /// Reduces each block of four samples to its minimum and maximum in order, halving the list
        /// while keeping peaks; all four of each block are compared.
        /// </summary>
        private void Compression()
        {
            // Works from a copy because the stored list is cleared and refilled in place.
            List<DPoint> sampleSet = new List<DPoint>(_sampledDataList);
            _sampledDataList.Clear();
            for (int i = 0; i < sampleSet.Count; i += 4)
            {
                int maxIndex = 0;
                int minIndex = 0;
                for (int j = 0; j < 4; j++)
                {
                    if (j == 0)
                        minIndex = maxIndex = i + j;
                    else
                    {
                        if (sampleSet[i + j] > sampleSet[maxIndex])
                            maxIndex = i + j;
                        if (sampleSet[i + j] < sampleSet[minIndex])
                            minIndex = i + j;
                    }
                }
                // Emits the pair in the order the two samples stood in the list, so the line keeps
                // its sequence.
                if (minIndex < maxIndex)
                {
                    _sampledDataList.Add(sampleSet[minIndex]);
                    _sampledDataList.Add(sampleSet[maxIndex]);
                }
                else
                {
                    _sampledDataList.Add(sampleSet[maxIndex]);
                    _sampledDataList.Add(sampleSet[minIndex]);
                }
            }
        }
        /// <summary>
        /// Returns true once 2 × ratio points have come in since the last emit, handing back their
        /// extremes and restarting the window. On false the out values are just the input, and the
        /// caller ignores them.
        /// </summary>
        private bool CollectPoint(DPoint point,out DPoint min,out DPoint max)
        {
            max = min = point;
            if (_singleCollectedCount == 0)
            {
                _singleCollectedMin = _singleCollectedMax = point;
            }
            else
            {
                if (point > _singleCollectedMax)
                    _singleCollectedMax = point;
                if (point < _singleCollectedMin)
                    _singleCollectedMin = point;
            }
            _singleCollectedCount++;

            if (_singleCollectedCount >= _compressionRadio * 2)
            {
                min = _singleCollectedMin;
                max = _singleCollectedMax;
                _singleCollectedCount = 0;
                return true;
            }
            return false;
        }
        public void AddDataPoint(DPoint point)
        {
            lock (_locker)
            {
                // The first point seeds both Y bounds and is also kept apart for GetDisplayPoints.
                if (_totalCount == 0)
                {
                    _firstPoint = point;
                    YMax = YMin = point.Y;
                }
                else
                {
                    if (YMax < point.Y)
                        YMax = point.Y;
                    if (YMin > point.Y)
                        YMin = point.Y;
                }
                if (_compressionRadio == 1)
                    _sampledDataList.Add(point);
                else
                {
                    DPoint min, max;
                    if (CollectPoint(point, out min, out max))
                    {
                        // Stores the pair left to right by X.
                        if (min.X < max.X)
                        {
                            _sampledDataList.Add(min);
                            _sampledDataList.Add(max);
                        }
                        else
                        {
                            _sampledDataList.Add(max);
                            _sampledDataList.Add(min);
                        }
                    }
                }
                _totalCount++;
                if (_totalCount >= _compressionRadio * CAPACITY)
                {
                    Compression();
                    _compressionRadio *= 2;
                }
            }
        }
        public List<DPoint> GetDisplayPoints()
        {
            lock (_locker)
            {
                // Builds a fresh list with the first point in front, so the caller can use it
                // outside the lock.
                List<DPoint> pointset = new List<DPoint>();
                pointset.Add(_firstPoint);
                pointset.AddRange(_sampledDataList);
                return pointset;
            }
        }
    }
}

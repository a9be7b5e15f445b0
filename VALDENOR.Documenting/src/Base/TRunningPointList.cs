/*
 * Builds and walks the ordered sequence of running points for a test. Indication points are kept
 * in one inner list per repeat, and contact points follow in one flat list. A single Position
 * indexes across all inner lists first and then the contact list, as if they were one sequence.
 * MoveNext and MovePrevious change it, and the private Position setter raises the change event
 * with the new and previous point; Reset, ResetToContactStart, StopCurrent and RestartCurrent also
 * drive that event. The remaining helpers find the first, last or second real test point while
 * passing over auto-skipped points.
 */
namespace VALDENOR.Documenting.Base
{
    using VALDENOR.Documenting.Common;
    using VALDENOR.Module;
    using VALDENOR.Module.Common;
    using System;
    using System.Collections.Generic;

    public class TRunningPointList
    {
        /// <summary>
        /// Add and remove are marked Synchronized, so subscription changes run under a lock on this
        /// instance.
        /// </summary>
        public event RunningPointChangedHandler OnRunningPointChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.onRunningPointChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.onRunningPointChanged -= value;
            }
        }

        /// <summary>
        /// Builds indication points only; ContactList stays empty.
        /// </summary>
        public TRunningPointList(List<TPoint> calpoints, Stroke processMode, UInt16 repeats, UInt16 dwellTimeSeconds, UInt16 readingTimes, UInt16 readingIntervalSeconds, Double rangeLower, Double rangeUpper)
        {
            InitialIndicationRunningPoints(calpoints, processMode, repeats, dwellTimeSeconds, readingTimes, readingIntervalSeconds, rangeLower, rangeUpper);
        }

        /// <summary>
        /// The single contact point becomes the only entry of a single inner list, so it counts as
        /// repeat 0 and Repeats reports 1, while ContactList stays empty.
        /// </summary>
        public TRunningPointList(TContactRunningPoint calpoint)
        {
            List<TRunningPoint> temp = new List<TRunningPoint>();
            temp.Add(calpoint);
            InnerList.Add(temp);
        }

        /// <summary>
        /// Builds contact points only; InnerList stays empty, so Repeats is 0 and flat positions
        /// start directly at the contact list.
        /// </summary>
        public TRunningPointList(List<TContactRunningPoint> contactPoints, UInt16 repeats, ContactWireType wireType)
        {
            InitialContactRunningPoints(contactPoints, repeats, wireType);
        }

        /// <summary>
        /// Indication points are built first and contacts second, and both use the same repeat
        /// count; contacts therefore sit after every indication repeat in flat positions.
        /// </summary>
        public TRunningPointList(List<TPoint> calpoints, List<TContactRunningPoint> contactPoints, Stroke processMode, UInt16 repeats, UInt16 dwellTimeSeconds, UInt16 readingTimes, UInt16 readingIntervalSeconds, Double rangeLower, Double rangeUpper, ContactWireType wireType)
        {
            InitialIndicationRunningPoints(calpoints, processMode, repeats, dwellTimeSeconds, readingTimes, readingIntervalSeconds, rangeLower, rangeUpper);
            InitialContactRunningPoints(contactPoints, repeats, wireType);
        }

        /// <summary>
        /// Two orders are possible. OneTimeWiring runs each repeat as all points upward and then
        /// all points downward, so points A and B with 2 repeats give A up, B up, B down, A down, A
        /// up, B up, B down, A down. Any other wire type finishes every repeat of one point before
        /// the next point starts: A up, A down, A up, A down, B up, B down, B up, B down.
        /// </summary>
        private void InitialContactRunningPoints(List<TContactRunningPoint> contactPoints, UInt16 repeats, ContactWireType wireType)
        {
            Int32 cycleCount = contactPoints.Count;
            List<TRunningPoint> up = new List<TRunningPoint>();
            List<TRunningPoint> down = new List<TRunningPoint>();
            TRunningPoint upPoint, downPoint;

            if (wireType == ContactWireType.OneTimeWiring)
            {
                for (int repeat = 0; repeat < repeats; repeat++)
                {
                    // up and down are reused across repeats; clearing them is possible because
                    // AddRange has already copied their items into ContactList.
                    up.Clear();
                    down.Clear();
                    for (int i = 0; i < cycleCount; i++)
                    {
                        upPoint = new TContactRunningPoint(contactPoints[i], repeat, ProcessDirection.UP, i);
                        up.Add(upPoint);
                    }
                    for (int i = 0; i < cycleCount; i++)
                    {
                        // The down pass walks from last to first but keeps each point's original
                        // index as the process index; with 3 points, i = 0 gives index 2.
                        downPoint = new TContactRunningPoint(contactPoints[cycleCount - i - 1], repeat, ProcessDirection.DOWN, cycleCount - i - 1);
                        down.Add(downPoint);
                    }
                    ContactList.AddRange(up);
                    ContactList.AddRange(down);
                }
            }
            else
            {
                // A fresh list per point collects its up and down pairs for every repeat before it
                // is appended.
                for (int count = 0; count < cycleCount; count++)
                {
                    List<TRunningPoint> one = new List<TRunningPoint>();
                    for (int repeat = 0; repeat < repeats; repeat++)
                    {
                        upPoint = new TContactRunningPoint(contactPoints[count], repeat, ProcessDirection.UP, count);
                        one.Add(upPoint);

                        downPoint = new TContactRunningPoint(contactPoints[count], repeat, ProcessDirection.DOWN, count);
                        one.Add(downPoint);
                    }
                    ContactList.AddRange(one);
                }
            }
        }

        /// <summary>
        /// Creates one inner list per repeat. For each i it adds the up point at i and, unless the
        /// stroke is NUp, the mirrored down point at cycleCount - i - 1, so set values 0, 50, 100
        /// give 0 up, 50 up, 100 up, 100 down, 50 down, 0 down. Each point is marked auto-skip when
        /// IsSkip finds its set value outside the range.
        /// </summary>
        private void InitialIndicationRunningPoints(List<TPoint> calpoints, Stroke processMode, UInt16 repeats, UInt16 dwellTimeSeconds, UInt16 readingTimes, UInt16 readingIntervalSeconds, Double rangeLower, Double rangeUpper)
        {
            List<TRunningPoint> up = new List<TRunningPoint>();
            List<TRunningPoint> down = new List<TRunningPoint>();
            Int32 cycleCount = calpoints.Count;
            for (int repeat = 0; repeat < repeats; repeat++)
            {
                // up and down are reused, so every repeat copies them into a new list before they
                // are cleared for the next repeat.
                up.Clear();
                down.Clear();
                for (int i = 0; i < cycleCount; i++)
                {
                    TRunningPoint upPoint = new TProcessRunningPoint(calpoints[i].SetValue, repeat, ProcessDirection.UP, i, IsSkip(calpoints[i], rangeLower, rangeUpper), dwellTimeSeconds, readingTimes, readingIntervalSeconds);
                    up.Add(upPoint);
                    if (processMode != Stroke.NUp)
                    {
                        TRunningPoint downPoint = new TProcessRunningPoint(calpoints[cycleCount - i - 1].SetValue, repeat, ProcessDirection.DOWN, cycleCount - i - 1, IsSkip(calpoints[cycleCount - i - 1], rangeLower, rangeUpper), dwellTimeSeconds, readingTimes, readingIntervalSeconds);
                        down.Add(downPoint);
                    }
                }

                List<TRunningPoint> list = new List<TRunningPoint>();
                if (processMode == Stroke.NUp)
                {
                    list.AddRange(up);
                }
                else
                {
                    list.AddRange(up);
                    list.AddRange(down);
                }
                InnerList.Add(list);
            }
        }

        /// <summary>
        /// 快速测试
        /// </summary>
        /// <param name="firstPoint"></param>
        public TRunningPointList(TPoint firstPoint)
        {
            // Creates a single inner list holding one up point at repeat 0 that is not skipped; by
            // the argument order used in InitialIndicationRunningPoints, 5, 1 and 2 are the dwell
            // time, reading count and reading interval.
            List<TRunningPoint> list = new List<TRunningPoint>();
            TRunningPoint runningPoint = new TProcessRunningPoint(firstPoint.SetValue, 0, ProcessDirection.UP, 0, false, 5, 1, 2);
            list.Add(runningPoint);
            InnerList.Add(list);
        }

        public void AddManualRunningPoint(TPoint runningPoint)
        {
            // Appends to the first inner list, using that list's current count as the process
            // index so indexes run 0, 1, 2 and so on. At least one inner list must exist, as the
            // quick-test constructor provides; InnerList[0] throws otherwise.
            int last = InnerList[0].Count;
            InnerList[0].Add(new TProcessRunningPoint(runningPoint.SetValue, 0, ProcessDirection.UP, last, false, 5, 1, 2));
        }

        public void RemoveManualRunningPoint()
        {
            // Removes the last point of the first inner list and does nothing when that list is
            // empty.
            int last = InnerList[0].Count;

            if (last > 0)
                InnerList[0].RemoveAt(last - 1);
        }

        /// <summary>
        /// 同一对象或为空 返回 0
        /// R1 <= R2 返回 -1
        /// R1 > R2 返回 1
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns></returns>
        private static Int32 ComparePoint(TRunningPoint point1, TRunningPoint point2)
        {
            if (point1 == null || point2 == null || point1 == point2)
                return 0;
            else if (point1.SetValue <= point2.SetValue)
                return -1;
            else
                return 1;
        }

        /// <summary>
        /// A point is kept only when its set value lies inside lower..upper, with both bounds first
        /// rounded to the set value's decimals; with 2 decimals, an upper bound of 10.004 rounds to
        /// 10.00, so a set value of 10.00 is kept.
        /// </summary>
        private static Boolean IsSkip(TPoint setpoint, Double lower, Double upper)
        {
            if (setpoint.SetValue <= Math.Round(upper, setpoint.SetValue.Decimals) && setpoint.SetValue >= Math.Round(lower, setpoint.SetValue.Decimals))
                return false;
            else
                return true;
        }

        private static Boolean IsSkip(TContactRunningPoint contactPoint, Double lower, Double upper)
        {
            if ((contactPoint.LowLimit >= lower && contactPoint.LowLimit <= upper)
                 && (contactPoint.HighLimit <= upper && contactPoint.HighLimit >= lower)
                 && (contactPoint.SetValue <= upper && contactPoint.SetValue >= lower))
                return false;
            return true;
        }

        #region Properties
        /// <summary>
        /// Backing delegate for OnRunningPointChanged; it is null while nobody subscribes, and
        /// every raise checks for that.
        /// </summary>
        private RunningPointChangedHandler onRunningPointChanged = null;
        /// <summary>
        /// One entry per indication repeat, in repeat order; the 3 is only the initial capacity.
        /// </summary>
        private List<List<TRunningPoint>> _InnerList = new List<List<TRunningPoint>>(3);
        private List<List<TRunningPoint>> InnerList { get { return _InnerList; } }

        /// <summary>
        /// Contact points in run order; in flat positions they follow every indication point. The
        /// getter hands out the live list.
        /// </summary>
        private List<TRunningPoint> _ContactList = new List<TRunningPoint>();
        public List<TRunningPoint> ContactList { get { return _ContactList; } }

        /// <summary>
        /// 压力（校准/稳定/变送器）的重复次数
        /// </summary>
        public Int32 Repeats { get { return _InnerList.Count; } }

        /// <summary>
        /// 压力（校准/稳定/变送器）和触点的总数
        /// </summary>
        public Int32 Count
        {
            // Sums every inner list and the contact list. This is the exclusive upper bound for a
            // legal Position; with 2 repeats of 6 points and 4 contacts it is 16.
            get
            {
                Int32 retVal = 0;

                foreach (List<TRunningPoint> list in InnerList)
                    if (list != null)
                        retVal += list.Count;

                retVal += ContactList.Count;
                return retVal;
            }
        }

        /// <summary>
        /// 获取位置是否合法
        /// </summary>
        private bool IsPositionLegal { get { return !IsPositionIllegal(Position); } }

        /// <summary>
        /// 获取当前探针（设置为非法时 为空）
        /// </summary>
        public TRunningPoint Current
        {
            get
            {
                // Resolves the flat Position through InternalIndexOfOneDimension.
                if (IsPositionLegal)
                    return InternalIndexOfOneDimension(Position);
                else
                    return null;
            }
        }

        /// <summary>
        /// 获取前一个探针（设置为非法时 为空）
        /// </summary>
        public TRunningPoint ThePrevious
        {
            get
            {
                // One flat position back, so from the first contact point this returns the last
                // point of the final inner list.
                Int32 previousPos = Position - 1;
                if (!IsPositionIllegal(previousPos))
                    return InternalIndexOfOneDimension(previousPos);
                else
                    return null;
            }
        }

        /// <summary>
        /// 获取当前探针序号，设置为非法请调用ReSet
        /// </summary>
        private Int32 _position = -1;
        /// <summary>
        /// -1 means before the first point. The setter is private, so only MoveNext, MovePrevious,
        /// Reset and ResetToContactStart change it.
        /// </summary>
        public Int32 Position
        {
            get { return _position; }
            // Current is read before the assignment because it depends on _position. Moving to a
            // higher index reports ToNext and moving to a lower one reports ToPrevious. No event fires
            // when the value is unchanged. Current may be null in the event when the new position
            // is out of range.
            private set
            {
                if (_position != value)
                {
                    TRunningPoint previous = Current;
                    Boolean isForward = value > _position;

                    _position = value;

                    if (onRunningPointChanged != null)
                        onRunningPointChanged(this, Current, previous, (isForward ? RunningPointActionType.ToNext : RunningPointActionType.ToPrevious));
                }
            }
        }

        /// <summary>
        /// 获取指定重复次数的探针序列
        /// </summary>
        /// <param name="repeatIndex">重复探针次数的序号</param>
        /// <returns></returns>
        public List<TRunningPoint> this[Int32 repeatIndex]
        {
            get
            {
                // An illegal repeat index gives a new empty list, not null, so adding to the
                // result leaves the sequence untouched.
                if (IsRepeatIndexLegal(repeatIndex))
                    return InnerList[repeatIndex];
                else
                    return new List<TRunningPoint>();
            }
        }

        /// <summary>
        /// 获得指定序号的探针
        /// </summary>
        /// <param name="repeatIndex">重复探针次数的序号</param>
        /// <param name="index">该重复次数的探针序号</param>
        /// <returns></returns>
        public TRunningPoint this[Int32 repeatIndex, Int32 index]
        {
            get
            {
                // Returns null when either index is out of range.
                List<TRunningPoint> list = this[repeatIndex];
                if (index >= 0 && index < list.Count)
                    return list[index];
                else
                    return null;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// 检查位置是否非法
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        private bool IsPositionIllegal(int pos) { return pos < 0 || pos >= Count; }

        /// <summary>
        /// 检查是否超出范围
        /// </summary>
        /// <param name="repeatIndex"></param>
        /// <returns></returns>
        private bool IsRepeatIndexLegal(Int32 repeatIndex)
        {
            // Contact points have no repeat lists, so this only ranges over InnerList.
            return repeatIndex >= 0 && repeatIndex < InnerList.Count;
        }

        /// <summary>
        /// 获取指定序号的探针
        /// </summary>
        /// <param name="oneDimensionIndex"></param>
        /// <returns></returns>
        private TRunningPoint InternalIndexOfOneDimension(Int32 oneDimensionIndex)
        {
            // Walks the inner lists, keeping a running total of their sizes, then falls through to
            // the contact list. With 2 repeats of 6 points and 3 contacts, index 7 gives item 1 of
            // the second repeat, index 13 gives contact 1, and index 15 or above gives null.
            Int32 total = 0;
            foreach (List<TRunningPoint> list in InnerList)
            {
                if (oneDimensionIndex >= total && oneDimensionIndex < total + list.Count)
                    return list[oneDimensionIndex - total];
                total += list.Count;
            }
            if (oneDimensionIndex >= total && oneDimensionIndex < total + ContactList.Count)
                return ContactList[oneDimensionIndex - total];
            else
                return null;
        }

        /// <summary>
        /// 清除所有的探针
        /// </summary>
        public void Clear()
        {
            // Both lists are emptied, so Repeats and Count drop to 0.
            InnerList.Clear();
            ContactList.Clear();
        }

        /// <summary>
        /// 移动到下一个探针
        /// </summary>
        public Boolean MoveNext()
        {
            // Position still moves when it passes the end, so the event fires with a null Current
            // and the method returns false.
            Position += 1;
            return IsPositionLegal;
        }

        /// <summary>
        /// 移动到上一个探针
        /// </summary>
        public Boolean MovePrevious()
        {
            // Moving below 0 also fires the event with a null Current and returns false.
            Position -= 1;
            return IsPositionLegal;
        }

        /// <summary>
        /// 设定点是否存在自动跳过
        /// </summary>
        public Boolean IsSetPointAutoSkip()
        {
            // True as soon as any indication or contact point is marked auto-skip; false for an
            // empty sequence.
            foreach (List<TRunningPoint> points in InnerList)
                if (points != null)
                    foreach (TRunningPoint point in points)
                        if (point != null && point.IsAutoSkip)
                            return true;

            foreach (TContactRunningPoint point in ContactList)
                if (point != null && point.IsAutoSkip)
                    return true;

            return false;
        }

        /// <summary>
        /// 重置探针序列
        /// </summary>
        public void Reset()
        {
            // The position is reset first, so any ToPrevious event for the old point fires before the
            // points themselves are reset.
            Position = -1;

            // Each point gets both Reset and ResetTapped.
            foreach (List<TRunningPoint> points in InnerList)
                if (points != null)
                    foreach (TRunningPoint point in points)
                        if (point != null)
                        {
                            point.Reset();
                            point.ResetTapped();
                        }

            foreach (TContactRunningPoint point in ContactList)
                if (point != null)
                {
                    point.Reset();
                    point.ResetTapped();
                }
        }

        /// <summary>
        /// Moves to the index just before the first contact point, so the next MoveNext starts the
        /// contacts. With 2 repeats of 6 points this is 11. Indication points keep their state.
        /// Coming from a lower position, this raises ToNext for the last indication point.
        /// </summary>
        public void ResetToContactStart()
        {
            // Sums the inner list sizes; with no indication points this gives 0, so Position
            // becomes -1.
            var contactStartPos = 0;
            foreach (List<TRunningPoint> points in InnerList)
                if (points != null)
                    contactStartPos += points.Count;
            Position = contactStartPos - 1;
            // Only contact points are reset here.
            foreach (TRunningPoint point in ContactList)
                if (point != null)
                {
                    point.Reset();
                    point.ResetTapped();
                }
        }

        /// <summary>
        /// 停止当前探针
        /// </summary>
        public void StopCurrent()
        {
            // Position does not move: Stop is raised with Current as both the new and the previous
            // point, and Current may be null.
            if (onRunningPointChanged != null)
            {
                onRunningPointChanged(this, Current, Current, RunningPointActionType.Stop);
            }
        }

        /// <summary>
        /// 重新开始当前探针
        /// </summary>
        public void RestartCurrent()
        {
            if (onRunningPointChanged != null)
            {
                // Like StopCurrent, but raises Start for the same point.
                onRunningPointChanged(this, Current, Current, RunningPointActionType.Start);
            }
        }

        /// <summary>
        /// 检查前面是否有设定点
        /// 有 返回真
        /// 没有 返回假
        /// </summary>
        public Boolean IsPreviousHadTestPoint()
        {
            // Walks back from Position - 1 to 0 and returns true at the first point that is not
            // auto-skipped; at Position 3 with points 0 to 2 all skipped it returns false.
            Int32 previousPos = Position - 1;
            while (!IsPositionIllegal(previousPos))
            {
                TRunningPoint now = InternalIndexOfOneDimension(previousPos);
                if (!now.IsAutoSkip)
                    return true;
                previousPos--;
            }
            return false;
        }

        /// <summary>
        /// 检查当前点是否为第一个设定点
        /// 是 返回真
        /// 否 返回假
        /// </summary>
        public Boolean IsFirstTestPoint(TRunningPoint thePoint)
        {
            // Auto-skipped or null points are never first.
            if (thePoint == null || thePoint.IsAutoSkip)
                return false;

            // Scans from flat position 0, contacts included, for the first point that is not
            // auto-skipped, then compares it with thePoint by reference.
            Int32 previousPos = 0;
            TRunningPoint first = null;
            while (!IsPositionIllegal(previousPos))
            {
                TRunningPoint now = InternalIndexOfOneDimension(previousPos);
                if (!now.IsAutoSkip)
                {
                    first = now;
                    break;
                }
                previousPos++;
            }
            return thePoint == first;
        }

        /// <summary>
        /// 检查当前点是否为最后一个设定点
        /// 是 返回真
        /// 否 返回假
        /// </summary>
        /// <param name="thePoint"></param>
        /// <returns></returns>
        public Boolean IsLastTestPoint(TRunningPoint thePoint)
        {
            if (thePoint == null || thePoint.IsAutoSkip)
                return false;

            // The reference point is the final element of the last repeat's inner list; points in
            // ContactList are never matched here.
            List<TRunningPoint> list = this[Repeats - 1];
            TRunningPoint lastPoint = list[list.Count - 1];
            return thePoint == lastPoint;
        }

        /// <summary>
        /// 检查当前点是否为本次重复探针的第二个设定点
        /// 是 返回真
        /// 否 返回假
        /// </summary>
        /// <param name="thePoint"></param>
        /// <returns></returns>
        public Boolean IsSecondTestPointInRepeat(TRunningPoint thePoint)
        {
            if (thePoint == null || thePoint.IsAutoSkip)
                return false;

            // Counts the points in thePoint's own repeat that come before it and are not
            // auto-skipped, and stops once that count passes 1. Only a count of exactly 1 gives
            // true: in a list of A (skipped), B, C, the point C sees only B and returns true,
            // while B sees nothing and returns false.
            List<TRunningPoint> list = this[thePoint.RepeatIndex];
            Int32 currNum = 0;
            foreach (TRunningPoint temp in list)
            {
                if (temp.IsAutoSkip)
                    continue;

                if (temp == thePoint)
                    break;

                currNum++;
                if (currNum > 1)
                    break;
            }

            return (currNum == 1) ? true : false;
        }
        #endregion
    }
}

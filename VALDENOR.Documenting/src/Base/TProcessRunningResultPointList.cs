/*
 * Keeps the runtime process result points of a calibration run in three lists, one per repeat
 * pass, chosen by each running point's RepeatIndex. Callers store and fetch results by running
 * point: a lookup walks that pass's list for a matching RunningPoint, and a store either replaces
 * the match or appends a new entry. ConvertToResultPointList then packs the non-empty lists into a
 * TResultProcessPointList, and Clear empties all three lists while keeping the lists themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALDENOR.Documenting.Base
{
    /// <summary>
    /// 过程校验运行点的处理结果点列表管理对象（用于标定过程运行时）。
    /// </summary>
    public class TProcessRunningResultPointList
    {
        /// <summary>
        /// 获取实际的运行时处理结果点的个数。
        /// </summary>
        public int ActualRunningResultPointCount
        {
            get
            {
                // Sums the sizes of all three repeat lists and skips any null entry, so with 4, 0
                // and 2 points the count is 6.
                int count = 0;
                foreach (List<TProcessRunningResultPoint> list in _Lists)
                {
                    if (list != null)
                        count += list.Count;
                }

                return count;
            }
        }

        /// <summary>
        /// 获取指定重复标定次数的校验运行点的运行时处理结果点的列表。
        /// </summary>
        /// <param name="repeatIndex">重复次数索引（0/1/2）。</param>
        /// <returns>返回校验点的运行时处理结果点的列表。</returns>
        public List<TProcessRunningResultPoint> this[int repeatIndex]
        {
            get
            {
                // A repeat index outside 0 to 2 yields null rather than throwing, and the callers
                // below treat null as no such pass.
                if (repeatIndex >= 0 && repeatIndex < _Lists.Length)
                    return _Lists[repeatIndex];
                else
                    return null;
            }
        }

        /// <summary>
        /// 获取或设置指定重复标定次数和索引的运行点的运行时处理结果点。
        /// </summary>
        /// <param name="repeatIndex">重复次数索引（0/1/2）。</param>
        /// <param name="index">校验运行点的序号。</param>
        private TProcessRunningResultPoint this[int repeatIndex, int index]
        {
            get 
            {
                List<TProcessRunningResultPoint> list = this[repeatIndex];
                if (list != null && index >= 0 && index <= list.Count)
                    return list[index];
                else
                    return null;
            }
            set
            {
                List<TProcessRunningResultPoint> list = this[repeatIndex];
                if (list != null && index >= 0 && index <= list.Count)
                    list[index] = value;
            }
        }

        /// <summary>
        /// 获取或设置一个标定过程运行点的运行时处理结果点。
        /// </summary>
        public TProcessRunningResultPoint this[TRunningPoint runningPoint]
        {
            get 
            {
                if(runningPoint!=null)
                {
                    // Find returns -1 when the point is absent, and the two-index getter rejects
                    // negative indexes, so a missing point gives null.
                    int index = this.Find(runningPoint);
                    return this[runningPoint.RepeatIndex, index];
                }
                else
                    return null;
            }
            set
            {
                int index = this.Find(runningPoint);
                // An existing entry for the same running point is replaced in place, so a running
                // point holds at most one result per pass when results are set only through this
                // indexer.
                if (index >= 0)// exist
                {
                    this[runningPoint.RepeatIndex, index] = value;
                }
                else if (index == -1)//not exist
                {
                    // A new running point is appended to the end of its pass's list; an
                    // out-of-range RepeatIndex gives a null list, and the value is dropped without
                    // error.
                    List<TProcessRunningResultPoint> list = this[runningPoint.RepeatIndex];
                    if (list != null)
                        list.Add(value);
                }
            }
        }

        /// <summary>
        /// Three fixed slots for repeat indexes 0, 1 and 2; the lists are created once here and are
        /// only cleared later, never replaced.
        /// </summary>
        private List<TProcessRunningResultPoint>[] _Lists = new List<TProcessRunningResultPoint>[]{
            new List<TProcessRunningResultPoint>(),
            new List<TProcessRunningResultPoint>(),
            new List<TProcessRunningResultPoint>()
        };

        /// <summary>
        /// 初始化一个过程校验运行点的处理结果点列表管理对象的新实例。
        /// </summary>
        public TProcessRunningResultPointList()
        {
        }

        /// <summary>
        /// 清空所有运行时处理结果点列表。
        /// </summary>
        public void Clear()
        {
            foreach (List<TProcessRunningResultPoint> list in _Lists)
            {
                if (list != null)
                    list.Clear();
            }
        }

        /// <summary>
        /// 显示第几次重复标定的列表中查找与指定运行点相同检测值的点的索引。
        /// </summary>
        /// <param name="runningPoint">标定过程运行点。</param>
        /// <returns>成功则返回匹配的索引，否则返回-1。</returns>
        public int Find(TRunningPoint runningPoint)
        {
            // Searches only the list for the point's own repeat pass, so a result stored under a
            // different pass is not seen.
            return Find(this[runningPoint.RepeatIndex], runningPoint);
        }

        /// <summary>
        /// 在指定的列表中查找与指定运行点相同检测值点的索引。
        /// </summary>
        /// <param name="points">校验运行点的运行时处理结果点列表。</param>
        /// <param name="runngingPoint">标定过程运行点。</param>
        /// <returns>成功则返回匹配的索引，否则返回-1。</returns>
        public static int Find(List<TProcessRunningResultPoint> points, TRunningPoint runngingPoint)
        {
            int index = 0;
            if (points != null)
            {
                foreach (TProcessRunningResultPoint point in points)
                {
                    // Matches with TRunningPoint's == operator and returns the first hit; a null
                    // list or no match gives -1.
                    if (point.RunningPoint == runngingPoint)// equal
                        return index;
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// 将运行时完成可查询的校验运行点的处理结果点转换为处理结果点的列表管理对象。
        /// </summary>
        /// <returns>返回处理结果点的列表管理对象。</returns>
        public TResultProcessPointList ConvertToResultPointList()
        {
            // Only non-empty passes are added, so positions in the result are compacted: with pass
            // sizes 2, 0 and 3, the output holds two lists, and the second one holds pass 2's
            // points.
            List<List<TResultProcessPoint>> lists = new List<List<TResultProcessPoint>>(3);
            for (int index = 0; index < 3; index++)
            {
                List<TProcessRunningResultPoint> runningPoints = this[index];
                if (runningPoints != null && runningPoints.Count > 0)
                {
                    List<TResultProcessPoint> points = runningPoints.Select(runningResultPoint => runningResultPoint.ProcessResultPoint).ToList();
                    lists.Add(points);
                }
            }

            return new TResultProcessPointList(lists);
        }
    }
}

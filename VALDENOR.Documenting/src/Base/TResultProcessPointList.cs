/*
 * Groups result process points by repeat. The outer list has one inner list per repeat, in the
 * order the repeats were first added, and each inner list holds that repeat's points of both
 * process directions. The indexers narrow this step by step: first to a repeat's list, then to the
 * points of one direction, then to one point by position. ToDictionary keys a direction's points
 * by their ProcessIndex. DITResultProcessPoint objects are grouped through
 * GetProcessPointsWithAutoCreation, ConvertToDIResultPoints flattens the groups back, and the
 * implicit operators link this class to DITResultProcessPointList in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.Base
{
    /// <summary>
    /// 结果过程点列表。提供结果过程点的查询，过程方向的列表及过程点类型等属性的
    /// </summary>
    public class TResultProcessPointList
    {
        #region ==========静态字段==========
        #endregion
        #region ==========静态属性==========
        #endregion
        #region ==========静态方法==========
        #endregion
        #region ==========字段==========

        /// <summary>
        /// 内部列表
        /// </summary>
        protected List<List<TResultProcessPoint>> _innerList = new List<List<TResultProcessPoint>>(3);
        #endregion
        #region ==========属性==========

        /// <summary>
        /// 结果过程点列表(包含 repeat 下的各过程点列表)
        /// </summary>
        public List<List<TResultProcessPoint>> Lists
        {
            // Returns the live outer list, not a copy, so callers that add or remove through it
            // change this instance.
            get { return _innerList; }
        }

        /// <summary>
        /// 实际重复次数
        /// </summary>
        public int RealRepeats
        {
            // The repeat count equals the number of inner lists, whether or not those lists hold
            // any points.
            get { return this.Count; }
        }

        /// <summary>
        /// 集合元素个数
        /// </summary>
        public int Count
        {
            get { return _innerList.Count; }
        }
        #endregion
        #region ==========索引==========

        /// <summary>
        /// Only the upper bound is checked. An index at or past Count yields null instead of
        /// throwing, and the other indexers and GetProcessPointsWithAutoCreation rely on that null
        /// to detect a missing repeat.
        /// </summary>
        public virtual List<TResultProcessPoint> this[int repeatIndex]
        {
            get
            {
                if (repeatIndex < this.Count)
                    return _innerList[repeatIndex];
                else
                    return null;
            }
        }

        /// <summary>
        /// 获取指定重复下，上行或下行的所有结果过程点。获取的通常为原始结果。
        /// </summary>
        /// <param name="repeatIndex">指定重复索引</param>
        /// <param name="processDir">指定过程方向</param>
        /// <returns>上行或下行的所有结果过程点</returns>
        public List<TResultProcessPoint> this[int repeatIndex, ProcessDirection processDir]
        {
            get
            {
                List<TResultProcessPoint> list = this[repeatIndex];
                
                //如果重复的结果过程点集合不为空,则继续,返回集合
                if (list != null && list.Count > 0)
                {
                    // Builds a new filtered list on each call. A repeat that has points but none
                    // in this direction yields an empty list, while a missing or empty repeat
                    // yields null below.
                    return list.Where(p => p.ProcessDirection == processDir).ToList<TResultProcessPoint>();
                }
                else//否则返回空值
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取指定重复下的指定方向指定索引的过程点。通常为原始结果。一般可获取原始结果集合中的最后一个
        /// </summary>
        /// <param name="repeatIndex">指定重复索引</param>
        /// <param name="processDir">指定过程方向</param>
        /// <param name="processIndex">指定过程点索引</param>
        /// <returns></returns>
        public TResultProcessPoint this[int repeatIndex, ProcessDirection processDir, int processIndex]
        {
            get
            {
                List<TResultProcessPoint> list = this[repeatIndex, processDir];

                //如果重复的结果过程点集合不为空,索引未溢出,则继续,返回指定过程点
                if (list != null && list.Count > processIndex)
                {
                    // processIndex is the position within one direction's filtered list, not the
                    // point's ProcessIndex value. For example, with up points at positions 0, 1
                    // and 2, processIndex 2 returns the third up point and processIndex 3 gives
                    // null.
                    return list[processIndex];
                }
                else//否则返回空值
                {
                    return null;
                }
            }
            private set
            {
                List<TResultProcessPoint> list = this[repeatIndex, processDir];
                if (list != null)
                {
                    list[processIndex] = value;
                }
            }
        }
        #endregion
        #region ==========构造器==========

        /// <summary>
        /// 初始化 TResultProcessPointList 类的新实例
        /// </summary>
        public TResultProcessPointList()
        {
        }

        /// <summary>
        /// 初始化 TResultProcessPointList 类的新实例
        /// </summary>
        public TResultProcessPointList(List<List<TResultProcessPoint>> list)
        {
            // Keeps the caller's list object itself, so later changes made on either side are seen
            // by both.
            _innerList = list;
        }

        #endregion
        #region ==========方法==========

        /// <summary>
        /// 返回指定 repeat 下的结果过程点集合。如果不存在则创建
        /// </summary>
        /// <param name="repeatIndex">重复索引</param>
        /// <returns>指定 repeat 下的结果过程点集合</returns>
        protected List<TResultProcessPoint> GetProcessPointsWithAutoCreation(int repeatIndex)
        {
            List<TResultProcessPoint> list = this[repeatIndex];

            // A missing repeat is appended at position Count, so the new list sits at repeatIndex
            // only when repeats arrive in order. For example, with two lists present, repeatIndex
            // 5 creates and returns the list at index 2.
            if (list == null)
            {
                list = new List<TResultProcessPoint>(5);
                _innerList.Add(list);
            }

            return list;
        }

        /// <summary>
        /// 将指定的结果过程点集合添加到 TResultProcessPointList 的末尾。
        /// </summary>
        /// <param name="processPoints">指定的结果过程点集合</param>
        public void Add(List<TResultProcessPoint> processPoints)
        {
            // A null argument is ignored, so Count grows only by real lists.
            if (processPoints != null)
                _innerList.Add(processPoints);
        }

        /// <summary>
        /// 从 TResultProcessPointList 中移除所有内部结果过程点集合
        /// </summary>
        public void Clear()
        {
            // Drops every repeat, so the next point added creates the list at index 0 again
            // through GetProcessPointsWithAutoCreation.
            _innerList.Clear();
        }

        /// <summary>
        /// 返回指定重复下，指定过程方向的结果过程点集合。通常为原始结果
        /// </summary>
        /// <param name="repeatIndex">指定重复索引</param>
        /// <param name="processDir">过程方向</param>
        /// <returns>指定重复下，指定过程方向的结果过程点集合</returns>
        public Dictionary<int, TResultProcessPoint> ToDictionary(int repeatIndex, ProcessDirection processDir)
        {
            List<TResultProcessPoint> list = this[repeatIndex];

            //如果指定 repeat 下的结果过程点集合不为空
            if (list != null && list.Count > 0)
            {
                Dictionary<int, TResultProcessPoint> dic = new Dictionary<int, TResultProcessPoint>();

                foreach (TResultProcessPoint p in list)
                {
                    //如果方向一致,将 (过程点索引,结果过程点) 添加至字典
                    if (p.ProcessDirection == processDir)
                    {
                        // Assigning by key lets a later point with the same ProcessIndex replace
                        // an earlier one, where Dictionary.Add would throw. A repeat with no point
                        // in this direction returns an empty dictionary.
                        dic[p.ProcessIndex] = p;
                    }
                }

                return dic;
            }
            else//否则返回空值
            {
                return null;
            }
        }
        #endregion
        #region ==========扩展方法==========

        /// <summary>
        /// 将指定的结果过程点添加至 TResultProcessPointList
        /// </summary>
        /// <param name="resultPoint">指定的结果过程点</param>
        /// <returns>添加至 TResultProcessPointList 的结果过程点</returns>
        public TResultProcessPoint Add(DITResultProcessPoint resultPoint)
        {
            // The point's own RepeatIndex picks or creates its group, so points of one repeat stay
            // together in arrival order.
            List<TResultProcessPoint> list = GetProcessPointsWithAutoCreation(resultPoint.RepeatIndex);
            TResultProcessPoint ret = (TResultProcessPoint)resultPoint;
            list.Add(ret);

            // Returns the same converted instance that was stored in the group.
            return ret;
        }

        /// <summary>
        /// 将指定的结果过程点列表转换成 TResultProcessPointList
        /// </summary>
        public TResultProcessPointList(DITResultProcessPointList resultPointList)
        {
            // A null or empty ResultPoints leaves the empty outer list from the field initializer,
            // so Count is 0.
            if (resultPointList.ResultPoints != null && resultPointList.ResultPoints.Count > 0)
            {
                foreach (DITResultProcessPoint resultPoint in resultPointList.ResultPoints)
                {
                    Add(resultPoint);
                }
            }
        }

        public List<DITResultProcessPoint> ConvertToDIResultPoints()
        {
            // With no repeats the result is null rather than an empty list.
            if (this.Count == 0) return null;

            // The total point count over all repeats sizes the result up front; for example,
            // repeats of 3 and 2 points give capacity 5.
            int resultPointCount = _innerList.Sum(l => l.Count);
            List<DITResultProcessPoint> retList = new List<DITResultProcessPoint>(resultPointCount);

            int repeatIndex = 0;
            while (repeatIndex < this.Count)
            {
                // Repeats are flattened in index order, with each point cast back to
                // DITResultProcessPoint, so repeat 0's points come first.
                retList.AddRange(this[repeatIndex].Select(p => (DITResultProcessPoint)p).ToList());
                repeatIndex++;
            }

            return retList;
        }

        public static implicit operator TResultProcessPointList(DITResultProcessPointList resultPointList)
        {
            // Builds a new instance, so the points are grouped afresh from each point's
            // RepeatIndex.
            return new TResultProcessPointList(resultPointList);
        }

        public static implicit operator DITResultProcessPointList(TResultProcessPointList resultPointList)
        {
            // Hands this instance to the DITResultProcessPointList constructor to produce the
            // data-interface form.
            return new DITResultProcessPointList(resultPointList);
        }
        #endregion
    }
}

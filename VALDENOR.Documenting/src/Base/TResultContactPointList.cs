/*
 * Stores switch test results as one dictionary per repeat. Each dictionary is keyed by the integer
 * value of a SwitchStatus and holds at most one contact point per status. Points come in through
 * the two-index indexer, which creates or pads the repeat slots as needed. The statistics methods
 * then walk every repeat slot and skip any slot that lacks the status they need.
 * ConvertToDIResultPoints and the implicit operators move the nested structure into and out of the
 * flat DITResultContactPointList form used for storage.
 */
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Module.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Base
{
    /// <summary>
    /// 结果接点集
    /// </summary>
    public class TResultContactPointList
    {
        /// <summary>
        /// The outer index is the repeat index. The initial capacity of 3 only sizes the list and
        /// does not limit how many repeats it can hold. The list-taking constructor replaces this
        /// list object entirely.
        /// </summary>
        private List<System.Collections.Generic.Dictionary<int, TResultContactPoint>> _List = new List<System.Collections.Generic.Dictionary<int, TResultContactPoint>>(3);

        /// <summary>
        /// 测试结果
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<int, TResultContactPoint>> List
        {
            // Returns the live inner list rather than a copy, so changes made through it alter
            // this object.
            get { return _List; }
        }

        /// <summary>
        /// Counts repeat slots, not contact points, and includes any empty slots added as padding.
        /// </summary>
        public int Count { get { return _List.Count; } }

        public System.Collections.Generic.Dictionary<int, TResultContactPoint> this[int repeatIndex]
        {
            get
            {
                // An index at or past Count returns null instead of throwing. The two-index
                // indexer relies on this to detect a repeat that has no slot yet.
                if (repeatIndex < _List.Count)
                    return _List[repeatIndex];
                return null;
            }
            private set
            {
                if (repeatIndex < _List.Count)
                    _List[repeatIndex] = value;
                else
                {
                    // Setting past the end pads the list with empty dictionaries so that the value
                    // lands exactly at repeatIndex. For example, with Count 1 and repeatIndex 3,
                    // slots 1 and 2 get empty dictionaries and the value goes into slot 3.
                    for (int i = _List.Count; i < repeatIndex; i++)
                        _List.Add(new Dictionary<int, TResultContactPoint>(2));
                    _List.Add(value);
                }
            }
        }
        public TResultContactPoint this[int repeatIndex, SwitchStatus status]
        {
            get
            {
                var dic1 = this[repeatIndex];

                // Looks up the repeat slot first and then the status key. A missing repeat and a
                // missing status both yield null.
                if (dic1 != null && dic1.ContainsKey((int)status))
                    return dic1[(int)status];                
                return null;
            }
            set
            {
                //每个进程每个状态的设定点只能有一个
                var dic1 = this[repeatIndex];

                //如果dic1为空，证明没执行过该进程，直接插入新的
                if (dic1 == null)
                {
                    // A repeat with no slot gets a new dictionary holding just this point. The
                    // private setter then places it, padding any earlier missing repeats.
                    dic1 = new Dictionary<int, TResultContactPoint>(2);
                    dic1[(int)status] = value;
                    this[repeatIndex] = dic1;
                }
                else
                {
                    // Assigning by key replaces any earlier point for the same repeat and status,
                    // which keeps one point per status.
                    dic1[(int)status] = value;
                }
            }
        }

        public TResultContactPointList(List<Dictionary<int, TResultContactPoint>> list)
        {
            // Keeps the caller's list object itself, so later changes made through either
            // reference are seen by both.
            this._List = list;
        }

        /// <summary>
        /// Rebuilds the list from its stored form; each point goes back under its repeat and status.
        /// </summary>
        public TResultContactPointList(VALDENOR.Documenting.DataInterface.Base.DITResultContactPointList resultPointList)
        {
            // Leaves the list empty when ResultPoints is null. Otherwise each point is filed under
            // its own RepeatIndex and SwStatus, so a later point with the same pair overwrites an
            // earlier one.
            if (resultPointList.ResultPoints != null)
            {
                foreach (var diPoint in resultPointList.ResultPoints)
                {
                    TResultContactPoint point = new TResultContactPoint(diPoint);
                    this[point.RepeatIndex, point.SwStatus] = point;
                }
            }
        }


        public void Clear()
        {
            // Drops all repeat slots, leaving Count at zero.
            this._List.Clear();
        }

        /// <summary>
        /// 获取最大动作点与设定点偏差, 
        /// </summary>
        /// <returns>最大误差</returns>
        public TValue GetMaxSetPointDiviation(TValue setPoint, SwitchStatus status)
        {
            // Keeps the deviation with the largest magnitude but returns it with its sign; on a
            // tie, the strict comparison keeps the first one. Example: set point 10 and action
            // values 10.2 and 9.6 give deviations +0.2 and -0.4, so -0.4 is returned. Returns null
            // when no repeat holds the status.
            TValue maxDiviation = null;
            foreach (var dic1 in List)
            {
                //执行过某状态
                if (dic1 != null && dic1.ContainsKey((int)status))
                {
                    TValue diviation = dic1[(int)status].ActionValue - setPoint;
                    if (maxDiviation == null)
                        maxDiviation = diviation;

                    //如果绝对误差大于最大绝对误差
                    if (Math.Abs(maxDiviation) < Math.Abs(diviation))
                        maxDiviation = diviation;
                }
            }
            return maxDiviation;
        }

        /// <summary>
        /// 获取最大回差值，所有连续两次“有触点状态”下的与“无触点状态”下的误差车
        /// </summary>
        /// <returns></returns>
        public TValue GetMaxDifferentialGap()
        {
            TValue maxError = null;
            foreach (var dic1 in List)
            {
                //执行过该状态
                if (dic1 != null && dic1.ContainsKey((int)SwitchStatus.Closed) && dic1.ContainsKey((int)SwitchStatus.Open))
                {
                    // The differential gap of a repeat is its Closed action value minus its Open
                    // action value, and only repeats holding both are counted. For example, Closed
                    // 5.3 and Open 5.0 give 0.3. As in the set-point method, the largest magnitude
                    // wins with its sign kept, and null means no repeat had both statuses.
                    TValue diviation = dic1[(int)SwitchStatus.Closed].ActionValue - dic1[(int)SwitchStatus.Open].ActionValue;
                    if (maxError == null)
                        maxError = diviation;

                    //如果绝对误差大于最大绝对误差
                    if (Math.Abs(maxError) < Math.Abs(diviation))
                        maxError = diviation;
                }
            }
            return maxError;
        }

        /// <summary>
        /// 获取某状态下的误差平均值
        /// </summary>
        /// <param name="status">无触点/有触点/无电位</param>
        /// <param name="maxDiff">最大误差值</param>
        /// <returns></returns>
        public TValue GetSwitchingValueAvg(SwitchStatus status, out double maxDiff)
        {
            // One pass collects the sum, count, minimum and maximum of the action values for the
            // status. The first counted point seeds both the minimum and the maximum.
            double sum1 = 0;
            int n1 = 0;
            int decimals = 0;
            maxDiff = 0;
            double minValue = 0;
            double maxValue = 0;
            foreach (var dic1 in this.List)
            {
                if (dic1 != null && dic1.ContainsKey((int)status))
                {
                    if (n1 == 0)
                        minValue = maxValue = dic1[(int)status].ActionValue;
                    else
                    {
                        if (maxValue < dic1[(int)status].ActionValue)
                            maxValue = dic1[(int)status].ActionValue;
                        if (minValue > dic1[(int)status].ActionValue)
                            minValue = dic1[(int)status].ActionValue;
                    }
                    // The running sum goes through TValue addition and back to double on each
                    // step.
                    sum1 = ((TValue)sum1 + dic1[(int)status].ActionValue);
                    n1++;
                    // The returned average takes its decimal places from the last point counted.
                    decimals = dic1[(int)status].ActionValue.Decimals;
                }
            }

            // Example: action values 1.00, 1.20 and 1.10 give an average of 1.10 and a maxDiff of
            // 0.20. With no matching point, the result is null and maxDiff stays 0.
            if (n1 > 0)
            {
                maxDiff = Math.Abs(maxValue - minValue);
                return new TValue(sum1 / n1, decimals);
            }

            return null;
        }

        /// <summary>
        /// 获取第一组试验点的设定值
        /// </summary>
        /// <returns></returns>
        public TValue GetSetpointValue()
        {
            // Returns the SetValue of the first non-null point found, scanning repeats in order
            // and each slot's values in dictionary order. Returns null when there is none.
            foreach (var dic1 in this.List)                                                        
            {
                foreach (var point in dic1.Values)
                {
                    if (point != null)                
                        return point.SetValue;
                }
            }
            return null;
        }

        public List<VALDENOR.Documenting.DataInterface.Base.DITResultContactPoint> ConvertToDIResultPoints()
        {
            // An empty list yields null rather than an empty collection, so callers must handle
            // null.
            int count = this.Count;
            if (count == 0)
                return null;

            // 所有接点数
            var resultPointlst = new List<VALDENOR.Documenting.DataInterface.Base.DITResultContactPoint>(_List.Sum(l => l.Count));
            // Points are flattened in repeat order, and each one is added as a
            // DITResultContactPoint. The result list is pre-sized to the total number of points
            // across all slots.
            foreach (var dic in _List)
            {
                if (dic != null)
                {
                    foreach (TResultContactPoint point in dic.Values)
                    {
                        resultPointlst.Add(point);
                    }
                }
            }
            return resultPointlst;
        }

        #region 数据接口

        /// <summary>
        /// This pair of conversions lets a stored list and a working list be assigned to each other
        /// directly. Each conversion builds a new object through the matching constructor.
        /// </summary>
        public static implicit operator TResultContactPointList(VALDENOR.Documenting.DataInterface.Base.DITResultContactPointList resultPointList)
        {
            return new TResultContactPointList(resultPointList);
        }

        public static implicit operator VALDENOR.Documenting.DataInterface.Base.DITResultContactPointList(TResultContactPointList resultPointList)
        {
            return new VALDENOR.Documenting.DataInterface.Base.DITResultContactPointList(resultPointList);
        }

        #endregion 数据接口
    }
}

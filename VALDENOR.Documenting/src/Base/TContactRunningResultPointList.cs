/*
 * Stores contact-test results for each repeat run. Each entry in a list sits at its repeat number
 * and holds a dictionary that maps a switch status, cast to int, to the running result point.
 * Reads past the end of the list return null. A write with both indexes creates or pads entries,
 * so it succeeds at any repeat index. The conversion methods keep only each point's
 * ContactResultPoint. The two Max methods scan every repeat and keep the value with the largest
 * absolute size, including its sign.
 */
using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALDENOR.Module.Common;

namespace VALDENOR.Documenting.Base
{
	/// <summary>
	/// 记录开到关和关到开的点的结果的列表
	/// </summary>
	public class TContactRunningResultPointList
	{
		/// <summary>
		/// The outer index is the repeat number and the inner key is (int)SwitchStatus. The
		/// capacity of 3 is only a starting size, and the list grows as the setter pads it.
		/// </summary>
		private List<Dictionary<int, TContactRunningResultPoint>> _List = new List<Dictionary<int, TContactRunningResultPoint>>(3);

		/// <summary>
		/// 获取列表
		/// </summary>
		public List<Dictionary<int, TContactRunningResultPoint>> List
		{
			// Returns the live list, so changes a caller makes to it change this object.
			get { return _List; }
		}

		/// <summary>
		/// 获取实际记录的结果点数
		/// </summary>
		public int ActualRunningResultPointCount
		{
			get
			{
				int result = 0;
				// Adds up the entries of every non-null repeat dictionary and skips null ones. For
				// example, repeats holding {Closed, Open} and {Closed} give 3.
				foreach (Dictionary<int, TContactRunningResultPoint> point in _List)
				{
					if (point != null)
						result += point.Count;
				}
				return result;
			}
		}

		/// <summary>
		/// 获取某一次重复测试的结果
		/// </summary>
		/// <param name="repeatIndex">重复测试的序号</param>
		public Dictionary<int, TContactRunningResultPoint> this[int repeatIndex]
		{
			get
			{
				// An index equal to or past Count returns null instead of throwing.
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
					// Pads skipped repeats with empty dictionaries so that value lands exactly at
					// repeatIndex. For example, with Count 1 and repeatIndex 3, empty dictionaries
					// go in at 1 and 2, then value at 3.
					for (int i = _List.Count; i < repeatIndex; i++)
						_List.Add(new Dictionary<int, TContactRunningResultPoint>(2));
					_List.Add(value);
				}
			}
		}

		/// <summary>
		/// 获取某一次重复测试中的某一个方式的结果
		/// </summary>
		/// <param name="repeatIndex">重复测试的序号</param>
		/// <param name="status">点的状态</param>
		public TContactRunningResultPoint this[int repeatIndex, SwitchStatus status]
		{
			get
			{
				Dictionary<int, TContactRunningResultPoint> tmp = this[repeatIndex];
				if (tmp != null && tmp.ContainsKey((int)status))
					return tmp[(int)status];
				return null;
			}
			set
			{
				Dictionary<int, TContactRunningResultPoint> tmp = this[repeatIndex];
				// If the repeat has no dictionary yet, a new one holding just this status is
				// stored through the private setter, which pads any earlier slots.
				if (tmp == null)
				{
					tmp = new Dictionary<int, TContactRunningResultPoint>(2);
					tmp[(int)status] = value;
					this[repeatIndex] = tmp;
				}
				else
				{
					tmp[(int)status] = value;
				}
			}
		}

		/// <summary>
		/// 清除列表
		/// </summary>
		public void Clear()
		{
			_List.Clear();
		}

		/// <summary>
		/// 将列表转换为TResultContactPoint类型
		/// </summary>
        public List<Dictionary<int, TResultContactPoint>> ConvertToList()
		{
			// Null repeat entries are dropped and padded empty ones are kept, so positions in the
			// result can differ from repeat indexes.
			List<Dictionary<int, TResultContactPoint>> listResult = new List<Dictionary<int, TResultContactPoint>>(3);
			foreach (Dictionary<int, TContactRunningResultPoint> dictionary in _List)
			{
				if (dictionary != null)
				{
					Dictionary<int, TResultContactPoint> dictionaryResult = new Dictionary<int, TResultContactPoint>(dictionary.Count);
					foreach (KeyValuePair<int, TContactRunningResultPoint> point in dictionary)
					{
						dictionaryResult[point.Key] = point.Value.ContactResultPoint;
					}
					listResult.Add(dictionaryResult);
				}
			}
			return listResult;
		}

		/// <summary>
		/// 将列表转换为接点测试的结果列表
		/// </summary>
		public TResultContactPointList ConvertToContactResultPointList()
		{
			List<Dictionary<int, TResultContactPoint>> tmp = this.ConvertToList();
			// Returns null rather than an empty list when nothing was converted.
			if (tmp.Count > 0)
				return new TResultContactPointList(tmp);
			return null;
		}

		/// <summary>
		/// 获取某一方式下的测试值减去设定值的最大的值
		/// </summary>
		/// <param name="setPoint">设定值</param>
		/// <param name="status">点的状态</param>
		public TValue GetMaxSetPointDiviation(TValue setPoint, SwitchStatus status)
		{
			// For each repeat that has this status, subtracts the set point from the action value
			// and keeps the deviation with the larger absolute value. For example, +0.2 and -0.5
			// give -0.5. On a tie the first is kept, and the result is null if no repeat has the
			// status.
			TValue result = null;
			foreach (Dictionary<int, TContactRunningResultPoint> pointDictionary in this.List)
			{
				if (pointDictionary != null && pointDictionary.ContainsKey((int)status))
				{
					TValue tmp = pointDictionary[(int)status].ContactResultPoint.ActionValue - setPoint;
					if (result == null)
						result = tmp;
					if (Math.Abs((float)result) < Math.Abs((float)tmp))
						result = tmp;
				}
			}
			return result;
		}

		/// <summary>
		/// 获取最大差距
		/// </summary>
		public TValue GetMaxDifferentialGap()
		{
			// Same magnitude scan over Closed minus Open action values, limited to repeats that
			// recorded both. For example, gaps of 1.0 and -1.5 give -1.5.
			TValue result = null;
			foreach (Dictionary<int, TContactRunningResultPoint> pointDictionary in this.List)
			{
				if (pointDictionary != null && pointDictionary.ContainsKey((int)SwitchStatus.Closed) && pointDictionary.ContainsKey((int)SwitchStatus.Open))
				{
					TValue tmp = pointDictionary[(int)SwitchStatus.Closed].ContactResultPoint.ActionValue - pointDictionary[(int)SwitchStatus.Open].ContactResultPoint.ActionValue;
					if (result == null)
						result = tmp;
					if (Math.Abs((float)result) < Math.Abs((float)tmp))
						result = tmp;
				}
			}
			return result;
		}
	}
}

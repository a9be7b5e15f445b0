/*
 * Error rule made of value segments, each with its own tolerance, plus a divide type and the
 * reference the error is measured against. GetSegmentError finds the segment for an input value
 * and clamps values outside the covered span to the first or last segment. The other methods scan
 * all segments for the largest tolerance decimals or tolerance, or read the unit from the first
 * segment.
 */
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Error;
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.Error
{
	/// <summary>
	/// 误差计算方式的根类
	/// </summary>
	public class TError
	{
		#region Modifiable fields
		/// <summary>
		/// 误差可接受的区域范围分段的类型
		/// </summary>
		private ErrorDivideType _divideType = ErrorDivideType.Value;
		/// <summary>
		/// 误差可接受的参考类型，理论值还是输入/输出标准值
		/// </summary>
		private ErrorCalType _calType = ErrorCalType.Output;
		/// <summary>
		/// 误差可接受的区域范围
		/// </summary>
		private List<SegmentError> _errors = new List<SegmentError>();
		#endregion

		#region Constructor
		public TError() {}
		/// <summary>
		/// Clears the existing list and copies the entries in, so later adding or removing on the
		/// caller's list does not affect this one. errors must not be null, because AddRange throws
		/// on null.
		/// </summary>
		public TError(ErrorDivideType divideType, ErrorCalType calType, List<SegmentError> errors)
		{
			this.DivideType = divideType;
			this.CalType = calType;
			this.Errors.Clear();
			this.Errors.AddRange(errors);
		}
		#endregion

		#region Properties
		/// <summary>
		/// 误差可接受的区域范围分段的类型
		/// </summary>
		public ErrorDivideType DivideType
		{
			get { return _divideType; }
			set { _divideType = value; }
		}

		/// <summary>
		/// 误差可接受的参考类型，理论值还是输入/输出标准值
		/// </summary>
		public ErrorCalType CalType
		{
			get { return _calType; }
			set { _calType = value; }
		}

		/// <summary>
		/// 误差可接受的区域范围
		/// </summary>
		public List<SegmentError> Errors
		{
			get { return _errors; }
			set { _errors = value; }
		}
		#endregion

		/// <summary>
		/// 获取设定值对应的误差范围
		/// </summary>
		/// <param name="inputValue">设定值</param>
		public SegmentError GetSegmentError(double inputValue)
		{
			// A null or empty Errors list returns null.
			if (Errors != null && Errors.Count > 0)
			{
				int targetSegmentIndex = 0;
				// Takes the first segment where Lower <= value < Upper. The clamps below treat
				// Errors[0] as the lowest segment and the last one as the highest, so segments are
				// expected in ascending order.
				for (int i = 0; i < Errors.Count; i++)
				{
					if (inputValue >= Errors[i].SegmentInfo.Lower && inputValue < Errors[i].SegmentInfo.Upper)
					{
						targetSegmentIndex = i;
						break;
					}
				}

				// Values below the first lower bound, or at or above the last upper bound, are
				// clamped. For example, with [0,10) and [10,20): 15 gives index 1, -3 gives 0 and
				// 20 gives 1. A value in a gap between segments stays at index 0.
				if (inputValue < Errors[0].SegmentInfo.Lower)
					targetSegmentIndex = 0;
				if (inputValue >= Errors[Errors.Count - 1].SegmentInfo.Upper)
					targetSegmentIndex = Errors.Count - 1;

				return Errors[targetSegmentIndex];
			}
			return null;
		}

		/// <summary>
		/// 取出和确认一种误差方式中的容差小数位数最长的一段
		/// </summary>
		/// <returns>取得的容差小数位数</returns>
		public int GetErrorMaxDecimals()
		{
			// Starts at 1, so the result is never below 1 even if every tolerance reports 0
			// decimals.
			int result = 1;
			foreach (SegmentError segError in Errors)
			{
				int tmp = segError.Tolerace.GetToleranceDecimals();
				if (result < tmp)
					result = tmp;
			}
			return result;
		}
		
		public TValue GetMaxSpanErrorTolerance()
		{
			// Starts at zero with 3 decimals, so an empty list returns 0. Values are compared
			// after casting to float.
			TValue resultTolerance = new TValue(0, 3);
			foreach (SegmentError segError in Errors)
			{
				TValue tmp = segError.Tolerace.GetTolerange();
				if ((float)resultTolerance < (float)tmp)
					resultTolerance = tmp;
			}
			return resultTolerance;
		}
		
		/// <summary>
		/// 获取误差的单位
		/// </summary>
		public string GetTErrorUnitName()
		{
			// Reads only the first segment, so Errors must hold at least one.
			return Errors[0].Tolerace.ToleranceUnit.Name;
		}

		#region DI
		public TError(DITError diInfo)
		{
			this.DivideType = diInfo.DivideType;
			this.CalType = diInfo.CalType;
			this.Errors.Clear();
			// Copies the serialized array into the list element by element, in order.
			for (int i = 0; i < diInfo.Errors.Length; i++)
				this.Errors.Add(diInfo.Errors[i]);
		}
		#endregion
	}
}

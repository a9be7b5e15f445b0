/*
 * Holds one set value as a TValue with its decimal count. It can be built from a number and its
 * decimals, from another point, or from the serialized DITPoint form, and ToString formats the
 * value to its own number of decimals.
 */
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.Base
{
	/// <summary>
	/// 设定点的记录类
	/// </summary>
	public class TPoint
	{
		private TValue _setValue;

		/// <summary>
		/// 获取或设置设定值
		/// </summary>
		public TValue SetValue
		{
			get { return _setValue; }
			set { _setValue = value; }
		}

		public TPoint(double value, int decimals)
			: this(new TValue(value, decimals))
		{
		}

		public TPoint(TPoint point)
			: this(point.SetValue)
		{
		}

		public TPoint(TValue setvalue)
		{
			this.SetValue = setvalue;
		}

		#region Overrides
		public override string ToString()
		{
			return TextConverter.Format(this.SetValue.Value, this.SetValue.Decimals, false);
		}
		#endregion

		#region DI
		/// <summary>
		/// Rebuilds the TValue from the stored double and its decimal count.
		/// </summary>
		public TPoint(DITPoint diPoint) : this(diPoint.SetValue, diPoint.SetValueDecimals)
		{
		}
		#endregion
	}
}

using SelreFen.Application.Core;
using VALDENOR.Documenting.DataInterface.Error;

namespace VALDENOR.Documenting.Error
{
	/// <summary>
	/// 误差的容差方式的基类
	/// </summary>
	public abstract class Tolerance
	{
		private Unit _toleranceUnit;

		/// <summary>
		/// 获取容差的单位
		/// </summary>
		public Unit ToleranceUnit
		{
			get { return _toleranceUnit; }
			set { _toleranceUnit = value; }
		}

		/// <summary>
		/// 获取容差的小数位数
		/// </summary>
		public abstract int GetToleranceDecimals();
		/// <summary>
		/// 获取容差的字符串表达
		/// </summary>
		public abstract string GetToleranceStr();

		/// <summary>
		/// 获取该容差方式的有效值
		/// </summary>
		public abstract TValue GetTolerange();

		/// <summary>
		/// 获取该容差方式在有效值为指定的跨度下，相对于理论值的显示绝对值
		/// </summary>
		/// <param name="span"></param>
		public abstract void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper);

		public Tolerance() { }
		public Tolerance(Unit unit) 
		{
			this.ToleranceUnit = unit;
		}

		#region DI
		/// <summary>
		/// Passes a DIUnit to a Unit, so it relies on an implicit conversion between the two types.
		/// </summary>
		public Tolerance(DITolerance diInfo)
		{
			this.ToleranceUnit = diInfo.ToleranceUnit;
		}
		
		/// <summary>
		/// 获取当前对象的DITolerance对象表达
		/// </summary>
		public abstract DITolerance ConvertToDITolerance();
		#endregion
	}
}

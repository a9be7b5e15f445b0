/*
 * Abstract serializable base for tolerance kinds. ProtoInclude tags 10 to 40 record which of the
 * four DI tolerance subclasses was written. The implicit operators delegate to each side's
 * abstract conversion method, so the concrete kind survives, and null maps to null.
 */
using ProtoBuf;
using VALDENOR.Documenting.Error;

namespace VALDENOR.Documenting.DataInterface.Error
{
	[ProtoContract]
	[ProtoInclude(10, typeof(DISpanErrorTolerance))]
	[ProtoInclude(20, typeof(DIReadingErrorTolerance))]
	[ProtoInclude(30, typeof(DIAbsoluteErrorTolerance))]
	[ProtoInclude(40, typeof(DIFixReadingErrorTolerance))]
	public abstract class DITolerance
	{
		private DIUnit _toleranceUnit;

		[ProtoMember(1)]
		public DIUnit ToleranceUnit
		{
			get { return _toleranceUnit; }
			set { _toleranceUnit = value; }
		}

		public DITolerance()
		{
		}

		public DITolerance(DIUnit unit)
		{
			this.ToleranceUnit = unit;
		}

		#region DI
		/// <summary>
		/// Assigns the tolerance's Unit where a DIUnit is expected.
		/// </summary>
		public DITolerance(Tolerance info)
		{
			this.ToleranceUnit = info.ToleranceUnit;
		}

		public abstract Tolerance ConvertToTolerance();
		#endregion

		public static implicit operator Tolerance(DITolerance diInfo)
		{
			return diInfo != null ? diInfo.ConvertToTolerance() : null;
		}

		public static implicit operator DITolerance(Tolerance info)
		{
			return info != null ? info.ConvertToDITolerance() : null;
		}
	}
}

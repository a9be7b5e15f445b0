/*
 * Serializable form of SegmentInfo, which is one range of an error rule. Each bound is stored as a
 * double plus its decimal count, alongside a DIUnit. The implicit operators convert in both
 * directions, returning null for null and otherwise building a new object. The SegmentInfo
 * constructor reads the bound values and decimals from its Lower and Upper TValues.
 */
using SelreFen.Application.Core;
using ProtoBuf;
using SelreFen.Conversion;
using VALDENOR.Documenting.Error;

namespace VALDENOR.Documenting.DataInterface.Error
{
	[ProtoContract]
	public class DISegmentInfo
	{
		private double _lower;
		private int _lowerDecimals;
		private double _upper;
		private int _upperDecimals;
		private DIUnit _unit;

		[ProtoMember(1)]
		public double Lower
		{
			get { return _lower; }
			set { _lower = value; }
		}

		[ProtoMember(2)]
		public int LowerDecimals
		{
			get { return _lowerDecimals; }
			set { _lowerDecimals = value; }
		}

		[ProtoMember(3)]
		public double Upper
		{
			get { return _upper; }
			set { _upper = value; }
		}

		[ProtoMember(4)]
		public int UpperDecimals
		{
			get { return _upperDecimals; }
			set { _upperDecimals = value; }
		}

		[ProtoMember(5)]
		public DIUnit Unit
		{
			get { return _unit; }
			set { _unit = value; }
		}

		public DISegmentInfo()
		{
		}

		public DISegmentInfo(double lower, int lowerDecimals, double upper, int upperDecimals, DIUnit unit)
		{
			this.Lower = lower;
			this.LowerDecimals = lowerDecimals;
			this.Upper = upper;
			this.UpperDecimals = upperDecimals;
			this.Unit = unit;
		}

		/// <summary>
		/// SegmentUnit is passed where the constructor expects a DIUnit.
		/// </summary>
		public DISegmentInfo(SegmentInfo info)
			: this(info.Lower.Value, info.Lower.Decimals, info.Upper.Value, info.Upper.Decimals, info.SegmentUnit)
		{
		}

		/// <summary>
		/// Returns null for null input. Otherwise it builds a SegmentInfo from this object through
		/// SegmentInfo's DI constructor.
		/// </summary>
		public static implicit operator SegmentInfo(DISegmentInfo diInfo)
		{
			return diInfo == null ? null : new SegmentInfo(diInfo);
		}

		public static implicit operator DISegmentInfo(SegmentInfo info)
		{
			return info == null ? null : new DISegmentInfo(info);
		}
	}
}

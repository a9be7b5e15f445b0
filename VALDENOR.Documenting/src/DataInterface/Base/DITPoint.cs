/*
 * Protobuf-serializable form of TPoint that stores the set value as a double and its decimal
 * count. The implicit operators convert in both directions and map null to null. ProtoInclude tag
 * 500 lets DITResultPoint and its subclasses serialize through this base.
 */
using ProtoBuf;
using VALDENOR.Documenting.Base;

namespace VALDENOR.Documenting.DataInterface.Base
{
	[ProtoContract]
	[ProtoInclude(500, typeof(DITResultPoint))]
	public class DITPoint
	{
		private double _setValue;
		private int _setValueDecimals;
		
		/// <summary>
		/// IsRequired makes protobuf-net write this field even when it holds the default value 0.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public double SetValue
		{
			get { return _setValue; }
			set { _setValue = value; }
		}

		[ProtoMember(2, IsRequired = true)]
		public int SetValueDecimals
		{
			get { return _setValueDecimals; }
			set { _setValueDecimals = value; }
		}

		public DITPoint()
		{
		}

		public DITPoint(double value, int decimals)
		{
			this.SetValue = value;
			this.SetValueDecimals = decimals;
		}

		/// <summary>
		/// Splits the point's TValue into its raw value and its decimal count.
		/// </summary>
		public DITPoint(TPoint point)
			: this(point.SetValue.Value, point.SetValue.Decimals)
		{
		}

		public static implicit operator DITPoint(TPoint point)
		{
			return point == null ? null : new DITPoint(point);
		}

		public static implicit operator TPoint(DITPoint diPoint)
		{
			return diPoint == null ? null : new TPoint(diPoint);
		}
	}
}

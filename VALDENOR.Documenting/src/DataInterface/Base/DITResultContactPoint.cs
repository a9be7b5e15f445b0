/*
 * Serializable contact result that adds a switch status and an action value to the fields of
 * DITResultPoint. The action value is stored as a double plus its decimal count. Conversion to
 * TResultContactPoint goes through ConvertToTResultPoint or the implicit operators, and each
 * builds a new object.
 */
using ProtoBuf;
using SelreFen.Application.Core;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.DataInterface.Base
{
	[ProtoContract]
	public class DITResultContactPoint : DITResultPoint
	{
		private DISwitchStatus _swStatus;
		private double _actionValue;
		private int _actionValueDecimal;

		/// <summary>
		/// Member numbers 1 to 3 do not clash with the base class's 1 to 3, because protobuf-net
		/// writes each ProtoInclude level as its own nested message.
		/// </summary>
		[ProtoMember(1)]
        public DISwitchStatus SwStatus
		{
			get { return _swStatus; }
			set { _swStatus = value; }
		}
		[ProtoMember(2)]
		public double ActionValue
		{
			get { return _actionValue; }
			set { _actionValue = value; }
		}
		[ProtoMember(3)]
		public int ActionValueDecimal
		{
			get { return _actionValueDecimal; }
			set { _actionValueDecimal = value; }
		}
		
		public DITResultContactPoint()
		{
		}

        public DITResultContactPoint(TResultContactPoint point)
			: base(point)
		{
			// The switch status is converted by an enum cast, so both enums must use the same
			// numeric values.
			this.SwStatus = (DISwitchStatus)point.SwStatus;
			this.ActionValue = point.ActionValue.Value;
			this.ActionValueDecimal = point.ActionValue.Decimals;
		}

		/// <summary>
		/// This override is what lets the base class's implicit operator turn a contact point back
		/// into its concrete T type.
		/// </summary>
		public override TResultPoint ConvertToTResultPoint()
		{
			return new TResultContactPoint(this);
		}

		public static implicit operator TResultContactPoint(DITResultContactPoint diContactResultPoint)
		{
			return new TResultContactPoint(diContactResultPoint);
		}

		public static implicit operator DITResultContactPoint(TResultContactPoint resultPoint)
		{
			return new DITResultContactPoint(resultPoint);
		}
	}
}

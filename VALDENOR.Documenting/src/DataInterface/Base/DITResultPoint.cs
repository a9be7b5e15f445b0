/*
 * Abstract serializable base for result points that adds a repeat number, a process direction and
 * a process index to DITPoint. ProtoInclude tags 601 and 602 record whether a process or a contact
 * subclass was written. The implicit operators dispatch to each side's virtual conversion method,
 * so the concrete subtype survives, and null maps to null.
 */
using ProtoBuf;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.DataInterface.Base
{
	[ProtoContract]
	[ProtoInclude(601, typeof(DITResultProcessPoint))]
	[ProtoInclude(602, typeof(DITResultContactPoint))]
	public abstract class DITResultPoint : DITPoint
	{
		private int _repeatIndex;
		private ProcessDirection _processDirection;
		private int _processIndex;

		[ProtoMember(1)]
		public int RepeatIndex
		{
			get { return _repeatIndex; }
			set { _repeatIndex = value; }
		}

		[ProtoMember(2)]
		public ProcessDirection ProcessDirection
		{
			get { return _processDirection; }
			set { _processDirection = value; }
		}

		[ProtoMember(3)]
		public int ProcessIndex
		{
			get { return _processIndex; }
			set { _processIndex = value; }
		}

		public DITResultPoint()
		{
		}

		/// <summary>
		/// Copies the set value as a raw double and its decimal count, along with the three result
		/// fields.
		/// </summary>
		public DITResultPoint(TResultPoint point) 
            : base(point.SetValue.Value, point.SetValue.Decimals)
		{
			this.RepeatIndex = point.RepeatIndex;
			this.ProcessDirection = point.ProcessDirection;
			this.ProcessIndex = point.ProcessIndex;
		}

		/// <summary>
		/// 转换为TResultPoint类型
		/// </summary>
		public abstract TResultPoint ConvertToTResultPoint();

		/// <summary>
		/// Converts through the point's own ConverToDITResultPoint, so a contact result becomes a
		/// DITResultContactPoint and not just a base instance.
		/// </summary>
		public static implicit operator DITResultPoint(TResultPoint point)
		{
			return point != null ? point.ConverToDITResultPoint() : null;
		}
		public static implicit operator TResultPoint(DITResultPoint diPoint)
		{
			return diPoint != null ? diPoint.ConvertToTResultPoint() : null;
		}
	}
}

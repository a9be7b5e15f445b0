/*
 * Abstract base for a result recorded at a set point. It adds a repeat number, a process direction
 * and a process index to the set value from TPoint. Subclasses supply the conversion to the
 * serializable DITResultPoint and decide emptiness by overriding IsEmpty. The constructors take a
 * running point, explicit values, or a DITResultPoint, and all three set the same three fields.
 */
using SelreFen.Application.Core;
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.Base
{
	/// <summary>
	/// 设定点上的结果点的抽象基类
	/// </summary>
    public abstract class TResultPoint : TPoint
	{
		private int _repeatIndex;
		private VALDENOR.Documenting.Common.ProcessDirection _processDirection;
		private int _processIndex;

		/// <summary>
		/// 转换为DITResultPoint类型
		/// </summary>
		public abstract DITResultPoint ConverToDITResultPoint();

		/// <summary>
		/// 获取或设置重复测试的次序
		/// </summary>
		public int RepeatIndex
		{
			get { return _repeatIndex; }
			set { _repeatIndex = value; }
		}

		/// <summary>
		/// 获取或设置系统/设定值/单位 的方向
		/// </summary>
		public VALDENOR.Documenting.Common.ProcessDirection ProcessDirection
		{
			get { return _processDirection; }
			set { _processDirection = value; }
		}

		/// <summary>
		/// 获取或设置系统/设定值/单位/SP2 的次序
		/// </summary>
		public int ProcessIndex
		{
			get { return _processIndex; }
			set { _processIndex = value; }
		}

		/// <summary>
		/// 表示是否为空的结果点
		/// </summary>
        protected virtual bool IsEmpty
		{
			// At this level every point reports itself as empty. A subclass that holds real data
			// must override this, or IsNullOrEmpty will return true for it.
			get { return true; }
		}

        public TResultPoint(TRunningPoint runningPoint)
            : this(runningPoint.SetValue, runningPoint.RepeatIndex, runningPoint.ProcessDirection, runningPoint.ProcessIndex)
        {
        }

        public TResultPoint(TValue setValue, int repeatIndex, VALDENOR.Documenting.Common.ProcessDirection processDirection, int processIndex) : base(setValue)
        {
            this.RepeatIndex = repeatIndex;
            this.ProcessDirection = processDirection;
            this.ProcessIndex = processIndex;
		}

		/// <summary>
		/// 判断结果点是否为空
		/// </summary>
		public static bool IsNullOrEmpty(TResultPoint resultPoint)
		{
			// A null point counts as empty, so callers need only this one check.
			return resultPoint != null ? resultPoint.IsEmpty : true;
		}

		#region DI
		/// <summary>
		/// Rebuilds the set value from the serialized double and its decimal count.
		/// </summary>
		public TResultPoint(DITResultPoint diPoint) : base(new TValue(diPoint.SetValue, diPoint.SetValueDecimals))
		{
			this.RepeatIndex = diPoint.RepeatIndex;
			this.ProcessDirection = diPoint.ProcessDirection;
			this.ProcessIndex = diPoint.ProcessIndex;
		}
		#endregion
	}
}

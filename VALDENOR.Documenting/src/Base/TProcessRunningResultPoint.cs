/*
 * Pairs a process running point with its measured result. The constructor gives the running point
 * to the base class and builds a TResultProcessPoint from that point, one input value and any
 * number of outputs. ResultPoint exposes that same object through the base-typed property.
 */
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.DataInterface.Base;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Base
{
    public class TProcessRunningResultPoint : TRunningResultPoint
    {
        #region 构造方法
        /// <summary>
        /// outputs is a params array, so zero, one or several values may follow input; for example
        /// (point, input, a, b) gives a two-element array.
        /// </summary>
        public TProcessRunningResultPoint(TProcessRunningPoint runningPoint, TValue input, params TValue[] outputs)
            : base(runningPoint)
        {
            ProcessResultPoint = new TResultProcessPoint(runningPoint, input, outputs);
        }
        #endregion

        #region 字段
        private TResultProcessPoint _processResultPoint;
        #endregion

        #region 属性

        public TResultProcessPoint ProcessResultPoint
        {
            get { return _processResultPoint; }
            set { _processResultPoint = value; }
        }

        #endregion

        /// <summary>
        /// Returns ProcessResultPoint, so assigning a new one through its setter also changes what
        /// ResultPoint returns.
        /// </summary>
        public override TResultPoint ResultPoint
        {
            get { return ProcessResultPoint; }
        }
    }
}

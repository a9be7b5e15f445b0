/*
 * A mutable value type pairing a TValue reading with its Unit. Because it is a struct, assigning
 * it copies both fields, so setting Value or Unit on a copy leaves the original unchanged.
 */
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Module.Common
{
    public struct TUnitValue
    {
        private TValue _Value;
        private Unit _Unit;
        #region 属性

        /// <summary>
        /// 读数实值
        /// </summary>
        public TValue Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        /// <summary>
        /// 测量单位名称
        /// </summary>
        public Unit Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        #endregion

        #region 构造函数

        public TUnitValue(TValue val, Unit unit)
        {
            _Value = val;
            _Unit = unit;
        }

        #endregion
    }
}

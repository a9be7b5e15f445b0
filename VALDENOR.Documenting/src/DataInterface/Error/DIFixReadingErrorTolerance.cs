/*
 * Data-interface form of a fixed-plus-reading-error tolerance. It holds a fixed value and a
 * factor, each paired with its number of decimal places, and the unit lives in the DITolerance
 * base. It converts from a FixReadingErrorTolerance and back to one through ConvertToTolerance.
 */
using ProtoBuf;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.DataInterface.Error
{
    /// <summary>
    /// protobuf-net uses the ProtoMember numbers 1 to 4 to serialize the properties. Changing a
    /// number breaks reading of data written with the old one.
    /// </summary>
    [ProtoContract]
    public class DIFixReadingErrorTolerance : DITolerance
    {
        #region Data

        /// <summary>
        /// Each double is stored with its own decimal count, so the precision the value was entered
        /// with is kept beside the value.
        /// </summary>
        double _fixedValue;
        int _fixedValueDecimal;
        double _paramValue;
        int _paramValueDecimal;

        #endregion

        #region Properties

        /// <summary>
        /// 固定值
        /// </summary>
        [ProtoMember(1)]
        public double FixedValue
        {
            get { return _fixedValue; }
            set { _fixedValue = value; }
        }

        /// <summary>
        /// 固定值的小数点位数
        /// </summary>
        [ProtoMember(2)]
        public int FixedValueDecimal
        {
            get { return _fixedValueDecimal; }
            set { _fixedValueDecimal = value; }
        }

        /// <summary>
        /// 代表因子
        /// </summary>
        [ProtoMember(3)]
        public double ParamValue
        {
            get { return _paramValue; }
            set { _paramValue = value; }
        }

        /// <summary>
        /// 代表因子的小数点位数
        /// </summary>
        [ProtoMember(4)]
        public int ParamValueDecimal
        {
            get { return _paramValueDecimal; }
            set { _paramValueDecimal = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Lets protobuf-net create an instance before it fills the properties from a stream.
        /// </summary>
        public DIFixReadingErrorTolerance() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fix">固定值</param>
        /// <param name="fixDecimal">固定值的小数点位数</param>
        /// <param name="param">代表因子</param>
        /// <param name="paramDecimal">代表因子的小数点位数</param>
        /// <param name="unit">单位</param>
        public DIFixReadingErrorTolerance(double fix, int fixDecimal, double param, int paramDecimal, DIUnit unit)
            : base(unit)
        {
            // The base constructor receives the unit before these four values are assigned through
            // the properties.
            this.FixedValue = fix;
            this.FixedValueDecimal = fixDecimal;
            this.ParamValue = param;
            this.ParamValueDecimal = paramDecimal;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="info"></param>
        public DIFixReadingErrorTolerance(FixReadingErrorTolerance info)
            : this(info.FixedValue.Value, info.FixedValue.Decimals, info.ParamValue.Value, info.ParamValue.Decimals, (DIUnit)info.ToleranceUnit)
        {

        }

        #endregion

        #region Method

        /// <summary>
        /// 转换为Tolerance对象
        /// </summary>
        /// <returns></returns>
        public override Tolerance ConvertToTolerance()
        {
            // Hands this object to the FixReadingErrorTolerance constructor, which rebuilds the
            // domain tolerance from it.
            return new FixReadingErrorTolerance(this);
        }

        #endregion
    }
}

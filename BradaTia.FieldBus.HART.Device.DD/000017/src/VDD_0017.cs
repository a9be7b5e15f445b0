/*
 * Adds device-specific calibration commands to a pressure transmitter device. Setting LowTrimPoint
 * sends command 131, setting HighTrimPoint sends command 130, and setting TrimRestore sends the
 * reset-trim command, each with no data bytes, so the value assigned is not sent. Reading a trim
 * point returns the range value LRV or URV. A failed command is raised as a HartException.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// QT25机电一体化变送器专用扩展设备
    /// </summary>
    public class VDD_0017 : HartPresureTransmitterDevice
    {
        #region 构造函数

        public VDD_0017(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Puts the reset-trim reply handler into the base class's sensor-trim parser table,
            // which is keyed by command number.
            SensorTrimCommandParsers[(byte)CommandIndex.ResetTrimCmd] = Command133_Parser;
        }

        #endregion


        #region 解析列表

        /// <summary>
        /// Ignores the reply's data and always reports NoError, so any reply to reset trim counts
        /// as success.
        /// </summary>
        public HartError Command133_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion

        #region 标定公开属性实现

        /// <summary>
        ///     下标定点数值
        /// </summary>
        public override float LowTrimPoint
        {
            set
            {
                HartError err = SendCommand(131, null);
                // Both a null result and NoError count as success; any other error is thrown.
                if (!VALDENOR.FieldBus.HART.HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }

            get
            {
                // The getter gives the lower range value, not a stored trim value.
                return LRV;
            }
        }
        
        /// <summary>
        ///     上标定点数值
        /// </summary>
        public override float HighTrimPoint
        {
            set
            {
                HartError err = SendCommand(130, null);
                if (!VALDENOR.FieldBus.HART.HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }

            get
            {
                return URV;
            }
        }



        /// <summary>
        /// 标定初始化
        /// </summary>
        public override byte TrimRestore
        {
            set
            {
                HartError err = SendCommand((byte)CommandIndex.ResetTrimCmd, null);
                if (!VALDENOR.FieldBus.HART.HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        #endregion

        #region 其它方法
        #endregion
    }
}

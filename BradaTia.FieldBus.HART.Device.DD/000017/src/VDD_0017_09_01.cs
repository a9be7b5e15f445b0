/*
 * Declares a device class that takes all of its behavior from VDD_0017_09_02 and adds a
 * constructor and its own sensor-type table. The table maps codes 0 to 7 and 9 to 12 to millivolt,
 * the E, J, K, N, T, S and R thermocouples, JPT100, PT100D, PT200 and ohms, and has no entry for
 * 13. The table is declared with new, so it hides the base field of the same name rather than
 * replacing it.
 */
using System.Collections.Generic;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// PN200A
    /// </summary>
    public class VDD_0017_09_01 : VDD_0017_09_02
    {
        //支持的传感器类型
        protected new Dictionary<byte, string> supportSensors = new Dictionary<byte, string>
                                                               {
                                                                   {0, "MV"}, //无限制
                                                                   {1, "T/C E"}, //热电偶断线检查
                                                                   {2, "T/C J"}, //热电偶断线检查
                                                                   {3, "T/C K"}, //热电偶断线检查
                                                                   {4, "T/C N"}, //热电偶断线检查
                                                                   {5, "T/C T"}, //热电偶断线检查
                                                                   {6, "T/C S"}, //热电偶断线检查
                                                                   {7, "T/C R"}, //热电偶断线检查
                                                                   {9, "JPT100"}, //     δ为3.85
                                                                   {10, "PT100D"}, //   δ为3.91
                                                                   {11, "PT200"},//     δ为3.85
                                                                   {0x0c, "OHM"},//     断线警报在设定为0欧时无效

                                                               };

    



        #region 构造函数

        /// <summary>
        /// The base constructor registers the sensor-configuration, wiring and trim reply parsers;
        /// nothing more is set up here.
        /// </summary>
        public VDD_0017_09_01(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {


        }

        #endregion

    }
}

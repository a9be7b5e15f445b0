/*
 * Holds the defaults used when a quick-test device is created: the input and output range bounds,
 * display digits, unit ids and a transfer-function code. The name given to the constructor picks
 * one config file in the quick-test profiles folder through the iProfile base. Only properties
 * carrying iProfileBinding take part in the base's Load and Save.
 */
using VALDENOR.Core;
using SelreFen.IO.Profile;

namespace VALDENOR.UI.QuickTest.Creation
{
    /// <summary>
    /// 快速测试新建设备时的默认设置：输入/输出量程及传递函数，每种设备一个文件
    /// (Profiles\QuickTest\&lt;名称&gt;.config)，由 Load/Save 读写带 iProfileBinding 的属性。
    /// </summary>
    public class CreationSettings : iProfile
    {
        /// <summary>
        /// These arguments are the values the object holds before Load is called;
        /// TransmitterInfoForm calls Load right after taking its settings instance.
        /// </summary>
        public CreationSettings(string name, double inputLRV, double inputURV, int inputDigits, int inputUnitId,
            double outputLRV, double outputURV, int outputDigits, int outputUnitId, int transferFunctionCode)
            : base(string.Format("{0}\\{1}.config", FilePath.Profiles_QuickTest, name))
        {
            InputLRV = inputLRV;
            InputURV = inputURV;
            InputDigits = inputDigits;
            InputUnitId = inputUnitId;
            OutputLRV = outputLRV;
            OutputURV = outputURV;
            OutputDigits = outputDigits;
            OutputUnitId = outputUnitId;
            TransferFunctionCode = transferFunctionCode;
        }

        [iProfileBinding]
        public double InputLRV { get; set; }

        [iProfileBinding]
        public double InputURV { get; set; }

        [iProfileBinding]
        public int InputDigits { get; set; }

        /// <summary>
        /// Unit ids are resolved by DeviceInfoForm with Units.GetUnitById, which falls back to a
        /// default unit when the id is unknown.
        /// </summary>
        [iProfileBinding]
        public int InputUnitId { get; set; }

        [iProfileBinding]
        public double OutputLRV { get; set; }

        [iProfileBinding]
        public double OutputURV { get; set; }

        [iProfileBinding]
        public int OutputDigits { get; set; }

        [iProfileBinding]
        public int OutputUnitId { get; set; }

        [iProfileBinding]
        public int TransferFunctionCode { get; set; }
    }
}

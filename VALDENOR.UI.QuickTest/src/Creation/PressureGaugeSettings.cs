/*
 * Default settings for creating a quick-test pressure gauge, stored in the profile named
 * PressureGauge: the base input range plus pressure type, accuracy and a resolution string. A
 * static instance built from the reference pressure module's upper limit, unit and type supplies
 * the first values.
 */
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALDENOR.Module.Pressure;

namespace VALDENOR.UI.QuickTest.Creation
{
    /// <summary>
    /// 快速测试数字压力表的默认设置：量程、压力类型、精度与显示位数（"Auto" 或位数）。
    /// </summary>
    public class PressureGaugeSettings : CreationSettings
    {
        [iProfileBinding]
        public double Accuracy { get; set; }

        [iProfileBinding]
        public PressureType PType { get; set; }

        [iProfileBinding]
        public string Resolution { get; set; }

        /// <summary>
        /// The output bounds, digits, unit id and transfer-function code are all passed as zero, so
        /// a gauge uses only the input side of the base settings.
        /// </summary>
        public PressureGaugeSettings(double inputLRV, double inputURV, int inputDigits, int inputUnitId, PressureType pType, double accuracy, string resolution)
            : base("PressureGauge", inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0)
        {
            PType = pType;
            Accuracy = accuracy;
            Resolution = resolution;
        }

        /// <summary>
        /// 首次使用时按参考压力模块建立：0~模块上限，模块单位与压力类型，精度 0.05，位数自动。
        /// </summary>
        public static PressureGaugeSettings GaugeSettingsProfile = new PressureGaugeSettings(0, IPM.Entity.URV, 6, IPM.Entity.PUnit.Id,
            IPM.Entity.PType, 0.05, "Auto");
    }
}

/*
 * Holds the custom alarm settings: an on/off flag and low and high limits, both absolute pressures
 * in kPa. Instances come from a parameterless constructor, a copy constructor, or one taking the
 * flag and the two limits.
 */
using Newtonsoft.Json;
using SelreFen.Comm;
using SelreFen.IO.Profile;
using SelreFen.OS;
using SelreFen.Protocols;

namespace VALDENOR.Module.Functions.CustomAlarm
{
    /// <summary>
    /// 自定义报警配置
    /// </summary>
    public class CustomAlarmConfig
    {
        #region Variables
        private bool _AlarmEnable;
        private double _CustomOverRangeLowLimitInkPaA;
        private double _CustomOverRangeHighLimitInkPaA;
        #endregion
        #region Properties
        /// <summary>
        /// 自定义报警功能是否启用（默认不启用）
        /// </summary>
        public bool AlarmEnable
        {
            get { return _AlarmEnable; }
            set { _AlarmEnable = value; }
        }
        /// <summary>
        /// 自定义绝对压力下限（kPa）
        /// </summary>
        public double AlarmLow_kPa_Abs
        {
            get { return _CustomOverRangeLowLimitInkPaA; }
            set  { _CustomOverRangeLowLimitInkPaA = value; }
        }
        /// <summary>
        /// 自定义绝对压力上限（kPa）
        /// </summary>
        public double AlarmHigh_kPa_Abs
        {
            get { return _CustomOverRangeHighLimitInkPaA; }
            set    { _CustomOverRangeHighLimitInkPaA = value; }
        }
        #endregion

        public CustomAlarmConfig() { }

        /// <summary>
        /// Copies the three values, so later changes to either instance leave the other unaffected.
        /// The source must not be null.
        /// </summary>
        public CustomAlarmConfig(CustomAlarmConfig config)
        {
            AlarmHigh_kPa_Abs = config.AlarmHigh_kPa_Abs;
            AlarmLow_kPa_Abs = config.AlarmLow_kPa_Abs;
            AlarmEnable = config.AlarmEnable;
        }

        /// <summary>
        /// lrv becomes the low limit and urv the high limit.
        /// </summary>
        public CustomAlarmConfig(bool enble, double lrv, double urv)
        {
            AlarmHigh_kPa_Abs = urv;
            AlarmLow_kPa_Abs = lrv;
            AlarmEnable = enble;
        }
    }
}

/*
 * Maps a signal level in dB to one of five SignalStrengths buckets by checking thresholds from the
 * weakest upward.
 */
namespace VALDENOR.Wlan.WGM110
{
    public enum SignalStrengths
    {
        NoSignal,
        VeryLow,
        Low,
        Good,
        VeryGood
    }
    /// <summary>
    /// 信号转换
    /// </summary>
    public class SignalConverter
    {

        /// <summary>
        /// dB单位 转换为 信号强度
        /// </summary>
        public static SignalStrengths DBToStrength(int db)
        {
            SignalStrengths strengths;
            // Each test uses strict less-than, so a boundary value falls into the stronger bucket:
            // -90 is VeryLow, -81 Low, -71 Good and -61 VeryGood. For example, -75 fails the first
            // two tests and passes < -71, giving Low.
            if (db < -90)
            {
                strengths = SignalStrengths.NoSignal;
            }
            else if (db < -81)
            {
                strengths = SignalStrengths.VeryLow;
            }
            else if (db < -71)
            {
                strengths = SignalStrengths.Low;
            }
            else if (db < -61)
            {
                strengths = SignalStrengths.Good;
            }
            else
            {
                strengths = SignalStrengths.VeryGood;
            }
            return strengths;
        }
    }
}

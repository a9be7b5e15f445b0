/*
 * Shared helpers: time formatting, gauge/absolute pressure conversion using the live barometer
 * reading, and access to the UI language held by the host.
 */
using System;
using SelreFen.Application.Core;
using VALDENOR.Core.Platform.BMP;
using VALDENOR.Core.Settings;

namespace VALDENOR.Core
{
    public static class Helper
    {
        /// <summary>
        /// 标准大气压（kPa），气压传感器不在线时使用。
        /// </summary>
        private const double STANDARD_ATMOSPHERE_KPA = 101.325;

        /// <summary>
        /// 秒数写成 时:分:秒，如 3725 为 "01:02:05"。
        /// </summary>
        public static string GetTimeStr(int seconds)
        {
            if (seconds < 0)
                seconds = 0;
            // Hours do not wrap at 24 and may have more than two digits. For example, 90000 gives
            // "25:00:00", and 360000 gives "100:00:00".
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
        }

        /// <summary>
        /// 压力值在表压与绝压之间换算：绝压 = 表压 + 当前大气压（取自气压传感器）。类型相同或都不是绝压时原样返回。
        /// </summary>
        public static double PTypeConvert(double value, PressureUnit unit, PressureType srcType, PressureType destType)
        {
            bool srcAbs = srcType == PressureType.Absolute;
            bool destAbs = destType == PressureType.Absolute;
            // Any two types that are not Absolute count as the same here, so such conversions add
            // no offset.
            if (srcAbs == destAbs)
                return value;
            // The atmosphere is converted into the caller's unit before adding or subtracting.
            // Example in kPa: 100 gauge to absolute with 101.325 from the sensor gives 201.325.
            double atm = PressureUnit.ConvertFromKPa(GetAtmosphere_kPa(), unit);
            return srcAbs ? value - atm : value + atm;
        }

        private static double GetAtmosphere_kPa()
        {
            float raw, produce, multi, offset, atm, temperature;
            // The standard atmosphere is used when the sensor is offline, when the read fails, or
            // when it reports NaN. The other outputs of ReadValue are not used.
            if (BMP388.IsOnline && BMP388.ReadValue(out raw, out produce, out multi, out offset, out atm, out temperature) && !float.IsNaN(atm))
                return atm;
            return STANDARD_ATMOSPHERE_KPA;
        }

        /// <summary>
        /// 当前界面语言名（如 en-US）。
        /// </summary>
        public static string GetCurrentLanguageName()
        {
            // Reads and writes go straight to the host's CurrentLanguage property; nothing is
            // cached here.
            return VALDENORHost.CurrentLanguage;
        }

        /// <summary>
        /// 保存界面语言名（如 en-US），下次启动生效。
        /// </summary>
        public static void SetCurrentLanguageName(string name)
        {
            VALDENORHost.CurrentLanguage = name;
        }
    }
}

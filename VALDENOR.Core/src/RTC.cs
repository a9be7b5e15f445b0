/*
 * Supplies the current time as a SYSTEMTIME built from DateTime.UtcNow, so the value is UTC rather
 * than local time. Both the getter and the setter return true, and two private helpers convert
 * bytes between packed BCD and decimal.
 */
using System;
using SelreFen.OS;

namespace VALDENOR.Core
{
    public class RTC
    {
        static RTC()
        { }
        //读取时间
        public static bool GetSysTime(out SYSTEMTIME lpTime)
        {
            lpTime = new SYSTEMTIME(DateTime.UtcNow);
            return true;
        }

        //设置时间
        public static bool SetSysTime(SYSTEMTIME lpTime)
        {
            return true;
        }
        ///<summary>将 BCD 码转为 10 进制码</summary>        
        private static byte BCD2DEC(byte b) { return (byte)((b >> 4) * 10 + (b & 0x0f)); }

        ///<summary>将 10 进制数字转为 BCD 码</summary>        
        private static byte DEC2BCD(byte d) { return (byte)(((d / 10) << 4) | (d % 10)); }
    }
}

/*
 * Reads the board's four analog channels through the native board library. The ADC handle is
 * opened lazily inside a lock on the first call and kept for later reads. Each call fills all four
 * outputs at once: with volts converted from the library's millivolts when the read succeeds, and
 * with zeros otherwise.
 */
using System;
using System.Runtime.InteropServices;
using SelreFen.OS;
using VALDENOR.Core.Platform.TdxAllLibraries;

namespace VALDENOR.Core.Platform
{
    /// <summary>
    /// 主板上 4 路模拟量（CPU 片内 ADC1 的通道 0..3），经分压后的读数已由板级库换算为毫伏。
    /// 句柄在第一次读取时打开并一直保留。
    /// </summary>
    static class ADCDriver
    {
        private const int CHANNELS = 4;
        private static IntPtr _Handle = IntPtr.Zero;
        private static object syncObj = new object();

        private static bool IsHandleValid
        {
            get { return _Handle != IntPtr.Zero && _Handle != Native.INVALID_HANDLE_VALUE; }
        }

        /// <summary>
        /// 读 4 路电压（伏）。板级库不可用或读失败时为 0。
        /// </summary>
        public static void GetADCVoltage(out float adc1Volt, out float adc2Volt, out float adc3Volt, out float adc4Volt)
        {
            // Zero is set first, so every early return below leaves all four outputs at 0.
            adc1Volt = adc2Volt = adc3Volt = adc4Volt = 0f;
            Int32[] milliVolts = new Int32[CHANNELS];
            // The lock serializes the lazy open and the read, so two threads can't both initialize
            // the handle or share a transfer.
            lock (syncObj)
            {
                try
                {
                    if (!IsHandleValid)
                    {
                        _Handle = Imx7Adc_Init("ADC1");
                        if (!IsHandleValid || !Imx7Adc_Open(_Handle))
                        {
                            // Resetting to zero makes the next call try to open the ADC again.
                            _Handle = IntPtr.Zero;
                            return;
                        }
                    }
                    // A short read counts as a failure; the buffer is ignored and the outputs stay
                    // 0.
                    if (Imx7Adc_Read(_Handle, milliVolts, CHANNELS) != CHANNELS)
                        return;
                }
                catch (EntryPointNotFoundException)
                {
                    return;
                }
            }
            // The conversion runs outside the lock on the local buffer. Example: 3300 mV becomes
            // 3.3 V.
            adc1Volt = milliVolts[0] / 1000f;
            adc2Volt = milliVolts[1] / 1000f;
            adc3Volt = milliVolts[2] / 1000f;
            adc4Volt = milliVolts[3] / 1000f;
        }

        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Adc_Init")]
        private static extern IntPtr Imx7Adc_Init(string portName);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Adc_Open")]
        private static extern bool Imx7Adc_Open(IntPtr hPort);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Adc_Read")]
        private static extern UInt32 Imx7Adc_Read(IntPtr hPort, Int32[] buffer, UInt32 count);
    }
}

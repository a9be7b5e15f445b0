/*
 * Collects platform calls: a reboot through a HAL kernel I/O control, and a registry flag for
 * explorer visibility. It also persists the registry and sets the boot splash image through one
 * lazily created update handle, and passes ADC readings through. hUpd is shared by SaveRegistry
 * and SetBootLogo, and whichever runs first creates it.
 */
using System;
using SelreFen.OS;
using SelreFen.OS.IO;
using Microsoft.Win32;
using VALDENOR.Core.Platform.TdxAllLibraries;

namespace VALDENOR.Core.Platform
{
    public static class PlatformHelper
    {
        /// <summary>
        /// Built once from device type FILE_DEVICE_HAL, function 15, the buffered method and any
        /// access. It is then passed to KernelIoControl with no buffers.
        /// </summary>
        static readonly uint IOCTL_HAL_REBOOT = IOCtrl.CTL_CODE(IODevice.FILE_DEVICE_HAL, 15, IOMethod.METHOD_BUFFERED, IOFileAccess.FILE_ANY_ACCESS);

        public static bool ReBoot()
        {
            return Native.KernelIoControl(IOCTL_HAL_REBOOT, IntPtr.Zero, 0, null, 0, IntPtr.Zero);
        }

        public static bool ExplorerShowable
        {
            get
            {
                // Defaults to true when the key or the "Show" value is missing, and any nonzero
                // value also reads as true.
                bool valueOut = true;
                RegistryKey explorerKey = Registry.LocalMachine.OpenSubKey("Explorer", true);
                if (explorerKey != null)
                {
                    object objOut = explorerKey.GetValue("Show");
                    if (objOut != null)
                        valueOut = (int)objOut == 0 ? false : true;

                    explorerKey.Close();
                }

                return valueOut;
            }
            set
            {
                RegistryKey explorerKey = Registry.LocalMachine.OpenSubKey("Explorer", true);
                // If the key does not exist, the setter does nothing and reports no error.
                if (explorerKey != null)
                {
                    explorerKey.SetValue("Show", value ? 1 : 0);

                    explorerKey.Close();
                }
            }
        }

        #region Update
        public static void SaveRegistry()
        {
            // If Imx7Upd_Init returns IntPtr.Zero, initialization is tried again on the next call.
            if (hUpd == IntPtr.Zero)
                hUpd = update_imx7.Imx7Upd_Init(null);

            update_imx7.Imx7Upd_RegistrySave(hUpd);
        }
        #endregion

        #region BootLogo

        private static IntPtr hUpd = IntPtr.Zero;
        public static bool SetBootLogo(string filePath)
        {
            if (hUpd == IntPtr.Zero)
                hUpd = update_imx7.Imx7Upd_Init(null);

            bool success = true;
            // &= evaluates every step, so Restore runs even if a configuration call failed. The
            // result is true only when all three calls succeed and Restore returns nonzero.
            success &= update_imx7.Imx7Upd_SetConfigString(hUpd, "sections", "splashscreen", TdxCommon.ParamStorageType.StoreVolatile);
            success &= update_imx7.Imx7Upd_SetConfigString(hUpd, "format", "raw", TdxCommon.ParamStorageType.StoreVolatile);
            success &= update_imx7.Imx7Upd_SetConfigString(hUpd, "filename", filePath, TdxCommon.ParamStorageType.StoreVolatile);
            success &= update_imx7.Imx7Upd_Restore(hUpd) != 0;

            return success;
        }
        #endregion

        #region ADC
        public static void GetADCVoltage(out float adc1Volt, out float adc2Volt, out float adc3Volt, out float adc4Volt)
        {
            ADCDriver.GetADCVoltage(out adc1Volt, out adc2Volt, out adc3Volt, out adc4Volt);
        }
        #endregion

    }//class
}//namespace

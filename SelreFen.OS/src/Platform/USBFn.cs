using System;
using Microsoft.Win32;

namespace SelreFen.OS.Platform
{
    /// <summary>
    /// The USB function (device-side) identity: vendor and product id the device shows to a host.
    /// The ids live in the USB function driver's registry key; the controller takes them on UpdateUFNController.
    /// </summary>
    public static class USBFn
    {
        private const string FunctionDriversKey = @"Drivers\USB\FunctionDrivers";
        private const string SerialClassKey = @"Drivers\USB\FunctionDrivers\Serial_Class";
        // The ids a CE device shows until they are set: Microsoft's vendor id and its serial function.
        private const ushort DefaultVID = 0x045E;
        private const ushort DefaultPID = 0x00CE;

        public static void GetVIDPID(out ushort VID, out ushort PID)
        {
            VID = DefaultVID;
            PID = DefaultPID;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SerialClassKey))
            {
                if (key == null) return;
                VID = Convert.ToUInt16(key.GetValue("idVendor", (int)DefaultVID));
                PID = Convert.ToUInt16(key.GetValue("idProduct", (int)DefaultPID));
            }
        }

        public static void SetVIDPID(ushort VID, ushort PID)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SerialClassKey))
            {
                key.SetValue("idVendor", (int)VID, RegistryValueKind.DWord);
                key.SetValue("idProduct", (int)PID, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Makes the serial class the current function driver, so the controller enumerates again with the ids set.
        /// </summary>
        public static void UpdateUFNController()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(FunctionDriversKey))
            {
                key.SetValue("DefaultClientDriver", "Serial_Class", RegistryValueKind.String);
            }
        }
    }
}

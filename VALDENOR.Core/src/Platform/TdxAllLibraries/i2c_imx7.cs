using System;
using System.Runtime.InteropServices;

namespace VALDENOR.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// P/Invoke declarations for the imx7 I2C exports of TdxAllLibrariesDll.dll. Read and Write act on
    /// the slave and register set with SetConfigInt ("SlaveAddr", "RegisterAddr") and return the
    /// number of bytes moved.
    /// </summary>
    class i2c_imx7
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7I2c_Init")]
        public static extern IntPtr Imx7I2c_Init(string portName);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7I2c_Deinit")]
        public static extern bool Imx7I2c_Deinit(IntPtr hPort);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7I2c_Open")]
        public static extern bool Imx7I2c_Open(IntPtr hPort);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7I2c_Close")]
        public static extern bool Imx7I2c_Close(IntPtr hPort);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7I2c_SetConfigInt")]
        public static extern bool Imx7I2c_SetConfigInt(IntPtr hPort, string paramName, UInt32 value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7I2c_Read")]
        public static extern UInt32 Imx7I2c_Read(IntPtr hPort, IntPtr buffer, UInt32 count);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7I2c_Write")]
        public static extern UInt32 Imx7I2c_Write(IntPtr hPort, IntPtr buffer, UInt32 count);
    }
}

/*
 * Declares the Imx6Wdg_ entry points of TdxAllLibrariesDll.dll, with the same signatures as the
 * Wdg_ set. A THandle from Imx6Wdg_Init(portName) goes to the refresh and config calls and is
 * released by Imx6Wdg_Deinit. Imx6Wdg_GetVersion takes no handle.
 */
using System;
using System.Runtime.InteropServices;

using UINT32 = System.UInt32;
using UINT16 = System.UInt16;
using UINT8 = System.Byte;
using BOOL = System.Boolean;
using THandle = System.IntPtr;
using HBOARDINFO = System.IntPtr;
using size_t = System.UInt32;

namespace TdxAllLibraries
{
    class wdg_imx6
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Wdg_Init")]
        public static extern THandle Imx6Wdg_Init(string portName);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Wdg_Deinit")]
        public static extern bool Imx6Wdg_Deinit(THandle hPort);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Wdg_Refresh")]
        public static extern bool Imx6Wdg_Refresh(THandle hPort, UINT32 timeMs);
        /// <summary>
        /// The value comes back through pValue by reference; the UINT32 result is separate from it.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Wdg_GetConfigInt")]
        public static extern UINT32 Imx6Wdg_GetConfigInt(THandle hPort, string paramName, ref UINT32 pValue);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Wdg_SetConfigInt")]
        public static extern bool Imx6Wdg_SetConfigInt(THandle hPort, string paramName, UINT32 value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Wdg_GetVersion")]
        public static extern void Imx6Wdg_GetVersion(ref TdxCommon.tVersion ver);
    }
}

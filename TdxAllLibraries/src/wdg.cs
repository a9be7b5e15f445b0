/*
 * Declares the Wdg_ entry points of TdxAllLibrariesDll.dll around a port handle. Wdg_Init opens
 * one by port name, Wdg_Refresh, Wdg_GetConfigInt and Wdg_SetConfigInt take it, and Wdg_Deinit
 * releases it. Wdg_GetVersion needs no handle.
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
    class wdg
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Wdg_Init")]
        public static extern THandle Wdg_Init(string portName);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Wdg_Deinit")]
        public static extern bool Wdg_Deinit(THandle hPort);
        /// <summary>
        /// timeMs is a UINT32 passed with the handle on each call. The bool result marshals as a
        /// 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Wdg_Refresh")]
        public static extern bool Wdg_Refresh(THandle hPort, UINT32 timeMs);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Wdg_GetConfigInt")]
        public static extern UINT32 Wdg_GetConfigInt(THandle hPort, string paramName, ref UINT32 pValue);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Wdg_SetConfigInt")]
        public static extern bool Wdg_SetConfigInt(THandle hPort, string paramName, UINT32 value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Wdg_GetVersion")]
        public static extern void Wdg_GetVersion(ref TdxCommon.tVersion ver);
    }
}

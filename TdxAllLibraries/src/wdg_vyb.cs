/*
 * Declares the VybWdg_ entry points of TdxAllLibrariesDll.dll, with the Wdg_ signatures.
 * VybWdg_Refresh and both integer config calls need the THandle from VybWdg_Init(portName), and
 * VybWdg_Deinit releases it. VybWdg_GetVersion takes no handle.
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
    class wdg_vyb
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybWdg_Init")]
        public static extern THandle VybWdg_Init(string portName);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybWdg_Deinit")]
        public static extern bool VybWdg_Deinit(THandle hPort);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybWdg_Refresh")]
        public static extern bool VybWdg_Refresh(THandle hPort, UINT32 timeMs);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybWdg_GetConfigInt")]
        public static extern UINT32 VybWdg_GetConfigInt(THandle hPort, string paramName, ref UINT32 pValue);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybWdg_SetConfigInt")]
        public static extern bool VybWdg_SetConfigInt(THandle hPort, string paramName, UINT32 value, TdxCommon.ParamStorageType storageType);
        /// <summary>
        /// Fills a TdxCommon.tVersion passed by reference and returns nothing.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybWdg_GetVersion")]
        public static extern void VybWdg_GetVersion(ref TdxCommon.tVersion ver);
    }
}

/*
 * Declares the TegWdg_ entry points of TdxAllLibrariesDll.dll, shaped like the Wdg_ set.
 * TegWdg_Init returns a THandle for a port name, and the refresh and integer config calls take it.
 * TegWdg_Deinit releases the handle, and TegWdg_GetVersion fills a tVersion.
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
    class wdg_teg
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "TegWdg_Init")]
        public static extern THandle TegWdg_Init(string portName);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "TegWdg_Deinit")]
        public static extern bool TegWdg_Deinit(THandle hPort);
        /// <summary>
        /// Takes the handle and a UINT32 named timeMs on each call, and returns bool.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "TegWdg_Refresh")]
        public static extern bool TegWdg_Refresh(THandle hPort, UINT32 timeMs);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "TegWdg_GetConfigInt")]
        public static extern UINT32 TegWdg_GetConfigInt(THandle hPort, string paramName, ref UINT32 pValue);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "TegWdg_SetConfigInt")]
        public static extern bool TegWdg_SetConfigInt(THandle hPort, string paramName, UINT32 value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "TegWdg_GetVersion")]
        public static extern void TegWdg_GetVersion(ref TdxCommon.tVersion ver);
    }
}

/*
 * Declares the Imx6Upd_ entry points of TdxAllLibrariesDll.dll, with signatures that match the
 * Upd_ set one for one. A handle from Imx6Upd_Init(registryPath) is passed to every later call
 * except Imx6Upd_GetVersion and is released by Imx6Upd_Deinit. As elsewhere in the library, the
 * using aliases only rename .NET types, so every handle crosses the boundary as an IntPtr.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using UINT32 = System.UInt32;
using UINT16 = System.UInt16;
using UINT8 = System.Byte;
using BOOL = System.Boolean;
using THandle = System.IntPtr;
using HUpd = System.IntPtr;
using HBOARDINFO = System.IntPtr;
using size_t = System.UInt32;
using PID = TdxAllLibraries.Sysinfo.PID;
using Version = TdxAllLibraries.Sysinfo.version;

namespace TdxAllLibraries
{
    class update_imx6
    {
        /// <summary>
        /// Returns an IntPtr handle, which the backup, restore, config and registry calls all take
        /// as their first argument.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_Init")]
        public static extern HUpd Imx6Upd_Init(string registryPath);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_Deinit")]
        public static extern BOOL Imx6Upd_Deinit(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_Backup")]
        public static extern UINT32 Imx6Upd_Backup(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_Restore")]
        public static extern UINT32 Imx6Upd_Restore(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_SetConfigString")]
        public static extern bool Imx6Upd_SetConfigString(HUpd hUpdate, string paramName, string value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_SetConfigInt")]
        public static extern bool Imx6Upd_SetConfigInt(HUpd hUpdate, string paramName, UINT32 value, TdxCommon.ParamStorageType storageType);
        /// <summary>
        /// The native side writes into the caller's StringBuilder, limited by maxBytes; the UINT32
        /// result is returned as is.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_GetConfigString")]
        public static extern UINT32 Imx6Upd_GetConfigString(HUpd hUpdate, string paramName, StringBuilder pValue, UINT32 maxBytes);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_GetConfigInt")]
        public static extern UINT32 Imx6Upd_GetConfigInt(HUpd hUpdate, string paramName, ref UINT32 pValue);
        /// <summary>
        /// Returns bool, which by default marshals as a 4-byte Win32 BOOL, like the Boolean alias
        /// used by Imx6Upd_Deinit.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_RegistrySave")]
        public static extern bool Imx6Upd_RegistrySave(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_RegistryClear")]
        public static extern bool Imx6Upd_RegistryClear(HUpd hUpdate);
        /// <summary>
        /// Fills a TdxCommon.tVersion passed by reference and takes no handle.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx6Upd_GetVersion")]
        public static extern void Imx6Upd_GetVersion(ref TdxCommon.tVersion ver);
    }
}

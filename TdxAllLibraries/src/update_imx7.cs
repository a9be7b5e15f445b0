/*
 * Declares the Imx7Upd_ entry points of TdxAllLibrariesDll.dll, matching the Upd_ signatures.
 * RegistryHelper.SaveRegistry uses two of them: Imx7Upd_Init once with a null path, caching the
 * handle, then Imx7Upd_RegistrySave on each save. The other calls follow the same handle order,
 * with Imx7Upd_Deinit releasing the handle and Imx7Upd_GetVersion needing none.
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
    class update_imx7
    {
        /// <summary>
        /// SaveRegistry calls this with a null registryPath. If the handle comes back zero, that
        /// method calls it again on the next save.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_Init")]
        public static extern HUpd Imx7Upd_Init(string registryPath);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_Deinit")]
        public static extern BOOL Imx7Upd_Deinit(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_Backup")]
        public static extern UINT32 Imx7Upd_Backup(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_Restore")]
        public static extern UINT32 Imx7Upd_Restore(HUpd hUpdate);
        /// <summary>
        /// The storage type is a TdxCommon.ParamStorageType passed through as given. The bool
        /// result marshals as a 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_SetConfigString")]
        public static extern bool Imx7Upd_SetConfigString(HUpd hUpdate, string paramName, string value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_SetConfigInt")]
        public static extern bool Imx7Upd_SetConfigInt(HUpd hUpdate, string paramName, UINT32 value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_GetConfigString")]
        public static extern UINT32 Imx7Upd_GetConfigString(HUpd hUpdate, string paramName, StringBuilder pValue, UINT32 maxBytes);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_GetConfigInt")]
        public static extern UINT32 Imx7Upd_GetConfigInt(HUpd hUpdate, string paramName, ref UINT32 pValue);
        /// <summary>
        /// Takes the handle cached in RegistryHelper.s_hUpd. SaveRegistry discards the bool result.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_RegistrySave")]
        public static extern bool Imx7Upd_RegistrySave(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_RegistryClear")]
        public static extern bool Imx7Upd_RegistryClear(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Upd_GetVersion")]
        public static extern void Imx7Upd_GetVersion(ref TdxCommon.tVersion ver);
    }
}

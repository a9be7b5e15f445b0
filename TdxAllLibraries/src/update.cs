/*
 * Declares P/Invoke signatures for the Upd_ family in TdxAllLibrariesDll.dll. Use follows a handle
 * order: Upd_Init takes a registry path and returns a handle. The Backup, Restore, config,
 * RegistrySave and RegistryClear calls take that handle, and Upd_Deinit releases it;
 * Upd_GetVersion needs none. The using aliases keep C-style type names and map every handle type
 * to IntPtr.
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
    class update
    {
        /// <summary>
        /// Returns an IntPtr handle. RegistryHelper uses the Imx7 form of this call with a null
        /// path and treats IntPtr.Zero as not yet opened.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_Init")]
        public static extern HUpd Upd_Init(string registryPath);
        /// <summary>
        /// BOOL aliases System.Boolean, which the default marshaller reads as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_Deinit")]
        public static extern BOOL Upd_Deinit(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_Backup")]
        public static extern UINT32 Upd_Backup(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_Restore")]
        public static extern UINT32 Upd_Restore(HUpd hUpdate);
        /// <summary>
        /// The storage type is passed through unchanged as a TdxCommon.ParamStorageType.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_SetConfigString")]
        public static extern bool Upd_SetConfigString(HUpd hUpdate, string paramName, string value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_SetConfigInt")]
        public static extern bool Upd_SetConfigInt(HUpd hUpdate, string paramName, UINT32 value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_GetConfigString")]
        public static extern UINT32 Upd_GetConfigString(HUpd hUpdate, string paramName, StringBuilder pValue, UINT32 maxBytes);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_GetConfigInt")]
        public static extern UINT32 Upd_GetConfigInt(HUpd hUpdate, string paramName, ref UINT32 pValue);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_RegistrySave")]
        public static extern bool Upd_RegistrySave(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_RegistryClear")]
        public static extern bool Upd_RegistryClear(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Upd_GetVersion")]
        public static extern void Upd_GetVersion(ref TdxCommon.tVersion ver);
    }
}

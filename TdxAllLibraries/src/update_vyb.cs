/*
 * Declares the VybUpd_ entry points of TdxAllLibrariesDll.dll, with the same shapes as the Upd_
 * set. VybUpd_Init turns a registry path into an IntPtr handle. The backup, restore, config get
 * and set, RegistrySave and RegistryClear calls all take that handle, and VybUpd_Deinit releases
 * it. VybUpd_GetVersion fills a TdxCommon.tVersion without a handle.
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
    class update_vyb
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_Init")]
        public static extern HUpd VybUpd_Init(string registryPath);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_Deinit")]
        public static extern BOOL VybUpd_Deinit(HUpd hUpdate);
        /// <summary>
        /// Backup and Restore return a raw UINT32 that the declaration leaves uninterpreted.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_Backup")]
        public static extern UINT32 VybUpd_Backup(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_Restore")]
        public static extern UINT32 VybUpd_Restore(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_SetConfigString")]
        public static extern bool VybUpd_SetConfigString(HUpd hUpdate, string paramName, string value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_SetConfigInt")]
        public static extern bool VybUpd_SetConfigInt(HUpd hUpdate, string paramName, UINT32 value, TdxCommon.ParamStorageType storageType);
        /// <summary>
        /// The caller provides a StringBuilder for the string to be written into, and its limit in
        /// maxBytes.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_GetConfigString")]
        public static extern UINT32 VybUpd_GetConfigString(HUpd hUpdate, string paramName, StringBuilder pValue, UINT32 maxBytes);
        /// <summary>
        /// The integer comes back through pValue by reference, separately from the UINT32 return
        /// value.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_GetConfigInt")]
        public static extern UINT32 VybUpd_GetConfigInt(HUpd hUpdate, string paramName, ref UINT32 pValue);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_RegistrySave")]
        public static extern bool VybUpd_RegistrySave(HUpd hUpdate);
        /// <summary>
        /// Like RegistrySave, it takes only the handle and returns bool.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_RegistryClear")]
        public static extern bool VybUpd_RegistryClear(HUpd hUpdate);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "VybUpd_GetVersion")]
        public static extern void VybUpd_GetVersion(ref TdxCommon.tVersion ver);
    }
}

/*
 * Declares native entry points in TdxAllLibrariesDll.dll for a handle-based configuration query,
 * plus two explicit-layout structs that lay byte fields over one 32-bit value. Callers get a
 * handle from Sys_Init, pass it to the getters and release it with Sys_Deinit; Sys_GetVersion
 * needs no handle.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using UINT32 = System.UInt32;
using UINT16 = System.UInt16;
using UINT8 = System.Byte;
using BOOL = System.Boolean;
using THandle = System.IntPtr;
using HSys = System.IntPtr;
using HBOARDINFO = System.IntPtr;
using size_t = System.UInt32;
using Pvoid = System.IntPtr;
using PID = TdxAllLibraries.Sysinfo.PID;
using Version = TdxAllLibraries.Sysinfo.version;

namespace TdxAllLibraries
{
    class Sysinfo
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Sys_Init")]
        public static extern HSys Sys_Init();
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Sys_Deinit")]
        public static extern bool Sys_Deinit(HSys hSys);
        /// <summary>
        /// The caller sizes the StringBuilder and passes its limit in maxBytes.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Sys_GetConfigString")]
        public static extern UINT32 Sys_GetConfigString(HSys hSys, string paramName, StringBuilder pValue, UINT32 maxBytes);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Sys_GetConfigInt")]
        public static extern UINT32 Sys_GetConfigInt(HSys hSys, string paramName, ref UINT32 pValue);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Sys_GetVersion")]
        public static extern void Sys_GetVersion(ref TdxCommon.tVersion ver);

        /// <summary>
        /// The fields overlay bytes 0 to 3 of value. On a little-endian target, value 0x12340501
        /// gives variant 0x01, prodID 0x1234, and 0x05 for both minVer and majVer, since they share
        /// offset 1.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct PID
        {
            [FieldOffset(0)]
            public UINT8 variant;
            [FieldOffset(1)]
            public UINT8 minVer;
            [FieldOffset(1)]
            public UINT8 majVer;
            [FieldOffset(2)]
            public UINT16 prodID;
            [FieldOffset(0)]
            public UINT32 value;
        }

        /// <summary>
        /// On a little-endian target, value 0x01020304 reads as 4 for BSPID and FormID (the same
        /// byte), Beta 3, MinVer 2 and MajVer 1.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct version
        {
            [FieldOffset(0)]
            public UINT8 BSPID;
            [FieldOffset(0)]
            public UINT8 FormID;
            [FieldOffset(1)]
            public UINT8 Beta;
            [FieldOffset(2)]
            public UINT8 MinVer;
            [FieldOffset(3)]
            public UINT8 MajVer;
            [FieldOffset(0)]
            public UINT32 value;
        }
    }
}

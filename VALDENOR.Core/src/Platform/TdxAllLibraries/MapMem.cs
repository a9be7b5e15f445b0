using System;
using System.Runtime.InteropServices;

namespace VALDENOR.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// P/Invoke declarations for the memory-mapping exports of TdxAllLibrariesDll.dll: with a handle
    /// from Map_Init a physical register range is mapped, read and written at a width of 8, 16 or 32
    /// bits, unmapped, and the handle released with Map_Deinit.
    /// </summary>
    class MapMem
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Map_Init")]
        public static extern IntPtr Map_Init();
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Map_Deinit")]
        public static extern bool Map_Deinit(IntPtr hMap);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Map_MapMemory")]
        public static extern IntPtr Map_MapMemory(UInt32 physicalAddress, UInt32 size);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Map_UnMapMemory")]
        public static extern bool Map_UnMapMemory(IntPtr address);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Map_MemoryRead")]
        public static extern UInt32 Map_MemoryRead(IntPtr address, UInt32 width);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Map_MemoryWrite")]
        public static extern bool Map_MemoryWrite(IntPtr address, UInt32 value, UInt32 width);
    }
}

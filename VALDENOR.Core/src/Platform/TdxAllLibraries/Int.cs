using System;
using System.Runtime.InteropServices;

namespace VALDENOR.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// P/Invoke declarations for the interrupt exports of TdxAllLibrariesDll.dll: an IRQ is mapped to
    /// a system interrupt, which signals an event until released.
    /// </summary>
    class Int
    {
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Int_Init")]
        public static extern IntPtr Int_Init();
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Int_Deinit")]
        public static extern bool Int_Deinit(IntPtr hInt);
        /// <summary>
        /// Returns the system interrupt for irq, 0 when none can be had.
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Int_RequestSysInterrupt")]
        public static extern UInt32 Int_RequestSysInterrupt(IntPtr hInt, UInt32 irq);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Int_ReleaseSysIntr")]
        public static extern bool Int_ReleaseSysIntr(IntPtr hInt, UInt32 sysIntr);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Int_InterruptInitialize")]
        public static extern bool Int_InterruptInitialize(IntPtr hInt, UInt32 sysIntr, IntPtr hEvent, IntPtr pvData, UInt32 size);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Int_InterruptDone")]
        public static extern void Int_InterruptDone(IntPtr hInt, UInt32 sysIntr);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Int_InterruptDisable")]
        public static extern void Int_InterruptDisable(IntPtr hInt, UInt32 sysIntr);
    }
}

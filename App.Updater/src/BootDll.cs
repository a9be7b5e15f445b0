/*
 * Wraps a native boot library that manages bootable slots and exposes four operations to managed
 * code: reading a slot's name, getting the current and backup slot indexes, and switching the
 * active slot. Each public wrapper first passes the boot data file path to the native load entry
 * point and only then makes its query. The native side is therefore loaded on every call, and
 * callers need no call order of their own. UpdateInfo joins these results to the update root to
 * get the running and target application folders.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace  App.Updater
{
    public static class BootDll
    {
        /// <summary>
        /// Kept as a const because DllImport arguments must be compile-time constants. It holds the
        /// same relative path text that FilePathHelper.Boot_Dll builds at run time, so a change to
        /// one must be made to the other.
        /// </summary>
        const string boot_dll = @"FlashDisk\VALDENOR\boot.dll";

        [DllImport(boot_dll, EntryPoint = "LoadBootData")]
        unsafe static extern int _LoadBootData(string bootFile);

        [DllImport(boot_dll, EntryPoint = "GetNumberSlots")]
        unsafe static extern uint _GetNumberSlots();

        [DllImport(boot_dll, EntryPoint = "GetCurrentSlot")]
        unsafe static extern uint _GetCurrentSlot();

        [DllImport(boot_dll, EntryPoint = "GetBackupSlot")]
        unsafe static extern uint _GetBackupSlot();

        [DllImport(boot_dll, EntryPoint = "MarkBootSuccessful")]
        unsafe static extern int _MarkBootSuccessful();

        [DllImport(boot_dll, EntryPoint = "SetActiveBootSlot")]
        unsafe static extern int _SetActiveBootSlot(uint slot);

        [DllImport(boot_dll, EntryPoint = "SetSlotAsUnbootable")]
        unsafe static extern int _SetSlotAsUnbootable(uint slot);

        [DllImport(boot_dll, EntryPoint = "IsSlotBootable")]
        unsafe static extern int _IsSlotBootable(uint slot);

        [DllImport(boot_dll, EntryPoint = "GetSlotName")]
        unsafe static extern int _GetSlotName(uint slot, StringBuilder slotName, int slotNameLength);

        [DllImport(boot_dll, EntryPoint = "IsSlotMarkedSuccessful")]
        unsafe static extern int _IsSlotMarkedSuccessful(uint slot);

        [DllImport(boot_dll, EntryPoint = "GetValidSlotNumber")]
        unsafe static extern int _GetValidSlotNumber();

        [DllImport(boot_dll, EntryPoint = "GetHighestPrioritySlotFromValid")]
        unsafe static extern uint _GetHighestPrioritySlotFromValid();

        [DllImport(boot_dll, EntryPoint = "GetStartupFileName")]
        unsafe static extern int _GetStartupFileName(StringBuilder startUpFileName, int size);

        [DllImport(boot_dll, EntryPoint = "GetStartupTimeMilliseconds")]
        unsafe static extern uint _GetStartupTimeMilliseconds();

        [DllImport(boot_dll, EntryPoint = "GetStartupPath")]
        unsafe static extern int _GetStartupPath(StringBuilder startUpFileName, int size);


        public static string GetSlotName(uint index)
        {
            int res = _LoadBootData(FilePathHelper.Boot_Data);
            // The same 16 is both the StringBuilder capacity and the length passed to the native
            // call, so the native side is told it may write at most 16 characters; keep the two in
            // step if the size changes.
            int slotNameLength = 16;
            StringBuilder sb = new StringBuilder(slotNameLength);
            int res2 = _GetSlotName(index, sb, slotNameLength);
            return sb.ToString();
        }
        public static uint GetCurrentSlotIndex()
        {
            int res = _LoadBootData(FilePathHelper.Boot_Data);
            return _GetCurrentSlot();
        }

        public static uint GetBackupSlotIndex()
        {
            int res = _LoadBootData(FilePathHelper.Boot_Data);
            return _GetBackupSlot();
        }
        public static bool SetCurrentSlot(uint index)
        {
            int res = _LoadBootData(FilePathHelper.Boot_Data);
            // Returns true only when the native call returns 0; any other return code gives false.
            return _SetActiveBootSlot(index) == 0;
        }

    }
}

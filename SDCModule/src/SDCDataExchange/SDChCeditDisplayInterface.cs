/*
 * Wraps native calls that list the variables of an edit-display item. Each wrapper checks the
 * display pointer and asks the DLL for a temporary native array of variable pointers and its
 * length. It copies the entries into a managed List<IntPtr> through
 * SDCGeneralInterface.CopyPtrArrayToPtrList, then frees the native array with
 * SDCDeleteTempPtrArray, so callers receive the managed list rather than the native array.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace SDCModule.SDCDataExchange
{
    class SDChCeditDisplayInterface
    {
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool SDChCeditDisplayIsChanged(IntPtr hCeditDisplayPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDChCEnumProcureStringList(IntPtr hCEnumPtr, out IntPtr StringArrayPtr, out int StringArraySize, out IntPtr hCenumListPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDChCeditDisplayAquireEditList(IntPtr hCeditDisplayPtr, out IntPtr hCVarPtrArrayPtr, out int hCVarPtrArraySize);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDChCeditDisplayAquireDisplayList(IntPtr hCeditDisplayPtr, out IntPtr hCVarPtrArrayPtr, out int hCVarPtrArraySize);

        /// <summary>
        /// A zero pointer returns FAILURE with a null list. On SUCCESS with a size of zero, the
        /// result stays SUCCESS but the list stays null, so callers must check both.
        /// </summary>
        public static RETURNCODE hCeditDisplayAquireEditList(IntPtr hCeditDisplayPtr, out List<IntPtr> targethCVarList)
        {
            targethCVarList = null;
            if (hCeditDisplayPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            RETURNCODE result = RETURNCODE.SUCCESS;
            IntPtr hCVarPtrArrayPtr = IntPtr.Zero;
            int hCVarPtrArraySize = 0;
            result = SDChCeditDisplayAquireEditList(hCeditDisplayPtr, out hCVarPtrArrayPtr, out hCVarPtrArraySize);
            if (result == RETURNCODE.SUCCESS)
            {
                if (hCVarPtrArraySize > 0)
                {
                    result = SDCGeneralInterface.CopyPtrArrayToPtrList(out targethCVarList, hCVarPtrArrayPtr, hCVarPtrArraySize);
                }
            }
            // This runs on every path past the pointer check, including a native failure. It must
            // come after the copy, because the copy reads this native array.
            SDCGeneralInterface.SDCDeleteTempPtrArray(hCVarPtrArrayPtr);
            return result;
        }

        /// <summary>
        /// Same steps as hCeditDisplayAquireEditList, but for the display list: a zero pointer
        /// gives FAILURE, and an empty array gives SUCCESS with a null list.
        /// </summary>
        public static RETURNCODE hCeditDisplayAquireDisplayList(IntPtr hCeditDisplayPtr, out List<IntPtr> targethCVarList)
        {
            targethCVarList = null;
            if (hCeditDisplayPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            RETURNCODE result = RETURNCODE.SUCCESS;
            IntPtr hCVarPtrArrayPtr = IntPtr.Zero;
            int hCVarPtrArraySize = 0;
            result = SDChCeditDisplayAquireDisplayList(hCeditDisplayPtr, out hCVarPtrArrayPtr, out hCVarPtrArraySize);
            if (result == RETURNCODE.SUCCESS)
            {
                if (hCVarPtrArraySize > 0)
                {
                    result = SDCGeneralInterface.CopyPtrArrayToPtrList(out targethCVarList, hCVarPtrArrayPtr, hCVarPtrArraySize);
                }
            }
            SDCGeneralInterface.SDCDeleteTempPtrArray(hCVarPtrArrayPtr);
            return result;
        }
    }
}

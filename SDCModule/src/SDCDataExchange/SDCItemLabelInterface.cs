using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// Native label lookups of a variable by its item ID.
    /// </summary>
    public class SDCVarInterface
    {
        [DllImport("SDCDll.dll", EntryPoint = "SDCVariableGetLabel")]
        public static extern RETURNCODE SDCVariableGetLabel(IntPtr currentDevice, uint itemID, out IntPtr labelPtr);
    }

    public partial class SDChCcollectionInterface
    {
        [DllImport("SDCDll.dll", EntryPoint = "SDChCcollectionGetLabel")]
        public static extern RETURNCODE SDChCcollectionGetLabel(IntPtr hCcollectionPtr, out IntPtr labelPtr);
    }

    /// <summary>
    /// Native access to variable lists (records of variables).
    /// </summary>
    public class SDCStructInterface
    {
        [DllImport("SDCDll.dll", EntryPoint = "SDChCvariableListGetLabel")]
        public static extern RETURNCODE SDChCvariableListGetLabel(IntPtr hCvariableListPtr, out IntPtr labelPtr);
    }

    /// <summary>
    /// Native access to write-as-one relations.
    /// </summary>
    public class SDCWAOInterface
    {
        [DllImport("SDCDll.dll", EntryPoint = "SDChCwaoGetVariableList")]
        private static extern RETURNCODE SDChCwaoGetVariableList(IntPtr hCwaoPtr, out IntPtr ptrArray, out int ptrArraySize);

        /// <summary>
        /// Gets the variables of a write-as-one relation. The native pointer array is copied and
        /// released; on failure the list is null.
        /// </summary>
        public static RETURNCODE GetWAOVariableList(IntPtr hCwaoPtr, out List<IntPtr> waoList)
        {
            IntPtr ptrArray;
            int ptrArraySize;
            waoList = null;
            RETURNCODE rc = SDChCwaoGetVariableList(hCwaoPtr, out ptrArray, out ptrArraySize);
            if (rc == RETURNCODE.SUCCESS)
            {
                rc = SDCGeneralInterface.CopyPtrArrayToPtrList(out waoList, ptrArray, ptrArraySize);
            }
            if (ptrArray != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteTempPtrArray(ptrArray);
            }
            return rc;
        }
    }
}

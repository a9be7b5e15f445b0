/*
 * Declares entry points into SDCDll.dll that query and act on native item handles (type, ID,
 * validity, flags, edit actions, menu lists). It also wraps the label and help queries so that
 * callers get managed strings. Both wrappers follow one pattern. A zero handle gives FAILURE and
 * an empty string. Otherwise the native export returns a wide-string pointer plus a separate
 * holder pointer. The text is copied with Marshal.PtrToStringUni, and only after that copy is the
 * holder released through SDCGeneralInterface.SDCDeleteWStringPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    public partial class SDChCitemBaseInterface
    {
        #region External Dll Functions
        [DllImport("SDCDll.dll")]
        public static extern int SDChCobjectGetDeviceHandle(IntPtr hCobjectPtr);

        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCobjectGetDeviceService(IntPtr hCobjectPtr);

        /// <summary>
        /// SDCChart checks that this returns iT_Chart before it asks for a chart's source list.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern itemType SDChCitemBaseGetType(IntPtr targetItem);

        [DllImport("SDCDll.dll")]
        public static extern uint SDChCitemBaseGetID(IntPtr targethCitemBasePtr);
        
        /// <summary>
        /// Protected, so other classes reach it only through GethCbaseItemLabel, which handles
        /// copying the text and releasing the holder.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDChCitemBaseLabel(IntPtr hCitemBasePtr, out IntPtr labelDataPtr,
                                                            out IntPtr holdWstringPtr);

        /// <summary>
        /// Returns a native pointer array and its element count through the two out parameters;
        /// parentHistory is passed by reference.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCitemBaseAcquireMenuItemPtrListOverLoad(IntPtr targetItemPtr,
                                                                                  itemType DDitemType,
                                                                                  ref menuHist parentHistory,
                                                                                  out IntPtr ptrOfTempPtrArray,
                                                                                  out int sizeOfTempPtrArry,
                                                                                  IntPtr menuItemList);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCitemBaseHelp(IntPtr hCitemBasePtr, out IntPtr HelpDataPtr,
                                                        out IntPtr holdWstringPtr);

        /// <summary>
        /// SDCChart calls this on each source handle before running refresh or exit actions on it.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCitemBaseIsValid(IntPtr hCitemBasePtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCitemBaseIsDynamic(IntPtr hCitemBasePtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCitemBaseIsReadOnly(IntPtr hCitemBasePtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCitemBaseIsVariable(IntPtr hCitemBasePtr);

        [DllImport("SDCDll.dll")]
        public static extern void SDChCitemBaseMakeStale(IntPtr hCitemBasePtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCitemBaseDoPreEditActions(IntPtr hCitemBasePtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCitemBaseDoPostEditActions(IntPtr hCitemBasePtr);
        #endregion

        /// <summary>
        /// Returns the item's label as a managed string; on a zero handle or a failed native call
        /// the label is string.Empty.
        /// </summary>
        public static RETURNCODE GethCbaseItemLabel(IntPtr hCitemBasePtr, out string objectLabel)
        {
            RETURNCODE retVal = RETURNCODE.SUCCESS;
            IntPtr holdPtr = IntPtr.Zero;
            IntPtr labelPtr = IntPtr.Zero;

            // A zero handle skips the native call entirely and reports FAILURE.
            if (hCitemBasePtr != IntPtr.Zero)
            {
                retVal = SDChCitemBaseLabel(hCitemBasePtr, out labelPtr, out holdPtr);

                if (retVal == RETURNCODE.SUCCESS)
                {
                    // PtrToStringUni reads UTF-16 characters up to the terminating null, making a
                    // managed copy before the holder is freed.
                    objectLabel = Marshal.PtrToStringUni(labelPtr);
                }
                else
                {
                    // an error occured, pass back an empty string
                    objectLabel = string.Empty;
                }

                // release the native string holder if one was returned
                if (holdPtr != IntPtr.Zero)
                {
                    retVal = SDCGeneralInterface.SDCDeleteWStringPtr(holdPtr);
                }
            }
            else
            {
                objectLabel = string.Empty;
                retVal = RETURNCODE.FAILURE;
            }

            return retVal;
        }

        /// <summary>
        /// Same flow as GethCbaseItemLabel, using the native help text instead of the label.
        /// </summary>
        public static RETURNCODE GethCbaseItemHelp(IntPtr hCitemBasePtr, out string objectHelp)
        {
            RETURNCODE retVal = RETURNCODE.SUCCESS;
            // marshal data between native and managed code
            IntPtr holdHelpPtr = IntPtr.Zero;
            IntPtr helpPtr = IntPtr.Zero;

            // check to see if a valid hCitemBasePtr
            if (hCitemBasePtr != IntPtr.Zero)
            {
                // Both out pointers are filled by the native side; helpPtr is only read when the
                // call reports SUCCESS.
                retVal = SDChCitemBaseHelp(hCitemBasePtr, out helpPtr, out holdHelpPtr);
                if (retVal == RETURNCODE.SUCCESS)
                {
                    objectHelp = Marshal.PtrToStringUni(helpPtr);
                }
                else
                {
                    objectHelp = string.Empty;
                }

                // delete the holdHelpPtr after the marshalling against the helpPtr is complete
                retVal = SDCGeneralInterface.SDCDeleteWStringPtr(holdHelpPtr);
            }
            else
            {
                objectHelp = String.Empty;
                retVal = RETURNCODE.FAILURE;
            }

            return retVal;
        }
    }
}

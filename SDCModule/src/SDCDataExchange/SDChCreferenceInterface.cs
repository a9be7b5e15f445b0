/*
 * Declares the SDCDll.dll imports for single references and for reference lists, and adds one
 * managed wrapper that reads a reference's label and help text. GetReferenceItemLabel calls the
 * native label function and turns the returned UTF-16 pointers into strings. It then frees the two
 * separate holder pointers through SDCGeneralInterface.SDCDeleteWStringPtr, so the caller ends up
 * with only managed strings.
 */
using System;
using System.Runtime.InteropServices;
using SDCModule;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDataExchange
{
    class SDChCreferenceInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCreferenceConstruct(int deviceHandle);

        [DllImport("SDCDll.dll")]
        public static extern void SDChCreferenceDestruct(IntPtr targethCreference);

        /// <summary>
        /// Gives back two string data pointers and two holder pointers. The holders, not the data
        /// pointers, are what GetReferenceItemLabel passes to SDCDeleteWStringPtr.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCreferenceGetItemLabel(IntPtr hCreferencePtr,
                                               out IntPtr labelStringData,
                                               out bool isValidLabel,
                                               out IntPtr helpStringData,
                                               out IntPtr holdLabelStringPtr,
                                               out IntPtr holdHelpStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern int SDChCreferenceGetGroupIndex(IntPtr hCreferencePtr);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCreferenceResolveExpression(IntPtr referencePtr,
                                                  IntPtr valueVarientPtr);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCreferenceSetReference(IntPtr hCreferencePtr,
                                           UInt64 symbolID,
                                           Int32 subIndex,
                                           itemType relateItemType);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCreferenceListConstruct(IntPtr currentDevice);


        [DllImport("SDCDll.dll")]
        public static extern void SDChCreferenceListDestruct(IntPtr hCreferencListPtr);
        [DllImport("SDCDll.dll")]
        public static extern itemType SDChCreferenceListGetIType(IntPtr hCreferenceListPtr,
                                               Int32 index);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCreferenceListResolveID(IntPtr hCreferenceListPtr,
                                                  Int32 index,
                                                  ref IntPtr hCitemBasePtr);
        /// <summary>
        /// With a zero handle it returns FAILURE, empty strings and isValidLabel false, without
        /// calling native code. Otherwise both strings are read before the holders are deleted,
        /// because the data pointers are read from memory those holders keep.
        /// </summary>
        static public RETURNCODE GetReferenceItemLabel(IntPtr hCreferencePtr,
                                                   out string objectLabel,
                                                   out bool isValidLabel,
                                                   out string objectHelp)
        {
            RETURNCODE returnCode = RETURNCODE.SUCCESS;

            IntPtr holdLabelStringPtr = IntPtr.Zero;
            IntPtr holdHelpStringPtr = IntPtr.Zero;

            IntPtr labelStringData = IntPtr.Zero;
            IntPtr helpStringData = IntPtr.Zero;


            if (hCreferencePtr != IntPtr.Zero)
            {
                returnCode = SDChCreferenceGetItemLabel(hCreferencePtr, out labelStringData, out isValidLabel, out helpStringData, out holdLabelStringPtr, out holdHelpStringPtr);

                if (returnCode == RETURNCODE.SUCCESS)
                {
                    // PtrToStringUni reads up to the first null character. A zero data pointer
                    // gives null here, not an empty string.
                    objectLabel = Marshal.PtrToStringUni(labelStringData);
                    objectHelp = Marshal.PtrToStringUni(helpStringData);
                }
                else
                {
                    // A failed lookup replaces whatever the native call wrote with empty strings
                    // and isValidLabel false.
                    objectHelp = string.Empty;
                    objectLabel = string.Empty;
                    isValidLabel = false;
                }


                // Both holders are freed whether the lookup succeeded or not. If freeing the label
                // holder fails, the help holder is still freed but its result is dropped, so the
                // label failure is the code returned.
                returnCode = SDCGeneralInterface.SDCDeleteWStringPtr(holdLabelStringPtr);
                if (returnCode != RETURNCODE.SUCCESS)
                {
                    SDCGeneralInterface.SDCDeleteWStringPtr(holdHelpStringPtr);
                }
                else
                {
                    returnCode = SDCGeneralInterface.SDCDeleteWStringPtr(holdHelpStringPtr);
                }

            }
            else
            {
                // No native call is made on a zero handle, so there are no holders to free.
                objectHelp = string.Empty;
                objectLabel = string.Empty;
                isValidLabel = false;
                returnCode = RETURNCODE.FAILURE;
            }
            return returnCode;
        }

    }
}

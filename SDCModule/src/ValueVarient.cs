using System;
using System.Runtime.InteropServices;

using SDCModule.SDCDataExchange;

namespace SDCModule
{
    /// <summary>
    /// Static helpers that copy values out of a native value variant into managed strings.
    /// </summary>
    class ValueVarient
    {
        #region Shortcut Properties

        public ValueVarientType ValueVarientType { get; set; }
        #endregion

        public ValueUnion ValueVarientValue;

        #region External DLL Visibility
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCCValueVarientConstruct();

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCCValueVarientDestruct(IntPtr valueVarientPtr);

        [DllImport("SDCDll.dll")]
        public static extern ValueVarientType SDCCValueVarientGetValueType(IntPtr valueVarientPtr);


        // this function will return a point to a string that is formatted as the if it were an int or an enumeration
        // USE THIS FUNCTION INJUST ABOUT ALL CASES!)
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCCValueVarientGetFormattedIntConstValue(IntPtr valueVarientPtr, ref IntPtr holdCStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCCValueVarientGetFormattedVeryLongValue(IntPtr valueVarientPtr, ref IntPtr holdCStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCCValueVarientGetFormattedFloatConstValue(IntPtr valueVarientPtr, ref IntPtr holdCStringPtr);


        [DllImport("SDCDll.dll")]
        protected static extern IntPtr SDCCValueVarientGetStringValue(IntPtr valueVarientPtr);

        [DllImport("SDCDll.dll")]
        protected static extern IntPtr SDCCValueVarientGetWideStringValue(IntPtr valueVarientPtr);

        [DllImport("SDCDll.dll")]
        public static extern uint SDCCValueVarientGetVariableSymbolID(IntPtr valueVarientPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDCCValueVarientIsValid(IntPtr valueVarientPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDCCValueVarientIsZero(IntPtr valueVarientPtr);
        #endregion

        /// <summary>
        /// Returns an empty string for a zero variant pointer, or when the native call gives back
        /// no text. The holder returned through holdCStringPtr is released in both branches.
        /// </summary>
        public static string GetFormattedIntConstValue(IntPtr valueVarientPtr)
        {
            string retVal = string.Empty;
            if (valueVarientPtr == IntPtr.Zero)
            {
                return retVal;
            }

            IntPtr holdStrPtr = IntPtr.Zero;
            IntPtr strPtr = IntPtr.Zero;

            // call the native code so the value can be retrieved
            strPtr = SDCCValueVarientGetFormattedIntConstValue(valueVarientPtr, ref holdStrPtr);
            if (strPtr != IntPtr.Zero)
            {
                // The copy is taken before the holder is released on the next line.
                retVal = Marshal.PtrToStringUni(strPtr);
                // delete the memory from the holder
                SDCGeneralInterface.SDCDeleteCString(holdStrPtr);
            }
            else
            {
                if (holdStrPtr != IntPtr.Zero)
                {
                    SDCGeneralInterface.SDCDeleteCString(holdStrPtr);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same contract as GetFormattedIntConstValue, for very long values.
        /// </summary>
        public static string GetFormattedVeryLongValue(IntPtr valueVarientPtr)
        {
            string retVal = string.Empty;
            if (valueVarientPtr == IntPtr.Zero)
            {
                return retVal;
            }

            IntPtr holdStrPtr = IntPtr.Zero;
            IntPtr strPtr = IntPtr.Zero;

            // call the native code so the value can be retrieved
            strPtr = SDCCValueVarientGetFormattedVeryLongValue(valueVarientPtr, ref holdStrPtr);
            if (strPtr != IntPtr.Zero)
            {
                retVal = Marshal.PtrToStringUni(strPtr);
                // delete the memory from the holder
                SDCGeneralInterface.SDCDeleteCString(holdStrPtr);
            }
            else
            {
                if (holdStrPtr != IntPtr.Zero)
                {
                    SDCGeneralInterface.SDCDeleteCString(holdStrPtr);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same contract as GetFormattedIntConstValue, for float values.
        /// </summary>
        public static string GetFormattedFloatConstValue(IntPtr valueVarientPtr)
        {
            string retVal = string.Empty;
            if (valueVarientPtr == IntPtr.Zero)
            {
                return retVal;
            }

            IntPtr holdStrPtr = IntPtr.Zero;
            IntPtr strPtr = IntPtr.Zero;

            // call the native code so the value can be retrieved
            strPtr = SDCCValueVarientGetFormattedFloatConstValue(valueVarientPtr, ref holdStrPtr);
            if (strPtr != IntPtr.Zero)
            {
                retVal = Marshal.PtrToStringUni(strPtr);
                // delete the memory from the holder
                SDCGeneralInterface.SDCDeleteCString(holdStrPtr);
            }
            else
            {
                if (holdStrPtr != IntPtr.Zero)
                {
                    SDCGeneralInterface.SDCDeleteCString(holdStrPtr);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns a string copy of the char* stored in the ValueVarientPtr
        /// </summary>
        /// <param name="valueVarientPtr">Native pointer to a ValueVarient</param>
        /// <returns>String from ValueVarientPtr.ValueUnion.CharPtrValue</returns>
        public static string GetAnsiString(IntPtr valueVarientPtr)
        {
            // Returns an empty string for a zero variant pointer or when no text is stored. The
            // native buffer is passed to SDCDeleteWchartArray after copying, even when it is zero.
            string retVal = string.Empty;
						if (valueVarientPtr == IntPtr.Zero)
            {
                return retVal;
            }
            // make a hold for the native pointer
            IntPtr nativePtr = SDCCValueVarientGetStringValue(valueVarientPtr);
            // check the native ptr for valid memory
            if (nativePtr != IntPtr.Zero)
            {
                retVal = Marshal.PtrToStringUni(nativePtr);
            }
            // regardless of whether or not there was something in the native pointer, clean it up
            SDCGeneralInterface.SDCDeleteWchartArray(nativePtr);

            return retVal;
        }

        /// <summary>
        /// Returns a string copy of the wchar_t* stored in the ValueVarientPtr
        /// </summary>
        /// <param name="valueVarientPtr">Native pointer to the ValueVarient</param>
        /// <returns>String from ValueVarientPtr.ValueUnion.WcharPtrValue</returns>
        public static string GetUnicodeString(IntPtr valueVarientPtr)
        {
            // Returns an empty string for a zero variant pointer or when no text is stored. This
            // method does not free the native buffer.
            string retVal = string.Empty;
						if (valueVarientPtr == IntPtr.Zero)
            {
                return retVal;
            }
            // make a hold for the native pointer
            IntPtr nativePtr = SDCCValueVarientGetWideStringValue(valueVarientPtr);
            // check the native ptr for valid memory
            if (nativePtr != IntPtr.Zero)
            {
                // Only this method trims leading and trailing white space. GetAnsiString returns
                // its text untrimmed.
                retVal = Marshal.PtrToStringUni(nativePtr);
            }
            // NOTE:
            // there is no need to delete the memory returned as the SDChCparseMgr will handle that

            return retVal.Trim();
        }
    }
}

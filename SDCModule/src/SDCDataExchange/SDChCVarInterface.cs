/*
 * Wraps native SDCDll calls that read and edit a variable handle. It turns the native strings,
 * enum lists and index lists they return into trimmed managed strings, EnumData lists and string
 * lists. Each wrapper follows the same pattern: it rejects a zero handle, calls the native
 * function with out or ref pointers, copies the text or values with Marshal, and then passes the
 * native holder or array to a delete call. Some wrappers build on others.
 * hCVarGeneralGetValueString uses hCVarGetValidDisplayValueString, hCVarGeneralGetBitEnumValue
 * uses GethCEnumDataList, and IsInputCharValid uses hCVarGetEditFormatInfo to decide which typed
 * characters an edit field accepts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    public partial class SDChCVarInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsChanged(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsWriteOnly(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsConfig(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsLocal(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsNumeric(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsPassword(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsSigned(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsUnsigned(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsLoopWarningVariable(IntPtr hCVarPtr);

        /// <summary>
        /// Returns a format type code and writes the limits into maxChars and decimalLimit. It also
        /// hands back two pointers: the wide format text in the first pointer slot and a holder in
        /// the second, which hCVarGetEditFormatInfo deletes after copying the text.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern int SDChCVarGetEditFormatInfo(IntPtr hCvarPtr, ref int maxChars
                                                        , ref int decimalLimit, ref IntPtr wstringDataPtr, ref IntPtr holdWStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarGetEditValueString(IntPtr hCVarPtr, ref IntPtr wstringDataPtr, ref IntPtr holdWStringPtr);

        /// <summary>
        /// On SUCCESS, stringDataPtr points at the unit text, and wstringPtr is the holder that
        /// hCVarGetUnitString deletes afterwards.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCVarGetUnitString(IntPtr hCVarPtr, ref IntPtr stringDataPtr, ref IntPtr wstringPtr);

        [DllImport("SDCDll.dll")]
        public static extern uint SDChCVarGetUnitVariableID(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern instanceDataState SDChCVarGetDataState(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern uint SDChCVarGetWAORelationID(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern int SDChCVarGetWriteStatus(IntPtr hCVarPtr);

        /// <summary>
        /// There is no return code, so callers test stringDataPtr for zero to learn whether a value
        /// came back.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarGetValidDisplayValueString(IntPtr hCVarPtr, out IntPtr stringDataPtr, out IntPtr holdWStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCVarDoRefreshActions(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarGetAttributeClass(IntPtr hCVarPtr, ref IntPtr hCattrClassPtr);

        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarSetDisplayUIntValue(IntPtr hCVarPtr, uint valueToSet);

        [DllImport("SDCDll.dll")]
        public static extern int SDChCVarSetDisplayUIntValueWithErrorCode(IntPtr hCVarPtr, uint valueToSet);

        [DllImport("SDCDll.dll")]
        public static extern int SDChCVarSetDisplayValueString(IntPtr hCVarPtr, [MarshalAs(UnmanagedType.LPWStr)] string editValue);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCVarSetWaveformPointValueString(IntPtr hCVarPtr
                                                                , [MarshalAs(UnmanagedType.LPWStr)] string editValue);

        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarSetWriteStatus(IntPtr hCVarPtr, int newStatus);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarCancelIt(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern variableType SDChCVarVariableType(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern uint SDChCVarVariableSize(IntPtr hCVarPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCBitEnumProcureString(IntPtr hCBitEnumPtr, uint stringMask
                                                                                , out IntPtr targetStringDataPtr, out IntPtr holdWstringPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCBitEnumGetDisplayBoolValue(IntPtr hCBitEnumPtr, uint valueMask);

        [DllImport("SDCDll.dll")]
        public static extern uint SDChCBitEnumGetDisplayUIntValue(IntPtr hCbitEnumPtr);

        [DllImport("SDCDll.dll")]
        public static extern void SDChCBitEnumSetDisplayIntValue(IntPtr hCBitEnumPtr, int setValue, uint valueMask);

        [DllImport("SDCDll.dll")]
        public static extern void SDChCBitEnumIsDiagnosticClass(IntPtr hCBitEnumPtr, ref bool isDiagnosticClass);

        /// <summary>
        /// On success, StringArrayPtr is a native array of StringArraySize string pointers, and
        /// hCenumListPtr is the list released through SDCDeletehCEnumList.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCEnumProcureStringList(IntPtr hCEnumPtr, out IntPtr StringArrayPtr
                                                                                , out int StringArraySize, out IntPtr hCenumListPtr);

        /// <summary>
        /// enumDataArray holds enumDataArraySize records of three ints each: a value, a description
        /// string pointer and a help string pointer, read in that order by GethCEnumDataList.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCEnumProcureDataList(IntPtr hCEnumPtr, out IntPtr enumDataArray
                                                                                , out int enumDataArraySize, out IntPtr hCenumListPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCEnumProcureValue(IntPtr hCEnumPtr, [MarshalAs(UnmanagedType.LPWStr)] string enumString
                                                                                , out uint currentIndex);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeletehCEnumList(IntPtr hCenumListPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteTriadList(IntPtr triadListPtr);

        /// <summary>
        /// The return value is the wide string pointer the caller reads and then frees;
        /// GethCindexDisplayValue also overwrites its by-ref pointer with this result.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCindexGetDisplayValue(IntPtr hCindexPtr, ref IntPtr indexStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern itemType SDChCindexGetIndexSubType(IntPtr hCindexPtr);

        /// <summary>
        /// holdTempArrayPtr is the pointer array copied into a list, and holdCStringArrayPtr is the
        /// storage released with SDCDeleteCStringArray.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCindexGetAllIndexStringArray(IntPtr hCindexPtr, ref IntPtr holdTempArrayPtr
                                                                                , ref IntPtr holdCStringArrayPtr, ref int stringArraySize);

        /// <summary>
        /// Uses the same three-int record layout as SDChCEnumProcureDataList; triadListPtr is
        /// released through SDCDeleteTriadList.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCindexGetAllIndexDataArray(IntPtr hCindexPtr, out IntPtr enumDataArray
                                                                                , out int enumDataArraySize, out IntPtr triadListPtr);

        /// <summary>
        /// Returns the trimmed unit text, or an empty string for a zero handle or a failed native
        /// call.
        /// </summary>
        public static string hCVarGetUnitString(IntPtr hCVarPtr)
        {
            if (hCVarPtr == IntPtr.Zero)
                return string.Empty;

            IntPtr stringPtr = IntPtr.Zero;
            IntPtr holdWstringPtr = IntPtr.Zero;
            string unitsString = string.Empty;

            // PtrToStringUni makes a managed copy first, so the holder can be deleted right after
            // without losing the text.
            if (SDChCVarGetUnitString(hCVarPtr, ref stringPtr, ref holdWstringPtr) == RETURNCODE.SUCCESS)
            {
                unitsString = Marshal.PtrToStringUni(stringPtr);
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }
            else if (holdWstringPtr != IntPtr.Zero)
            {
                // A failed call may still hand back a holder, so it is freed whenever it is
                // non-zero.
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }
            return unitsString.Trim();
        }

        /// <summary>
        /// Returns the trimmed display value, or an empty string for a zero handle or a zero text
        /// pointer; any holder is freed in both cases.
        /// </summary>
        public static string hCVarGetValidDisplayValueString(IntPtr hCVarPtr)
        {
            IntPtr stringPtr = IntPtr.Zero;
            IntPtr holdWstringPtr = IntPtr.Zero;
            string targetValueString = string.Empty;

            if (hCVarPtr != IntPtr.Zero)
            {
                SDChCVarGetValidDisplayValueString(hCVarPtr, out stringPtr, out holdWstringPtr);

                if (stringPtr != IntPtr.Zero)
                {
                    targetValueString = Marshal.PtrToStringUni(stringPtr);
                    SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
                }
                else if (holdWstringPtr != IntPtr.Zero)
                {
                    SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
                }
            }

            return targetValueString.Trim();
        }

        /// <summary>
        /// For a zero handle, all outputs stay 0 or empty and 0 is returned, so callers always get
        /// defined values.
        /// </summary>
        public static int hCVarGetEditFormatInfo(IntPtr hCvarPtr, out int maxChars, out int decimalLimit, out string editFormat)
        {
            maxChars = 0;
            decimalLimit = 0;
            editFormat = string.Empty;

            if (hCvarPtr == IntPtr.Zero)
                return 0;

            IntPtr wstringPtr = IntPtr.Zero;
            IntPtr holdCstringPtr = IntPtr.Zero;
            int formatType = 0;

            // The text is copied from the first pointer before the second pointer, the holder, is
            // deleted below.
            formatType = SDChCVarGetEditFormatInfo(hCvarPtr, ref maxChars, ref decimalLimit, ref holdCstringPtr, ref wstringPtr);
            editFormat = Marshal.PtrToStringUni(holdCstringPtr);

            SDCGeneralInterface.SDCDeleteWStringPtr(wstringPtr);

            return formatType;
        }

        /// <summary>
        /// Reads the edit value text the same way as the display value: an empty string for a zero
        /// handle or no text, and the holder is freed on both paths.
        /// </summary>
        public static string hCVarGetEditValueString(IntPtr hCVarPtr)
        {
            string targetString = string.Empty;
            if (hCVarPtr == IntPtr.Zero)
                return targetString;

            IntPtr holdWstringPtr = IntPtr.Zero;
            IntPtr stringPtr = IntPtr.Zero;

            SDChCVarGetEditValueString(hCVarPtr, ref stringPtr, ref holdWstringPtr);
            if (stringPtr != IntPtr.Zero)
            {
                targetString = Marshal.PtrToStringUni(stringPtr);
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }
            else if (holdWstringPtr != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }

            return targetString.Trim();
        }

        /// <summary>
        /// Builds the text shown for a variable in three steps. It takes the valid display value,
        /// cuts it to the declared size for ASCII and packed ASCII variables, masks it for password
        /// variables, and finally trims it. For example, an ASCII variable of size 8 whose display
        /// string is "ABCDEFGHIJ" yields "ABCDEFGH", and a password value "abc" yields "***".
        /// </summary>
        public static string hCVarGeneralGetValueString(IntPtr hCVarPtr)
        {
            string holdString = string.Empty;

            if (hCVarPtr != IntPtr.Zero)
            {
                holdString = SDChCVarInterface.hCVarGetValidDisplayValueString(hCVarPtr);
            }

            // A null handle returns empty text before any type query runs.
            if (hCVarPtr == IntPtr.Zero)
                return holdString;

            // The type query runs only after the null check above, so a zero handle never reaches
            // the native type or size calls.
            variableType varType = SDChCVarInterface.SDChCVarVariableType(hCVarPtr);
            if (varType == variableType.vT_PackedAscii || varType == variableType.vT_Ascii)
            {
                // The cut happens only when the size is smaller than the length, so shorter text
                // is left as is. It runs before Trim, so leading spaces count toward the size.
                if ((int)SDChCVarInterface.SDChCVarVariableSize(hCVarPtr) < holdString.Length)
                {
                    holdString = holdString.Substring(0, (int)SDChCVarInterface.SDChCVarVariableSize(hCVarPtr));
                }
            }

            if (varType == variableType.vT_Password)
            {
                // Every character, spaces included, becomes '*', so the mask has the length of the
                // untrimmed value.
                holdString = new String('*', holdString.Length);
            }

            return holdString.Trim();
        }

        /// <summary>
        /// Fetches the enum entries and the current bit value of a bit enum handle. The return code
        /// comes only from the list fetch, and bitEnumValue is read for any non-zero handle even if
        /// that fetch failed. A zero handle gives FAILURE, a null list and 0.
        /// </summary>
        public static RETURNCODE hCVarGeneralGetBitEnumValue(IntPtr hCbitEnumPtr, out List<EnumData> enumDataList, out UInt32 bitEnumValue)
        {
            RETURNCODE returnCode = RETURNCODE.FAILURE;
            enumDataList = null;
            bitEnumValue = 0;

            if (hCbitEnumPtr != IntPtr.Zero)
            {
                returnCode = SDChCVarInterface.GethCEnumDataList(hCbitEnumPtr, out enumDataList);
                bitEnumValue = SDChCVarInterface.SDChCBitEnumGetDisplayUIntValue(hCbitEnumPtr);
            }

            return returnCode;
        }

        /// <summary>
        /// Decides whether a typed character, given as a UTF-16 code in charInNumber, may enter a
        /// variable's edit field. It first filters the character by the variable's edit format.
        /// Then, when no text is selected, it applies the maximum length and, for floats, the
        /// single dot or exponent rule and the decimal limit. A zero handle, or a format type that
        /// no branch tests, rejects every character.
        /// </summary>
        public static bool IsInputCharValid(IntPtr hCVarPtr, int charInNumber, string editText, int inputIndex, bool isSelected)
        {
            bool isAllowed = false;

            if (hCVarPtr != IntPtr.Zero)
            {
                string inputCharStr = new String((char)charInNumber, 1);
                int max_length = 0;
                int decimal_limit = 0;
                string edit_format = string.Empty;
                // The native format code is mapped to an SDCTextType; only the types tested below
                // admit any character.
                int wFormatType = SDChCVarInterface.hCVarGetEditFormatInfo(hCVarPtr
                                                                , out max_length, out decimal_limit, out edit_format);
                SDCTextType formatType = SDCGeneralInterface.SDCCFormatTypeToControlType(wFormatType);

                if (formatType == SDCTextType.PES_ALL)
                {
                    isAllowed = true;
                }
                else if (formatType == SDCTextType.PES_NUM_UNSIGNEDINT)
                {
                    // Backspace ('\b') is accepted in every numeric, date and time branch, so
                    // deleting is not blocked by the format filter.
                    if (((charInNumber >= '0') && (charInNumber <= '9')) || (charInNumber == '\b'))
                    {
                        isAllowed = true;
                    }
                }
                else if (formatType == SDCTextType.PES_NUM_INT)
                {
                    if (((charInNumber >= '0') && (charInNumber <= '9'))
                        || (charInNumber == '\b') || (charInNumber == '-'))
                    {
                        isAllowed = true;
                    }
                }
                else if (formatType == SDCTextType.PES_NUM_HEX)
                {
                    // 'X' and 'x' let a "0x" prefix be typed; this filter does not check where
                    // they appear.
                    if (((charInNumber >= '0') && (charInNumber <= '9'))
                        || (charInNumber == '\b')
                        || ((charInNumber >= 'A') && (charInNumber <= 'F'))
                        || ((charInNumber >= 'a') && (charInNumber <= 'f'))
                        || (charInNumber == 'X') || (charInNumber == 'x'))
                    {
                        isAllowed = true;
                    }
                }
                else if (formatType == SDCTextType.PES_NUM_FLOAT)
                {
                    // '+', '-', 'E' and 'e' make exponent forms such as -1.5e+3 typeable.
                    if (((charInNumber >= '0') && (charInNumber <= '9')) || (charInNumber == '.') || (charInNumber == '\b')
                        || (charInNumber == '-') || (charInNumber == '+')
                        || (charInNumber == 'E') || (charInNumber == 'e'))
                    {
                        isAllowed = true;
                    }
                }
                else if (formatType == SDCTextType.PES_DATE) //'/' is included
                {
                    if (((charInNumber >= '0') && (charInNumber <= '9')) || (charInNumber == '/') || (charInNumber == '\b'))
                    {
                        isAllowed = true;
                    }
                }
                else if (formatType == SDCTextType.PES_TIME_FMT) //':' , 'A', 'P', 'M' is included
                {
                    if (((charInNumber >= '0') && (charInNumber <= '9')) || (charInNumber == ':') || (charInNumber == 'A')
                        || (charInNumber == 'P') || (charInNumber == 'M') || (charInNumber == '\b')
                        || (charInNumber == 'a') || (charInNumber == 'p') || (charInNumber == 'm')
                        || (charInNumber == ' '))
                    {
                        isAllowed = true;
                    }
                }
                else if (formatType == SDCTextType.PES_24TIME_FMT)
                {
                    if (((charInNumber >= '0') && (charInNumber <= '9')) || (charInNumber == ':') || (charInNumber == '\b'))
                    {
                        isAllowed = true;
                    }
                }

                // When isSelected is true, the length and decimal rules below are skipped
                // entirely.
                if (isAllowed && !isSelected)
                {
                    // Only printable ASCII (0x20 to 0x7E) counts against the limit, so backspace
                    // still passes at full length. For example, with max_length 5 and editText
                    // "12345", '6' is rejected because 5 > 4.
                    if ((max_length > 0) && (charInNumber >= 0x20) && (charInNumber <= 0x7E) && (editText.Length > (max_length - 1)) && !isSelected)
                    {
                        isAllowed = false;
                    }

                    if ((formatType == SDCTextType.PES_NUM_FLOAT) && !isSelected && (decimal_limit > 0))
                    {
                        int indexOfDot = editText.IndexOf('.');
                        int indexOfE = editText.IndexOf("e", StringComparison.CurrentCultureIgnoreCase);

                        // Once either a dot or an exponent is present, neither can be typed again.
                        // With "1e5", typing '.' is refused, and with "2.5", typing 'E' is
                        // refused.
                        if (inputCharStr.Equals(".") || inputCharStr.Equals("e", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (indexOfDot >= 0 || indexOfE >= 0)
                                isAllowed = false;
                        }

                        if ((charInNumber >= '0') && (charInNumber <= '9') && (decimal_limit > 0))
                        {
                            // Counts the characters from the dot, or from the e, to the end of
                            // editText. With decimal_limit 2, "3.14" already has 2 digits after
                            // the dot, so another digit is refused, while "3.1" still allows one.
                            if ((indexOfDot > 0) && (((editText.Length - indexOfDot - 1) >= decimal_limit))
                                || (indexOfE > 0) && ((editText.Length - indexOfE - 1) >= decimal_limit))
                            {
                                isAllowed = false;
                            }
                        }
                    }
                }
            }

            return isAllowed;
        }

        /// <summary>
        /// Returns the trimmed string for stringmask from a bit enum handle. targetString is empty
        /// on failure, and a zero handle gives FAILURE. When a holder came back, the result of
        /// deleting it replaces the procure result as the return value.
        /// </summary>
        public static RETURNCODE hCBitEnumProcureString(IntPtr hCBitEnumPtr, uint stringmask, out string targetString)
        {
            RETURNCODE returnCode = RETURNCODE.SUCCESS;
            IntPtr holdWstringPtr = IntPtr.Zero;
            IntPtr stringPtr = IntPtr.Zero;

            if (hCBitEnumPtr != IntPtr.Zero)
            {
                returnCode = SDChCBitEnumProcureString(hCBitEnumPtr, stringmask, out stringPtr, out holdWstringPtr);
                if (returnCode == RETURNCODE.SUCCESS)
                {
                    targetString = Marshal.PtrToStringUni(stringPtr).Trim();
                }
                else
                {
                    targetString = string.Empty;
                }

                if (holdWstringPtr != IntPtr.Zero)
                {
                    returnCode = SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
                }
            }
            else
            {
                targetString = string.Empty;
                returnCode = RETURNCODE.FAILURE;
            }

            return returnCode;
        }

        /// <summary>
        /// Copies the enum's native string pointer array into a list of trimmed strings. A zero
        /// entry is stored as an empty string, so list indices match the native order. A successful
        /// call with no entries returns SUCCESS with a null list. Past the handle check, the
        /// temporary pointer array and the enum list are freed on every path, after all strings
        /// have been copied.
        /// </summary>
        public static RETURNCODE GetEnumStringList(IntPtr hCEnumPtr, out List<string> targetEnumStringList)
        {
            targetEnumStringList = null;     //enumarator string list
            if (hCEnumPtr == IntPtr.Zero)
                return RETURNCODE.FAILURE;

            RETURNCODE returnCode = RETURNCODE.SUCCESS;
            IntPtr holdTempArrayPtr = IntPtr.Zero;
            IntPtr cStringArrayPtr = IntPtr.Zero;
            int iStringArraySize = 0;
            List<IntPtr> tempIntPtrList = null;

            returnCode = SDChCVarInterface.SDChCEnumProcureStringList(hCEnumPtr, out holdTempArrayPtr, out iStringArraySize, out cStringArrayPtr);
            // The size check keeps CopyPtrArrayToPtrList from running on an empty result.
            if (returnCode == RETURNCODE.SUCCESS && iStringArraySize > 0)
            {
                returnCode = SDCGeneralInterface.CopyPtrArrayToPtrList(out tempIntPtrList, holdTempArrayPtr, iStringArraySize);
                if (returnCode == RETURNCODE.SUCCESS)
                {
                    targetEnumStringList = new List<string>();

                    foreach (IntPtr ptrString in tempIntPtrList)
                    {
                        if (ptrString != IntPtr.Zero)
                        {
                            targetEnumStringList.Add(Marshal.PtrToStringUni(ptrString).Trim());
                        }
                        else
                        {
                            targetEnumStringList.Add(string.Empty);
                        }
                    }
                }
            }

            SDCGeneralInterface.SDCDeleteTempPtrArray(holdTempArrayPtr);

            SDChCVarInterface.SDCDeletehCEnumList(cStringArrayPtr);

            return returnCode;
        }

        /// <summary>
        /// Turns the native enum data records into EnumData items. Each record is three consecutive
        /// ints: the value, a description string pointer and a help string pointer. For example, a
        /// size of 2 copies 6 ints, and entry 1 reads indices 3, 4 and 5. A zero string pointer
        /// leaves that EnumData string at its default. A zero handle returns SUCCESS with a null
        /// list, and a failure or a size of 0 also leaves the list null.
        /// </summary>
        public static RETURNCODE GethCEnumDataList(IntPtr hCEnumPtr, out List<EnumData> targetEnumDataList)
        {
            targetEnumDataList = null;      //enumarator data list
            RETURNCODE returnCode = RETURNCODE.SUCCESS;

            if (hCEnumPtr != IntPtr.Zero)
            {
                IntPtr enumDataArrayPtr = IntPtr.Zero;
                IntPtr targetVoidPtrList = IntPtr.Zero;
                int iEnumDataArraySize = 0;
                returnCode = SDChCVarInterface.SDChCEnumProcureDataList(hCEnumPtr, out enumDataArrayPtr, out iEnumDataArraySize, out targetVoidPtrList);

                if (returnCode == RETURNCODE.SUCCESS && iEnumDataArraySize > 0)
                {
                    int[] tempValueArray = new int[iEnumDataArraySize * 3];
                    // Copies size times 3 ints, one triple per entry, so the loop below can index
                    // by i * 3.
                    Marshal.Copy(enumDataArrayPtr, tempValueArray, 0, (iEnumDataArraySize * 3));

                    targetEnumDataList = new List<EnumData>(iEnumDataArraySize);

                    EnumData enumDataStructure;
                    for (int i = 0; i < iEnumDataArraySize; i++)
                    {
                        enumDataStructure = new EnumData();

                        // The int is reinterpreted as unsigned, so a stored -1 becomes 4294967295.
                        enumDataStructure.EnumValue = (UInt32)tempValueArray[i * 3];

                        if (tempValueArray[(i * 3) + 1] != 0)
                        {
                            // The int is cast to IntPtr and read as a wide string.
                            enumDataStructure.DescriptionString = Marshal.PtrToStringUni((IntPtr)tempValueArray[(i * 3) + 1]).Trim();
                        }

                        if (tempValueArray[(i * 3) + 2] != 0)
                        {
                            enumDataStructure.HelpString = Marshal.PtrToStringUni((IntPtr)tempValueArray[(i * 3) + 2]).Trim();
                        }

                        targetEnumDataList.Add(enumDataStructure);
                    }
                }

                // Both native blocks are released after the strings have been copied, whether or
                // not the fetch succeeded.
                SDCGeneralInterface.SDCDeleteTempValueArray(enumDataArrayPtr);
                SDChCVarInterface.SDCDeletehCEnumList(targetVoidPtrList);
            }
            return returnCode;
        }

        /// <summary>
        /// Gives the trimmed display text of an index handle, or an empty string for a zero handle
        /// or a zero result. The returned pointer is copied first and then passed to
        /// SDCDeleteWStringPtr.
        /// </summary>
        public static void GethCindexDisplayValue(IntPtr hCindexPtr, out string indexString)
        {
            IntPtr holdCstringPtr = IntPtr.Zero;
            indexString = string.Empty;

            if (hCindexPtr == IntPtr.Zero)
            {
                return;
            }

            holdCstringPtr = SDChCindexGetDisplayValue(hCindexPtr, ref holdCstringPtr);
            if (holdCstringPtr != IntPtr.Zero)
            {
                indexString = Marshal.PtrToStringUni(holdCstringPtr).Trim();
                 SDCGeneralInterface.SDCDeleteWStringPtr(holdCstringPtr);
            }
        }

        /// <summary>
        /// Index version of GetEnumStringList. A zero handle gives FAILURE and a null list, and the
        /// string storage is released with SDCDeleteCStringArray rather than the enum list delete.
        /// </summary>
        public static RETURNCODE GethCindexStringList(IntPtr hCindexPtr, out List<string> enumList)
        {
            enumList = null;        //enumarator string list
            RETURNCODE returnCode = RETURNCODE.FAILURE;
            if (hCindexPtr == IntPtr.Zero)
                return returnCode;

            IntPtr holdTempArrayPtr = IntPtr.Zero;
            IntPtr holdcStringArrayPtr = IntPtr.Zero;
            int iStringArraySize = 0;
            List<IntPtr> tempIntPtrList = null;

            returnCode = SDChCindexGetAllIndexStringArray(hCindexPtr, ref holdTempArrayPtr
                                                                                , ref holdcStringArrayPtr, ref iStringArraySize);

            if (returnCode == RETURNCODE.SUCCESS)
            {
                returnCode = SDCGeneralInterface.CopyPtrArrayToPtrList(out tempIntPtrList, holdTempArrayPtr, iStringArraySize);
                if (returnCode == RETURNCODE.SUCCESS)
                {
                    enumList = new List<string>();

                    foreach (IntPtr ptrString in tempIntPtrList)
                    {
                        if (ptrString != IntPtr.Zero)
                        {
                            enumList.Add(Marshal.PtrToStringUni(ptrString).Trim());
                        }
                        else
                        {
                            enumList.Add(string.Empty);
                        }
                    }
                }
            }

            SDCGeneralInterface.SDCDeleteTempPtrArray(holdTempArrayPtr);
            SDCGeneralInterface.SDCDeleteCStringArray(holdcStringArrayPtr);

            return returnCode;
        }


        /// <summary>
        /// Index version of GethCEnumDataList. It uses the same three-int record layout and leaves
        /// a null list in the same cases, but releases its strings' list with SDCDeleteTriadList.
        /// </summary>
        public static RETURNCODE GethCindexDataList(IntPtr hCindexPtr, out List<EnumData> targetEnumDataList)
        {
            targetEnumDataList = null;      //enumarator data list
            RETURNCODE returnCode = RETURNCODE.SUCCESS;

            if (hCindexPtr != IntPtr.Zero)
            {
                IntPtr enumDataArrayPtr = IntPtr.Zero;
                IntPtr targetTriadPtrList = IntPtr.Zero;
                int iEnumDataArraySize = 0;
                returnCode = SDChCindexGetAllIndexDataArray(hCindexPtr, out enumDataArrayPtr, out iEnumDataArraySize, out targetTriadPtrList);

                if (returnCode == RETURNCODE.SUCCESS && iEnumDataArraySize > 0)
                {
                    int[] tempValueArray = new int[iEnumDataArraySize * 3];
                    Marshal.Copy(enumDataArrayPtr, tempValueArray, 0, (iEnumDataArraySize * 3));

                    targetEnumDataList = new List<EnumData>(iEnumDataArraySize);

                    EnumData enumDataStructure;
                    for (int i = 0; i < iEnumDataArraySize; i++)
                    {
                        enumDataStructure = new EnumData();

                        enumDataStructure.EnumValue = (UInt32)tempValueArray[i * 3];

                        if (tempValueArray[(i * 3) + 1] != 0)
                        {
                            enumDataStructure.DescriptionString = Marshal.PtrToStringUni((IntPtr)tempValueArray[(i * 3) + 1]).Trim();
                        }

                        if (tempValueArray[(i * 3) + 2] != 0)
                        {
                            enumDataStructure.HelpString = Marshal.PtrToStringUni((IntPtr)tempValueArray[(i * 3) + 2]).Trim();
                        }

                        targetEnumDataList.Add(enumDataStructure);
                    }
                }

                SDCGeneralInterface.SDCDeleteTempValueArray(enumDataArrayPtr);
                SDChCVarInterface.SDCDeleteTriadList(targetTriadPtrList);
            }
            return returnCode;
        }
    }
}

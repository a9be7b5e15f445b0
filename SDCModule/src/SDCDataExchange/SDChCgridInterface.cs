/*
 * Declares the managed entry points into SDCDll.dll, grouped into static classes by the kind of
 * native object each handle points to, plus a few managed helpers. Handles are opaque IntPtr
 * values that one call returns and the next call takes. For a grid, the vector list gives an array
 * and a count, each vector gives a column list, and each column list gives its size and its
 * elements. Text comes back as raw UTF-16 pointers that callers read with Marshal.PtrToStringUni,
 * except where a BStr or string is marshalled directly. The label helper combines a lookup by
 * variable ID with a fallback by item type.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// Callbacks invoked from the native library.
    /// </summary>
    public class SDChCallBacksInterface
    {
        /// <summary>
        /// Refreshes comm status and device status whenever the native side reports variable
        /// solving; both arguments are ignored.
        /// </summary>
        public static void ValidateVariableSolvingCallback(string excuteVar, int functionCase)
        {
            SDCModule.SDCInstance.SetCommAndStatus();
        }

        /// <summary>
        /// Screen messages from the native side are ignored.
        /// </summary>
        public static void UIScreenDisplayCallback(int color, string text)
        {
            return;
        }
    }
    public partial class SDChCVarInterface
    {
        /// <summary>
        /// The 64-bit handling word is written through the out parameter; callers treat it as a bit
        /// set, as the grid does with its own handling query.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarHandling")]
        public static extern RETURNCODE SDChCVarHandling(IntPtr hCvarPtr, out UInt64 handling);

        /// <summary>
        /// A bool return with no MarshalAs is marshalled as a 4-byte Win32 BOOL, the same as the
        /// explicit UnmanagedType.Bool used on the value-validity queries below.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarIsValid")]
        public static extern bool SDChCVarIsValid(IntPtr hCvarPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarClearSolved")]
        public static extern void SDChCVarClearSolved(IntPtr hCvarPtr);

        /// <summary>
        /// EntryPoint binds the managed name SDCChCVarGetAllocatedValue to the native
        /// SDChCVarGetAllocatedValue. message is passed by ref, so the caller's value goes in and
        /// the native side can replace it.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarGetAllocatedValue")]
        public static extern IntPtr SDCChCVarGetAllocatedValue(IntPtr hCvarPtr, ref IntPtr message);

        /// <summary>
        /// The BStr return is marshalled into a managed string and freed by the runtime.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarGetUnitString")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SDChCVarGetUnitString(IntPtr hCvarPtr);

        /// <summary>
        /// Gives the count used to bound the index passed to SDChCVarGetUnitItemArrayElement.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarGetUnitItemArraySize")]
        public static extern RETURNCODE SDChCVarGetUnitItemArraySize(IntPtr hCvarPtr, out int arraySize);

        /// <summary>
        /// descPtr and helpPtr come back as raw pointers, so the caller converts them. The
        /// marshaller neither copies nor frees the text.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarGetUnitItemArrayElement")]
        public static extern RETURNCODE SDChCVarGetUnitItemArrayElement(IntPtr hCvarPtr, int index, out UInt32 enum_value, out IntPtr descPtr, out IntPtr helpPtr);

        /// <summary>
        /// An IntPtr return is not freed by the marshaller, unlike the BStr return of
        /// SDChCVarGetUnitString; the caller reads the text from the pointer.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarGetValueAsString")]        
        public static extern IntPtr SDChCVarGetValueAsString(IntPtr hCvarPtr);

        /// <summary>
        /// bitMask selects which bit of the variable's value is checked for validity.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarIsValidBit")]
        public static extern bool SDChCVarIsValidBit(IntPtr hCvarPtr, UInt32 bitMask);

        /// <summary>
        /// The RETURNCODE is marshalled as a 32-bit unsigned value.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarSetNumberCached")]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern RETURNCODE SDChCVarSetNumberCached(IntPtr hCvarPtr, IntPtr valueVarientPtr);

        /// <summary>
        /// The DllImport default CharSet is Ansi, so str is passed as an ANSI char*, not as UTF-16
        /// like the text read back elsewhere.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVarSetStringCached")]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern RETURNCODE SDChCVarSetStringCached(IntPtr hCvarPtr, string str);
    }
    
    public partial class SDChCcollectionInterface
    {
        /// <summary>
        /// Pairs with SDChCcollectionGetMemberListElement; valid indexes run from 0 to
        /// memberListSize minus 1.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCcollectionGetMemberListSize")]
        public static extern RETURNCODE SDChCcollectionGetMemberListSize(IntPtr hCcollectionPtr, out int memberListSize);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCcollectionGetMemberListElement")]
        public static extern IntPtr SDChCcollectionGetMemberListElement(IntPtr hCcollectionPtr, int index);

        /// <summary>
        /// The image, graph and chart default references are each returned as a raw pointer through
        /// an out parameter, with the status as the result.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCcollectionGetDefaultImageRef")]
        public static extern RETURNCODE SDChCcollectionGetDefaultImageRef(IntPtr hCcollectionPtr,  out IntPtr defaultImagePtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCcollectionGetDefaultGraphRef")]
        public static extern RETURNCODE SDChCcollectionGetDefaultGraphRef(IntPtr hCcollectionPtr,  out IntPtr defaultGraphPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCcollectionGetDefaultChartRef")]
        public static extern RETURNCODE SDChCcollectionGetDefaultChartRef(IntPtr hCcollectionPtr,  out IntPtr defaultChartPtr);
    }

    public class SDChCvariableGroupInterface
    {
        /// <summary>
        /// The image, graph and chart symbol IDs are returned directly as uint, with no status
        /// code.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCvariableGroupGetImageSymbolID")]
        public static extern uint SDChCvariableGroupGetImageSymbolID(IntPtr hCvariableGroupPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCvariableGroupGetGraphSymbolID")]
        public static extern uint SDChCvariableGroupGetGraphSymbolID(IntPtr hCvariableGroupPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCvariableGroupGetChartSymbolID")]
        public static extern uint SDChCvariableGroupGetChartSymbolID(IntPtr hCvariableGroupPtr);

        /// <summary>
        /// The power-cycle flag is returned as a uint, not a bool, so callers compare it with zero.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCvariableGroupGetIsPowerCycle")]
        public static extern uint SDChCvariableGroupGetIsPowerCycle(IntPtr hCvariableGroupPtr);
    }
    
    public class SDChCVariableValueInterface
    {
        /// <summary>
        /// The variableType enum is returned by value as its underlying integer.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVariableValueGetVariableTypeVal")]
        public static extern variableType SDChCVariableValueGetVariableTypeVal(IntPtr hCdatavalueVarientPtr);

        /// <summary>
        /// The date text is passed as an ANSI string under the default CharSet.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVariableValueSetDateValue")]
        public static extern void SDChCVariableValueSetDateValue(IntPtr currentValueVarient, string value);

        /// <summary>
        /// The second argument gives the size of the value data that the native check works on.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCVariableValueAsWStringIsValid")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SDChCVariableValueAsWStringIsValid(IntPtr hCdatavalueVarientPtr, int hCdataValueSize);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCVariableValueIsValid")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SDChCVariableValueIsValid(IntPtr hCdatavalueVarientPtr, int hCdataValueSize);

        /// <summary>
        /// A null pointer gives an empty string instead of null.
        /// </summary>
        public static string GetStringBufferValue(IntPtr hCdatavalueVarientPtr)
        {
            // Marshal.PtrToStringUni returns null for IntPtr.Zero, so this check is what turns a
            // missing buffer into string.Empty.
            if (hCdatavalueVarientPtr == IntPtr.Zero)
            {
                return string.Empty;
            }
            else
            {
                // Reads UTF-16 characters up to the first null character.
                return Marshal.PtrToStringUni(hCdatavalueVarientPtr);
            }
        }
    }

    public partial class SDChCitemBaseInterface
    {
        /// <summary>
        /// A zero ID makes SDChCitemBaseGetLabel skip the variable-label lookup and go straight to
        /// the item-type fallback.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCitemBaseGetItemID")]
        public static extern UInt32 SDChCitemBaseGetItemID(IntPtr hCitemBasePtr);

        /// <summary>
        /// Tries the variable label by item ID first. If there is no ID or that lookup fails, it
        /// falls back to the collection or variable-list label by item type. Other types return
        /// FAILURE with an empty label.
        /// </summary>
        public static RETURNCODE SDChCitemBaseGetLabel(IntPtr currentDevice, IntPtr hCitemBasePtr, out string label)
        {
            RETURNCODE rc = RETURNCODE.SUCCESS;
            IntPtr labelPtr = IntPtr.Zero;
            label = string.Empty;
            // id is unsigned, so the test below only excludes zero.
            uint id = SDChCitemBaseGetItemID(hCitemBasePtr);
            if (id > 0)
            {
                // The result is assigned to rc inside the condition. If the lookup fails, rc keeps
                // that failure code until the switch below overwrites it.
                if ((rc = SDCVarInterface.SDCVariableGetLabel(currentDevice, id, out labelPtr)) == RETURNCODE.SUCCESS)
                {
                    if (labelPtr != IntPtr.Zero)
                    {
                        label = Marshal.PtrToStringUni(labelPtr);
                    }
                    // Returns SUCCESS even when the label pointer is null, leaving label empty.
                    return rc;
                }
            }
            // With a zero item pointer, the result is either the initial SUCCESS (when id was 0)
            // or the variable lookup's failure code, and label stays empty in both cases.
            if (hCitemBasePtr != IntPtr.Zero)
            {
                // The type query decides which native label getter applies. Both getters return
                // the label through an out pointer.
                switch (SDChCitemBaseInterface.SDChCitemBaseGetType(hCitemBasePtr))
                {
                    case itemType.iT_Collection:
                        rc = SDChCcollectionInterface.SDChCcollectionGetLabel(hCitemBasePtr, out labelPtr);
                        break;
                    case itemType.iT_VariableList:
                        rc = SDCStructInterface.SDChCvariableListGetLabel(hCitemBasePtr, out labelPtr);
                        break;
                    default:
                        rc = RETURNCODE.FAILURE;
                        break;
                }
                // A SUCCESS that comes with a null pointer leaves label as string.Empty rather
                // than null.
                if (rc == RETURNCODE.SUCCESS && labelPtr != IntPtr.Zero)
                {
                    label = Marshal.PtrToStringUni(labelPtr);
                }
            }
            return rc;
        }
    }

    public class SDChCarrayElementInterface
    {
        /// <summary>
        /// The index is returned through an out parameter with a status code, while the value and
        /// bit mask below come back directly.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCarrayElementGetIndex")]
        public static extern RETURNCODE SDChCarrayElementGetIndex(IntPtr hCarrayElementPtr, out uint index);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCarrayElementGetValue")]
        public static extern uint SDChCarrayElementGetValue(IntPtr hCarrayElementPtr);

        /// <summary>
        /// The help string and the display buffer are raw pointers with no status code; a caller
        /// can read them with GetStringBufferValue, which maps zero to an empty string.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCarrayElementGetHelpString")]        
        public static extern IntPtr SDChCarrayElementGetHelpString(IntPtr hCarrayElementPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCarrayElementGetDisplayBuffer")]
        public static extern IntPtr SDChCarrayElementGetDisplayBuffer(IntPtr hCarrayElementPtr);

        /// <summary>
        /// The count is written only through the out parameter; the result carries the status.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCarrayElementGetCount")]
        public static extern RETURNCODE SDChCarrayElementGetCount(IntPtr hCarrayElementPtr, out uint count);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCarrayElementGetBitMask")]
        public static extern uint SDChCarrayElementGetBitMask(IntPtr hCarrayElementPtr);
    }
    public class SDChCgraphInteface
    {
        /// <summary>
        /// The items list is a raw pointer to an array whose element count comes back in
        /// dataFormatListSize.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgraphGetItemsList")]
        public static extern RETURNCODE SDChCgraphGetItemsList(IntPtr hCgraphPtr, out IntPtr dataFormatList, out int dataFormatListSize);

        /// <summary>
        /// Each key-point query returns the size as a UInt32 and its unit as a raw string pointer.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgraphGetKeyPointX")]
        public static extern RETURNCODE SDChCgraphGetKeyPointX(IntPtr hCgraphPtr, out UInt32 width, out IntPtr widthUnit);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCgraphGetKeyPointY")]
        public static extern RETURNCODE SDChCgraphGetKeyPointY(IntPtr hCgraphPtr, out UInt32 height, out IntPtr heightUnit);
    }

    public class SDChCboundDataInterface
    {
    }

    public class SDChCDrawingItemInterface
    {
        /// <summary>
        /// C# long is 64 bits, so the native result is read as a 64-bit value.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCDrawingItemGetData")]
        public static extern long SDChCDrawingItemGetData(IntPtr hCdrawingItemPtr);
    }

    public class SDChCboundDataArrayElementInterface
    {
        /// <summary>
        /// The three predicates classify a bound-data element as a BLOB, a drawing-item list or an
        /// XY data list.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCboundDataArrayElementIsItemBLOB")]
        public static extern bool SDChCboundDataArrayElementIsItemBLOB(IntPtr hCboundDataArrayElementPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCboundDataArrayElementIsItemDrawingItemList")]
        public static extern bool SDChCboundDataArrayElementIsItemDrawingItemList(IntPtr hCboundDataArrayElementPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCboundDataArrayElementIsItemXyDataList")]
        public static extern bool SDChCboundDataArrayElementIsItemXyDataList(IntPtr hCboundDataArrayElementPtr);
    }

        /// <summary>
        /// SDCDrawGrid.InitialGridData calls these in order: vector list, then a vector element per
        /// index, its column list, the list's size and each column element, and the vector's header
        /// string.
        /// </summary>
        public class SDChCgridInterface
    {
        /// <summary>
        /// The height and width are indexes into the SDCMacro size tables, not pixels.
        /// SDCDrawGrid.FillSize substitutes 4 when either query does not return SUCCESS.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetHeight")]
        public static extern RETURNCODE SDChCgridGetHeight(IntPtr hCgridPtr, out UInt32 height);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetWidth")]
        public static extern RETURNCODE SDChCgridGetWidth(IntPtr hCgridPtr, out UInt32 width);

        /// <summary>
        /// Callers preset the out value to the DISPLAY bit and test the WRITE bit of the result to
        /// decide whether a cell dialog is editable.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetHandling")]
        public static extern RETURNCODE SDChCgridGetHandling(IntPtr hCgridPtr, out UInt64 handling);

        /// <summary>
        /// SDCDrawGrid keeps its gd_Vertical default when this call does not return SUCCESS.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetOrient")]
        public static extern RETURNCODE SDChCgridGetOrient(IntPtr hCgridPtr, out GridOrient orient);

        /// <summary>
        /// Returns the vector array handle and its count. Each element is read with
        /// SDChCgridGetGridVectorListElement, not by stepping through the array in managed code.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetVectorList")]
        public static extern RETURNCODE SDChCgridGetVectorList(IntPtr hCgridPtr, out IntPtr hCvectorPtrArray, out int hCvectorArraySize);

        /// <summary>
        /// Takes a single vector obtained from SDChCgridGetGridVectorListElement.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetGridColumnList")]
        public static extern IntPtr SDChCgridGetGridColumnList(IntPtr hCvectorPtr);
        
        /// <summary>
        /// The size is the direct int result, with no status code, and bounds the index of
        /// SDChCgridGetGridColumnListElement.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetGridColumnListSize")]        
        public static extern int SDChCgridGetGridColumnListSize(IntPtr hCgridColumnListPtr);

        /// <summary>
        /// index ranges from 0 to SDChCgridGetGridColumnListSize minus 1.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetGridColumnListElement")]        
        public static extern IntPtr SDChCgridGetGridColumnListElement(IntPtr hCgridColumnListPtr, int index);    

        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetType")]        
        public static extern char SDChCgridGetType(IntPtr hCgridColumnListPtr);
        

        /// <summary>
        /// The first argument is the vector array from SDChCgridGetVectorList, not a single vector.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetGridVectorListElement")]        
        public static extern IntPtr SDChCgridGetGridVectorListElement(IntPtr hCvectorPtr, int index);
        
        /// <summary>
        /// Returns a raw UTF-16 pointer for the vector's header; SDCDrawGrid treats a zero pointer
        /// as an empty header.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgridGetHeaderString")]        
        public static extern IntPtr SDChCgridGetHeaderString(IntPtr hCvectorPtr);
        
    }
    
    public class SDChCcodingInterface
    {
        /// <summary>
        /// The actions come back as a pointer to an array of action handles, with the element count
        /// in hCactionArraySize.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCcodingGetActions")]
        public static extern RETURNCODE SDChCcodingGetActions(IntPtr currentDevice, IntPtr hCcodingPtr, out IntPtr hCactionPtrArray, out int hCactionArraySize);
    }    

    public partial class SDChCmenuInterface
    {
        /// <summary>
        /// The menu items come back the same way as an array pointer and a count. The current
        /// device handle is passed along with the menu.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCmenuGetItemList")]        
        public static extern RETURNCODE SDChCmenuGetItemList(IntPtr currentDevice, IntPtr hCmenuItemPtr, out IntPtr hCmenuItemPtrArray, out int hCmenuItemArraySize);
    }

    public class SDChCmenuItemInterface
    {
        /// <summary>
        /// The reference is returned directly as a UInt32, with no status code.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCmenuItemGetMenuItemReference")]
        public static extern UInt32 SDChCmenuItemGetMenuItemReference(IntPtr hCmenuItemPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCmenuItemGetMenuQualifier")]
        public static extern menuItemQualifier SDChCmenuItemGetMenuQualifier(IntPtr hCmenuItemPtr);
    }

    public class SDChCAxisInterface
    {
        /// <summary>
        /// The scaling factor and base value are 32-bit floats written through out parameters, with
        /// the status as the result.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCAxisGetScalingFactor")]
        public static extern RETURNCODE SDChCAxisGetScalingFactor(IntPtr hCaxisPtr, out float scaleFactor);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCAxisGetBaseValue")]
        public static extern RETURNCODE SDChCAxisGetBaseValue(IntPtr hCaxisPtr, out float lowRange);

        /// <summary>
        /// With the default Ansi CharSet, the out string is converted from a native char* by the
        /// marshaller, which takes ownership of the native buffer.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCAxisGetUnitString")]
        public static extern RETURNCODE SDChCAxisGetUnitString(IntPtr currentDevice, IntPtr hCaxisPtr, out string unitString);
    }

    public class SDChCgroupInterface
    {
        /// <summary>
        /// The power-cycle value is returned as a pointer through the out parameter, not as a
        /// number.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgroupGetIsPowerCyclePtr")]
        public static extern RETURNCODE SDChCgroupGetIsPowerCyclePtr(IntPtr hCreferenceListPtr, out IntPtr valuePtr);

        /// <summary>
        /// The group's references come back as a list pointer and a count.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCgroupGetItemList")]
        public static extern RETURNCODE SDChCgroupGetItemList(IntPtr currentDevice, IntPtr hCgroupPtr, out IntPtr referenceListPtr, out int referenceListSize);
    }

    public class SDChCcommStatusInterface
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so managed code cannot check whether the native
        /// initialization succeeded.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "InitializeFunctionPointers_CommStatus")]
        public static extern void InitializeFunctionPointers_CommStatus();

        /// <summary>
        /// Same out-and-free pattern as the extended device status: allocateSize is reported for
        /// the later free.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCcommStatusValue")]
        public static extern RETURNCODE SDChCcommStatusValue(IntPtr currentDevice, out IntPtr commStatusArray, out int commStatusBitCount, out int allocateSize);
    }    
}

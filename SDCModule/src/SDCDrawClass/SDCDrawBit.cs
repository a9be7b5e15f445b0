/*
 * Draws one bit of a bit-enumerated variable as a Set/Clear entry. The native item comes from
 * GetItem and the bit from GetIndex, which the class hands to native calls as the mask or bit
 * index for reading, writing, change detection and help. The class has no fields of its own.
 * FillSelf may set SymbolID, which Update then matches against incoming update requests.
 */
using System;
using SDCModule.SDCDataExchange;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawBit : SDCDrawBase
    {
        #region DLL Import
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool SDCDrawBitIsBitValueChanged(IntPtr hCBitEnumPtr, int bitValueMask);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDCDrawBitGetHelp(IntPtr hCVarPtr, int bitValueMask, out IntPtr wstringHoldPtr);
        #endregion

        #region Constructors
        public SDCDrawBit(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_bit, parentDrawBase)
        { }
        #endregion

        #region Methods
        /// <summary>
        /// Only a non-zero symbol ID is stored, so passing 0 keeps the current SymbolID. The method
        /// returns 1 and ignores the history and tree pointer.
        /// </summary>
        public override int FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            if (selfSymbolID != 0)
            {
                SymbolID = selfSymbolID; 
            }

            return 1;
        }

        public override void StaleDynamics()
        {
            IntPtr hCbaseItemPtr = GetItem();
            // Marks the item stale only when it is a valid dynamic variable that has no pending
            // write, has no local change, is not write-only and is not already stale. Items with a
            // pending write or a local change are left untouched.
            if (SDChCitemBaseInterface.SDChCitemBaseIsValid(hCbaseItemPtr)
                && SDChCitemBaseInterface.SDChCitemBaseIsDynamic(hCbaseItemPtr)
                && (SDChCVarInterface.SDChCVarGetDataState(hCbaseItemPtr) != instanceDataState.IDS_NEEDS_WRITE)
                && (!(SDChCVarInterface.SDChCVarIsChanged(hCbaseItemPtr)))
                && (!(SDChCVarInterface.SDChCVarIsWriteOnly(hCbaseItemPtr)))
                && (SDChCVarInterface.SDChCVarGetDataState(hCbaseItemPtr) != instanceDataState.IDS_STALE))
            {
                SDChCitemBaseInterface.SDChCitemBaseMakeStale(hCbaseItemPtr);
            }
        }
        
        public override string GetLabel()
        {
            string label = string.Empty;
            if (GetItem() != IntPtr.Zero)
            {
                // For the bit style, the label is the bit-enum string at DDItemIndex; any other
                // style falls back to the item's own label. A zero GetItem leaves the label empty.
                if (this.DisplayType == menuItemDrawingStyles.mds_bit)
                {
                    SDChCVarInterface.hCBitEnumProcureString(this.ItemBaseData, (UInt32)this.DDItemIndex, out label);
                }
                else
                {
                    SDChCitemBaseInterface.GethCbaseItemLabel(this.ItemBaseData, out label);
                }
            }
            return label.Trim();


        }

        public override string GetHelp()
        {
            string retValue = string.Empty;
            IntPtr hCVarPtr = GetItem();
            int intValueMask = GetIndex();
            IntPtr HoldPtr = IntPtr.Zero;
            // The native call returns the help text pointer and a holder in HoldPtr. The text is
            // copied into a managed string before the holder is deleted.
            IntPtr hCBupdate = SDCDrawBit.SDCDrawBitGetHelp(hCVarPtr,intValueMask,out HoldPtr);
            if (hCBupdate != IntPtr.Zero)
            {
                retValue = Marshal.PtrToStringUni(hCBupdate);
            }
            if (HoldPtr != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteWStringPtr(HoldPtr);
            }
            return retValue.Trim();
        }

        public override PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_WNDENUM;
        }

        public bool IsDiagnosticClass()
        {
            bool isDiagnostic = false;
            IntPtr hCAttributePtr = IntPtr.Zero;
            SDChCVarInterface.SDChCVarGetAttributeClass(GetItem(), ref hCAttributePtr);

            if (hCAttributePtr != IntPtr.Zero)
            {
                IntPtr hCbitStringPtr = IntPtr.Zero;
                SDChCAttributeInterface.SDChCAttributeProcure(hCAttributePtr, ref hCbitStringPtr);
                if (hCbitStringPtr != IntPtr.Zero)
                {
                    UInt64 bitString = 0;
                    SDChCPrimativeInterface.SDChCbitStringGetBitString(hCbitStringPtr, ref bitString);
                    // Only bit 0 of the attribute class bit string counts: 0x5 gives true and 0x4
                    // gives false. A missing attribute or bit string also gives false.
                    if ((bitString & 1UL) != 0)
                    {
                        isDiagnostic = true;
                    }
                }
            }
            return isDiagnostic;
        }

        public override string GetDisplayValue()
        {
            IntPtr hCitem = GetItem();
            string displayValue;
            displayValue = ReadValue() ? "Set" : "Clear";

            return displayValue;
        }

        public override bool IsDataBaseDisplayValueChanged()
        {
            IntPtr hCitem = GetItem();
            bool isChanged = false;
            // Only bit-enumerated variables are checked; other types and a zero item report no
            // change. GetIndex is passed as the bit mask.
            if (hCitem != IntPtr.Zero && SDChCVarInterface.SDChCVarVariableType(hCitem) == variableType.vT_BitEnumerated)
            {
                isChanged = SDCDrawBitIsBitValueChanged(hCitem, GetIndex());
            }

            return isChanged;
        }

        public bool ReadValue()
        {
            IntPtr hCitem = GetItem();
            int bitIndex = GetIndex();

            return SDChCVarInterface.SDChCBitEnumGetDisplayBoolValue(hCitem, (uint)bitIndex);
        }

        public override bool Update(UpdateType updateType, int symbolID)
        {
            bool isSucceedOrFailed = false;
            // An ID of -1 matches any drawable. Any other ID must equal this item's SymbolID, or
            // the update is refused with false.
            if ((symbolID != this.SymbolID) && (symbolID != -1))
            {
                return false;
            }

            isSucceedOrFailed = TriggerUpdate(updateType, symbolID);

            return isSucceedOrFailed;
        }

        public void WriteValue(bool isBitOn)
        {
            IntPtr tempItem = GetItem();
            int tempValue = 0;
            // An on bit writes the GetIndex value itself and an off bit writes 0, both at position
            // GetIndex: with index 4, on writes 4 and off writes 0. The variable's write status is
            // then set to 1.
            if(isBitOn)
            {
                tempValue = GetIndex();
            }
            else
            {
                tempValue = 0;
            }
            SDChCVarInterface.SDChCBitEnumSetDisplayIntValue(tempItem, tempValue, (uint)GetIndex());
            SDChCVarInterface.SDChCVarSetWriteStatus(tempItem, 1);
        }
        #endregion
    }
}

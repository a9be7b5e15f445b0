/*
 * Draws a constant text entry. FillRelative resolves a reference expression into a temporary
 * native value variant. If the value is a valid narrow or wide string, it keeps the text in
 * ConstString; otherwise it stores a fixed placeholder text, and GetLabel shows ConstString. The
 * entry's size is fixed at 1 by 1, it has no dynamic data to mark stale, and it offers the string
 * context menu.
 */
using System;
using SelreFen.IO.Log;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawString : SDCDrawBase
    {
        #region Public Fields
        public string ConstString;

        #endregion

        #region Constructors
        public SDCDrawString(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_constString, parentDrawBase)
        {
            ConstString = String.Empty;
        }
        #endregion

        #region Methods
        public override int FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            int result;
            // A selfSymbolID of 0 leaves SymbolID as it was; the method returns 1 either way.
            if (selfSymbolID != 0)
            {
                SymbolID = selfSymbolID;
            }
            result = 1;

            return result;
        }

        public override void FillSize()
        {
            LeafData objectLocation = this.ObjectLocation;
            objectLocation.DrawSize.xPoint = 1;
            objectLocation.DrawSize.yPoint = 1;
            this.ObjectLocation = objectLocation;
        }

        public override UInt32 FillRelative(IntPtr referencePtr)
        {
            // The variant is native and is destroyed at the end on every path, after its text has
            // been copied into ConstString.
            IntPtr tempValueVarientPtr = ValueVarient.SDCCValueVarientConstruct();
            // SymbolID is reset here and not changed again, so the method returns 0.
            this.SymbolID = 0;
            if (SDChCreferenceInterface.SDChCreferenceResolveExpression(referencePtr, tempValueVarientPtr) == RETURNCODE.SUCCESS)
            {
                // The same placeholder text is stored whenever the expression does not resolve,
                // the value is not a string type, or the string value is invalid.
                if (ValueVarient.SDCCValueVarientGetValueType(tempValueVarientPtr) == ValueVarientType.isString ||
                    ValueVarient.SDCCValueVarientGetValueType(tempValueVarientPtr) == ValueVarientType.isWideString)
                {
                    if (ValueVarient.SDCCValueVarientIsValid(tempValueVarientPtr))
                    {
                        if (ValueVarient.SDCCValueVarientGetValueType(tempValueVarientPtr) == ValueVarientType.isString)
                        {
                            this.ConstString = ValueVarient.GetAnsiString(tempValueVarientPtr);
                        }
                        else
                        {
                            this.ConstString = ValueVarient.GetUnicodeString(tempValueVarientPtr);
                        }
                    }
                    else
                    {
                        this.ConstString = "UNRESOLVED CONSTANT STRING";
                    }
                }
                else
                {
                    this.ConstString = "UNRESOLVED CONSTANT STRING";
                }
            }
            else
            {
                this.ConstString = "UNRESOLVED CONSTANT STRING";
            }
            ValueVarient.SDCCValueVarientDestruct(tempValueVarientPtr);

            return SymbolID;
        }

        public override void StaleDynamics()
        {
            ;
        }

        public override string GetLabel()
        {
            return ConstString;
        }

        public override PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_STRING;
        }
        #endregion
    }
}

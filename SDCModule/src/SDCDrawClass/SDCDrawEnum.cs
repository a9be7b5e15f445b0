using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// Draws an enumerated variable: its current value shown as the label of the chosen entry.
    /// </summary>
    public class SDCDrawEnum : SDCDrawBase
    {
        public SDCDrawEnum(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_enum, parentDrawBase)
        {
        }

        /// <summary>
        /// The label of the current entry; empty for a missing item.
        /// </summary>
        public override string GetDisplayValue()
        {
            IntPtr hItem = GetItem();
            string value = string.Empty;

            if (hItem != IntPtr.Zero)
            {
                value = SDChCVarInterface.hCVarGetValidDisplayValueString(hItem);
            }
            return value.Trim();
        }

        public override Int32 FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            if (selfSymbolID != 0)
            {
                SymbolID = selfSymbolID;
            }
            return 1;
        }

        public override PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_WNDENUM;
        }

        public override void StaleDynamics()
        {
            // Same rule as for variables: only dynamic values with no pending change go stale.
            IntPtr hItem = GetItem();

            if (SDChCitemBaseInterface.SDChCitemBaseIsValid(hItem)
                && SDChCitemBaseInterface.SDChCitemBaseIsDynamic(hItem)
                && SDChCVarInterface.SDChCVarGetDataState(hItem) != instanceDataState.IDS_NEEDS_WRITE
                && !SDChCVarInterface.SDChCVarIsChanged(hItem)
                && !SDChCVarInterface.SDChCVarIsWriteOnly(hItem)
                && SDChCVarInterface.SDChCVarGetDataState(hItem) != instanceDataState.IDS_STALE)
            {
                SDChCitemBaseInterface.SDChCitemBaseMakeStale(hItem);
            }
        }

        public override bool Update(UpdateType updateType, Int32 symbolID)
        {
            if (symbolID != SymbolID && symbolID != -1)
            {
                return false;
            }
            if (!SDChCitemBaseInterface.SDChCitemBaseIsVariable(GetItem()))
            {
                return false;
            }
            return TriggerUpdate(updateType, symbolID);
        }
    }
}

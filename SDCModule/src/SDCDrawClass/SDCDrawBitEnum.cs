/*
 * Draws a bit-enumerated variable as a layout whose DrawList children are redrawn when its value
 * changes. It sizes itself one row taller than its menu contents and marks its variable stale
 * under the same conditions as SDCDrawBit. In Update, it runs native refresh actions before
 * redrawing itself and its children.
 */
using System;
using System.Windows;
using SelreFen.IO.Log;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawBitEnum : SDCDrawLayout
    {
        #region Constructors
        public SDCDrawBitEnum(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_bitenum, parentDrawBase)
        { }
        #endregion

        #region Methods
        public override void StaleDynamics()
        {
            IntPtr hCbaseItemPtr = GetItem();
            if (SDChCitemBaseInterface.SDChCitemBaseIsValid(hCbaseItemPtr)
                && SDChCitemBaseInterface.SDChCitemBaseIsDynamic(hCbaseItemPtr)
                && (SDChCVarInterface.SDChCVarGetDataState(hCbaseItemPtr) != instanceDataState.IDS_NEEDS_WRITE)
                && (!SDChCVarInterface.SDChCVarIsChanged(hCbaseItemPtr))
                && (!SDChCVarInterface.SDChCVarIsWriteOnly(hCbaseItemPtr))
                && (SDChCVarInterface.SDChCVarGetDataState(hCbaseItemPtr) != instanceDataState.IDS_STALE))
            {
                SDChCitemBaseInterface.SDChCitemBaseMakeStale(hCbaseItemPtr);
            }
        }

        public override string GetDisplayValue()
        {
            IntPtr hCitem = GetItem();
            string displayValue = string.Empty;
            displayValue = SDChCVarInterface.hCVarGetValidDisplayValueString(hCitem);
            return displayValue;
        }

        public override void FillSize()
        {
            MenuSize();
            // MenuSize sets the size first, then one row is added to the height, so a height of 3
            // becomes 4. The local copy is assigned back so the change reaches ObjectLocation.
            LeafData objectLocation = ObjectLocation;
            objectLocation.DrawSize.yPoint = objectLocation.DrawSize.yPoint + 1;
            ObjectLocation = objectLocation;
        }

        public override PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_WNDENUM;
        }

        public override bool Update(UpdateType updateType, int symbolID)
        {
            if ((symbolID != this.SymbolID) && (symbolID != -1))
            {
                return false;
            }
            bool isSucceedOrFailed = false;
            RETURNCODE result = RETURNCODE.FAILURE;
            IntPtr hCbaseItemPtr = IntPtr.Zero;

            // Items that are not variables report success without any update.
            if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(GetItem()))
            {
                hCbaseItemPtr = GetItem();
            }
            else
            {
                return true;
            }

            // UPDATE_ADD_DEVICE passes both checks, so it triggers the update twice, the second
            // time after the refresh actions.
            if ((updateType == UpdateType.UPDATE_STRUCTURE) || (updateType == UpdateType.UPDATE_ADD_DEVICE))
            {
                TriggerUpdate(updateType, symbolID);
            }

            if ((updateType == UpdateType.UPDATE_ONE_VALUE) || (updateType == UpdateType.UPDATE_ADD_DEVICE))
            {
                // If the native refresh actions fail, the method returns false before any redraw.
                // Children get -1, so their own symbol check accepts the update.
                result = SDChCVarInterface.SDChCVarDoRefreshActions(hCbaseItemPtr);
                if (result != RETURNCODE.SUCCESS)
                {
                    return false;
                }
                TriggerUpdate(updateType, symbolID);
                foreach (SDCDrawBase drawElement in this.DrawList)
                {
                    drawElement.Update(updateType, -1);
                }
                isSucceedOrFailed = true;
            }

            return isSucceedOrFailed;
        }
        #endregion
    }
}

/*
 * Draws an edit-display item by looking up its native item through GetItem and forwarding work to
 * it. Pre- and post-edit actions run with IsInAction raised for the length of the native call. The
 * edit and display member lists come back as pointer lists. IsDataBaseDisplayValueChanged reports
 * whether the native item has changed.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawEditDisplay : SDCDrawBase
    {
        public SDCDrawEditDisplay(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_edDisp, parentDrawBase)
        { }

        public override RETURNCODE DoPreEditActions()
        {
            IntPtr itemPtr = GetItem();
            RETURNCODE ret = RETURNCODE.FAILURE;
            if (itemPtr != IntPtr.Zero)
            {
                // IsInAction is true only while the native pre-edit call runs. It is cleared again
                // before the result is returned.
                IsInAction = true;
                ret = SDChCitemBaseInterface.SDChCitemBaseDoPreEditActions(itemPtr);
                IsInAction = false;   
            }
            return ret;
        }
        public override RETURNCODE DoPostEditActions()
        {
            IntPtr itemPtr = GetItem();
            RETURNCODE ret = RETURNCODE.FAILURE;
            if (itemPtr != IntPtr.Zero)
            {
                IsInAction = true;
                ret = SDChCitemBaseInterface.SDChCitemBaseDoPostEditActions(itemPtr);
                IsInAction = false;   
            }
            return ret;
        }
        /// <summary>
        /// editList is null and the result is FAILURE when there is no native item. Otherwise both
        /// come from the native list query.
        /// </summary>
        public RETURNCODE GetEditList(out List<IntPtr> editList)
        {
            IntPtr itemPtr = GetItem(); 
            RETURNCODE ret = RETURNCODE.FAILURE;
            editList = null;
            if (itemPtr != IntPtr.Zero)
            {
                ret = SDChCeditDisplayInterface.hCeditDisplayAquireEditList(itemPtr, out editList);
            }
            return ret;
        }
        public RETURNCODE GetDisplayList (out List<IntPtr> displayList)
        {
            IntPtr itemPtr = GetItem(); 
            RETURNCODE ret = RETURNCODE.FAILURE;
            displayList = null;
            if (itemPtr != IntPtr.Zero)
            {
                ret = SDChCeditDisplayInterface.hCeditDisplayAquireDisplayList(itemPtr, out displayList);
            }
            return ret;
        }
        /// <summary>
        /// Only stores a non-zero symbol ID and reads nothing from the device. It returns 1 for any
        /// input.
        /// </summary>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory,IntPtr updateMenuTreePtr)
        {
            if (selfSymbolID != 0)
                SymbolID = selfSymbolID;
            return 1;
        }

        public override void StaleDynamics()
        {
        }

        public override bool IsDataBaseDisplayValueChanged()
        {
            IntPtr itemPtr = GetItem();
            // The && chain checks the item type before SDChCeditDisplayIsChanged is called, so the
            // change query only ever sees an edit-display item.
            return (itemPtr != IntPtr.Zero  && 
                    SDChCitemBaseInterface.SDChCitemBaseGetType(itemPtr) == itemType.iT_EditDisplay && 
                    SDChCeditDisplayInterface.SDChCeditDisplayIsChanged(itemPtr));
        }

    }
}

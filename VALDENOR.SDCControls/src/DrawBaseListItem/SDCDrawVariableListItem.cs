/*
 * A list item stands for a variable draw element. It shows the label as head text, the value
 * without its unit as tail text and the unit as separate unit text. Update picks a structure
 * refresh, a value refresh or both from the update type. Only the value refresh runs the element's
 * refresh actions before rereading the value. Tapping opens a read-only display form for read-only
 * real-time elements, and otherwise the edit form. A confirmed edit refreshes the list.
 */
using System;
using System.Windows.Forms;

using VALDENOR.Windows.Helper;
using VALDENOR.SDCControls.Forms;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.UI.Components;

namespace VALDENOR.SDCControls.DrawBaseListItem
{
    public class SDCDrawVariableListItem : SDCDrawBaseListItem
    {
        public SDCDrawVariableListItem(SDCDrawVariable baseData)
            : this()
        {
            ddDrawData = baseData;
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // UPDATE_BOTH runs the structure refresh and then the value refresh, so the
                // refresh actions already run when the item is built.
                Update(UpdateType.UPDATE_BOTH, -1);
            }
        }

        protected SDCDrawVariableListItem() : base()
        {
            
        }

        public override bool Update(UpdateType updateType, int symbolID)
        {
            bool retValue = false;
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // UPDATE_STRUCTURE runs only the first block and UPDATE_ONE_VALUE only the second.
                // UPDATE_BOTH runs both in this order, and any other type changes nothing. The
                // result is false in every case.
                if (updateType == UpdateType.UPDATE_BOTH || updateType == UpdateType.UPDATE_STRUCTURE)
                {
                    UpdateStructure();
                }

                if (updateType == UpdateType.UPDATE_BOTH || updateType == UpdateType.UPDATE_ONE_VALUE)
                {
                    UpdateOneValue();    
                }
            }
            return retValue;
        }

        /// <summary>
        /// UpdateStructure does not check ddDrawData for null or disposal. It relies on Update
        /// having done so before calling it.
        /// </summary>
        protected void UpdateStructure()
        {
            HeadText = ddDrawData.GetLabel();

            SDCDrawVariable tempDF = ddDrawData as SDCDrawVariable;
            // An element that is not an SDCDrawVariable gets its full display value as tail text,
            // and UnitText keeps whatever it held before.
            if (tempDF != null)
            {
                TailText = tempDF.GetDisplayValueWithoutUnit();
                UnitText = tempDF.GetUnit();
            }
            else
            {
                TailText = ddDrawData.GetDisplayValue();    
            }
            UpdateHighlight();
        }

        protected void UpdateOneValue()
        {
            // The tail and unit text change only when the refresh actions succeed. On failure the
            // old text stays, but the highlight is still recomputed.
            if (ddDrawData.DoRefreshActions() == RETURNCODE.SUCCESS)
            {
                SDCDrawVariable tempDF = ddDrawData as SDCDrawVariable;
                if (tempDF != null)
                {
                    TailText = tempDF.GetDisplayValueWithoutUnit();
                    UnitText = tempDF.GetUnit();
                }
                else
                {
                    TailText = ddDrawData.GetDisplayValue();
                }
            }
            UpdateHighlight();
        }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // Read-only real-time elements only get a display form and no list refresh. Any
                // other element goes through RunEditForm, and the list refreshes only on
                // DialogResult.OK.
                if (ddDrawData.IsReadOnlyRealTime())
                {
                    using (SDCDrawDisplayForm frm = new SDCDrawDisplayForm(ddDrawData))
                    {
                        if (frm.InitialForm())
                        {
                            frm.ShowDialog();
                        }
                    }
                }
                else
                {
                    if (RunEditForm()== DialogResult.OK)
						        UpdateList();						
                }
                    
            }
        }

        /// <summary>
        /// Releases the resources used by the control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            // The element reference is cleared on both dispose paths without disposing the
            // element.
            ddDrawData = null;
            base.Dispose(disposing);
        }
    }

    


}

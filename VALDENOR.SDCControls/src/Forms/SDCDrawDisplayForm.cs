/*
 * Displays a draw item that refreshes itself: the constructor subscribes the item's update event
 * to SDCUpdateHelper, and the Update override redraws the title, the value, or both, depending on
 * the update type. Dispose removes the subscription before the base class clears mainDrawData.
 */
using System.Windows.Forms;
using VALDENOR.Windows;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.SDCControls.Forms;
using SelreFen.IO.Log;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// SDC_DD Base Display Form used for display
    /// provide SDC Base Display and Update Function
    /// </summary> 
    public class SDCDrawDisplayForm : SDCDrawBaseUpdateDisplayForm
    {
        public SDCDrawDisplayForm()
        {
            // empty
        }

        public SDCDrawDisplayForm(SDCModule.SDCDrawClass.SDCDrawBase ddData) : base(ddData)
        {
            if (mainDrawData != null)
            { 
                // Add Update Event delegate
                this.mainDrawData.SDCControlUpdateEvent -= new SDCModule.SDCDrawClass.SDCControlUpdateEventHandler(SDCUpdateHelper);
                this.mainDrawData.SDCControlUpdateEvent += new SDCModule.SDCDrawClass.SDCControlUpdateEventHandler(SDCUpdateHelper);
            }
        }

        // Update the specific control based on Communication result
        protected override bool Update(SDCModule.UpdateType updateType, int symbolID)
        {
            if (mainDrawData != null)
            {
                // If update for label
                if (updateType == SDCModule.UpdateType.UPDATE_STRUCTURE || updateType == SDCModule.UpdateType.UPDATE_BOTH)
                {
                    Title = mainDrawData.GetLabel();
                }
                // Update Display via local buffer
                if (updateType == SDCModule.UpdateType.UPDATE_BOTH || updateType == SDCModule.UpdateType.UPDATE_ONE_VALUE)
                {
                    // The value label changes only when DoRefreshActions returns SUCCESS;
                    // otherwise the previous text stays.
                    if (mainDrawData.DoRefreshActions() == SDCModule.RETURNCODE.SUCCESS)
                    {
                        lblDisplay.Text = mainDrawData.GetDisplayValue();
                    }               
                }
               
            }
            return false;
        }

        // Dispose resource
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

            }

            // Unsubscribed outside the disposing check and before base.Dispose, because the base
            // class sets mainDrawData to null.
            if (mainDrawData != null)
            {
                this.mainDrawData.SDCControlUpdateEvent -= new SDCModule.SDCDrawClass.SDCControlUpdateEventHandler(SDCUpdateHelper);
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Wraps an edit-display draw object as a tappable list item whose head text follows that object's
 * label. Tapping runs the object's pre-edit actions, shows a modal edit-display form, then runs
 * the post-edit actions and refreshes the list.
 */
using System;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using VALDENOR.SDCControls.Forms;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.Resources;

namespace VALDENOR.SDCControls.DrawBaseListItem
{
    public class SDCDrawEditDisplayListItem : SDCDrawBaseListItem
    {
        /// <summary>
        /// The label is read only when the draw data is present and not disposed; Update then reads
        /// it again and applies highlighting.
        /// </summary>
        public SDCDrawEditDisplayListItem(SDCDrawEditDisplay baseData)
        {
            ddDrawData = baseData;
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                HeadText = ddDrawData.GetLabel();
            }

            Update(UpdateType.UPDATE_BOTH, -1);
        }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                SDCDrawEditDisplay drawEditDisplay = ddDrawData as SDCDrawEditDisplay;
                if (drawEditDisplay != null)
                {
                    // The form opens only when the pre-edit actions report success, and the
                    // post-edit actions and list refresh run only if the form initialised and was
                    // shown.
                    if (ddDrawData.DoPreEditActions() == RETURNCODE.SUCCESS)
                    {
                        using (SDCDrawEditDisplayForm form=new SDCDrawEditDisplayForm(ddDrawData as SDCDrawEditDisplay))
                        {
                            if (form.InitialForm())
                            {
                                form.ShowDialog();

                                ddDrawData.DoPostEditActions();

                                this.UpdateList();
                            }
                        }
                    }
                }
            }
        }

        public override bool Update(UpdateType updateType, int symbolID)
        {
            // The result stays false on every path, including when the label was refreshed.
            bool ret = false;
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                HeadText = ddDrawData.GetLabel();
                UpdateHighlight();
            }

            return ret;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

            }
            // The reference is dropped on both dispose paths without disposing the draw data, so
            // the item does not release that object.
            ddDrawData = null;
            base.Dispose(disposing);
        }

    }
}

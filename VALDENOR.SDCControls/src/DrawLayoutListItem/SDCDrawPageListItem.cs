/*
 * Opens a page-type draw item in a modal SDCDrawItemListForm when its list item is tapped,
 * skipping null or disposed data. The form is shown only if InitialForm succeeds, and unlike the
 * dialog variant nothing is filled or destroyed.
 */
namespace VALDENOR.SDCControls.DrawLayoutListItem
{
    using SDCModule.SDCDrawClass;
    using System;

    public class SDCDrawPageListItem : SDCDrawLayoutListItem
    {
        protected SDCDrawPageListItem() { }

        public SDCDrawPageListItem(SDCDrawPage ddData) :
            base(ddData)
        {
        }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                using (Forms.SDCDrawItemListForm form = new Forms.SDCDrawItemListForm(ddDrawData, true))
                {
                    if (form.InitialForm())
                    {
                        form.ShowDialog();
                    }
                }
            }
        }
    }
}

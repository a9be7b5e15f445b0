/*
 * A list item stands for one image draw element. Its head text is the element's label, or the
 * label of the element's linked item when the label is empty and a link exists. Tapping the item
 * opens SDCDrawImageForm as a modal dialog. The constructor stores the element in ddDrawData and
 * fills the text once through Update. Dispose drops that reference before the base dispose runs.
 */
using System;

using VALDENOR.Windows.Helper;
using VALDENOR.SDCControls.Forms;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.UI.Components;

namespace VALDENOR.SDCControls.DrawBaseListItem
{
    public class SDCDrawImageListItem : SDCDrawBaseListItem
    {
        /// <summary>
        /// Returns false when there is no element or the element is not an SDCDrawImage. Otherwise
        /// it returns true exactly when GetImageLinkItem gives a non-null item.
        /// </summary>
        public bool HasLinkItem 
        {
            get 
            {
                if (ddDrawData != null && ddDrawData is SDCDrawImage)
                {
                    SDCDrawImage tempDi = ddDrawData as SDCDrawImage;
                    return tempDi.GetImageLinkItem() != null ? true : false;
                }
                else
                    return false;
            } 
        }

        public SDCDrawImageListItem(SDCDrawImage baseData)
            : this()
        {
            ddDrawData = baseData;
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // The arguments do not matter here, because this Update reads neither the update
                // type nor the symbol ID.
                Update(UpdateType.UPDATE_BOTH, -1);
            }
        }

        protected SDCDrawImageListItem() : base()
        {
            
        }

        public override bool Update(UpdateType updateType, int symbolID)
        {
            // retValue is never reassigned, so Update returns false on every path.
            bool retValue = false;
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                HeadText = ddDrawData.GetLabel();
                SDCDrawImage tempDF = ddDrawData as SDCDrawImage;
                if (tempDF != null)
                {
                    // Any earlier style is cleared for image elements. A plain SDCDrawBase that is
                    // not an image keeps its style and only gets its label.
                    ItemStyle = Windows.Helper.ListItemStyle.None;
                    if (string.IsNullOrEmpty(HeadText) && tempDF.GetImageLinkItem() != null)
                    {
                        // An image with no label takes its linked item's label, when
                        // a linked item exists.
                        HeadText = tempDF.GetImageLinkItem().GetLabel();
                    }
                }
            }
            return retValue;
        }
        
        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            // The form is disposed by the using block whether or not it was shown. When
            // InitialForm returns false, for example because the image could not be retrieved or
            // decoded, an error sound plays instead of the dialog.
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                SDCDrawImage tempDF = ddDrawData as SDCDrawImage;
                if (tempDF != null)
                {
                    using (SDCDrawImageForm frm = new SDCDrawImageForm(tempDF))
                    {
                        if (frm.InitialForm())
                        {
                            frm.ShowDialog();
                        }
                        else
                            VALDENOR.Core.Sound.Error();
                    }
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
            // The reference is cleared on both the disposing and finalizer paths. The element
            // itself is not disposed here.
            ddDrawData = null;
            base.Dispose(disposing);
        }
    }

    


}

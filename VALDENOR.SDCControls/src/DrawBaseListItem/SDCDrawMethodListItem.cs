/*
 * A list item that stands for a draw method: the constructor stores the method and shows its label
 * as the item's head text, and tapping the item runs the method. Both steps first check that the
 * stored object is present and not disposed. On disposal the item drops its reference before the
 * base class tears the control down.
 */
using System;
using System.Windows.Forms;

using SDCModule;
using SDCModule.SDCDrawClass;

using VALDENOR.Resources;
using VALDENOR.Resources.Strings;
using VALDENOR.UI.Components;
using VALDENOR.SDCControls.Forms;
using VALDENOR.Windows.Forms;

namespace VALDENOR.SDCControls.DrawBaseListItem
{
    public class SDCDrawMethodListItem : SDCDrawBaseListItem
    {
        public SDCDrawMethodListItem(SDCDrawMethod baseData)
            : this()
        {
            this.ddDrawData = baseData;
            if (this.ddDrawData != null && !this.ddDrawData.IsDisposed)
            { this.HeadText = this.ddDrawData.GetLabel(); }
        }

        protected SDCDrawMethodListItem() : base() { }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            if (this.ddDrawData != null && !this.ddDrawData.IsDisposed)
            {
                // The cast yields null for any object that is not a draw method, and then the tap
                // does nothing.
                SDCDrawMethod drawMethod = this.ddDrawData as SDCDrawMethod;
                if (drawMethod != null)
                {
                    SDCMethodSupport methodSupport = (SDCModule.SDCModule.SDCInstance.MethodSupport as SDCMethodSupport);


                    drawMethod.ExecuteMethod();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            this.ddDrawData = null;
            base.Dispose(disposing);
        }
    }
}

/*
 * Wraps an SDCDrawGrid as a list entry. Its label becomes the head text, a whole-item update
 * refreshes that label, and a tap opens an SDCDrawGridForm dialog for the grid. The grid is held
 * in the inherited ddDrawData field. The constructor, Update and the tap handler use it only when
 * it is non-null and not disposed, and Dispose clears it.
 */
namespace VALDENOR.SDCControls.DrawBaseListItem
{
    using System;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Windows.Helper;
    using SDCModule.SDCDrawClass;
    using VALDENOR.Resources;
    using ConstantsHelper = VALDENOR.Windows.Helper;
    using VALDENOR.SDCControls.Forms;
    using VALDENOR.Windows.Forms;
    using SelreFen.OS;

    public class SDCDrawGridListItem : SDCDrawBaseListItem
    {
        /// <summary>
        /// The grid is stored even when null or disposed; in that case HeadText is simply not set
        /// here.
        /// </summary>
        public SDCDrawGridListItem(SDCDrawGrid baseData) : this()
        {
            this.ddDrawData = baseData;
            if (this.ddDrawData != null && !this.ddDrawData.IsDisposed)
            {
                this.HeadText = this.ddDrawData.GetLabel();
            }
        }
        protected SDCDrawGridListItem() : base()
        {
        }

        /// <summary>
        /// Only symbolID -1 refreshes the label; any other ID is ignored, and the result is false
        /// in every case.
        /// </summary>
        public override bool Update(SDCModule.UpdateType updateType, int symbolID)
        {
            bool ret = false;
            if (this.ddDrawData != null && !this.ddDrawData.IsDisposed
                && symbolID == -1)
            {
                this.HeadText = this.ddDrawData.GetLabel();
            }
            return ret;
        }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            if (this.ddDrawData != null && !this.ddDrawData.IsDisposed)
            {
                SDCDrawGrid dso = this.ddDrawData as SDCDrawGrid;
                if (dso != null)
                {
                    // The using block disposes the form after the dialog closes, or at once if
                    // InitialForm returns false and nothing is shown.
                    using (SDCDrawGridForm dpf = new SDCDrawGridForm(dso))
                    {
                        if (dpf.InitialForm())
                        {
                            dpf.ShowDialog();
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            this.ddDrawData = null;
            base.Dispose(disposing);
        }
    }
}

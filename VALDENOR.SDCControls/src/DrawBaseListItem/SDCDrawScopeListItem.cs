/*
 * Wraps an SDCDrawScope as a list entry. The constructor sets the head text from the scope's label
 * and sets the item style, and a tap opens an SDCDrawScopeForm dialog for the scope. The scope
 * sits in the inherited ddDrawData field, which the constructor and the tap handler use only when
 * it is non-null and not disposed, and which Dispose clears.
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

    public class SDCDrawScopeListItem : SDCDrawBaseListItem
    {
        public SDCDrawScopeListItem(SDCDrawScope baseData) : this()
        {
            this.ddDrawData = baseData;
            if (this.ddDrawData != null && !this.ddDrawData.IsDisposed)
            {
                this.HeadText = this.ddDrawData.GetLabel();
                // Graphs (profiles) and charts (rates) both show no glyph.
                if (baseData.GetType() == SDCModule.itemType.iT_Graph)
                    this.ItemStyle = ListItemStyle.None;
                else
                    this.ItemStyle = ListItemStyle.None;
            }
        }

        protected SDCDrawScopeListItem() : base()
        {
        }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            if (this.ddDrawData != null && !this.ddDrawData.IsDisposed)
            {
                // The as cast leaves dso null when ddDrawData holds some other draw type, and the
                // tap then does nothing.
                SDCDrawScope dso = this.ddDrawData as SDCDrawScope;
                if (dso != null)
                {
                    // The form is disposed when the using block ends, whether or not InitialForm
                    // succeeded and the dialog was shown.
                    using (SDCDrawScopeForm dpf = new SDCDrawScopeForm(dso))
                    {
                        if (dpf != null)
                        {
                            if (dpf.InitialForm())
                            {
                                dpf.ShowDialog();
                            }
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

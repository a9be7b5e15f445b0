using VALDENOR.Windows.Controls;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.DrawBaseListItem
{
    /// <summary>
    /// SDCDrawStringListItem represents a list item that 
    /// will display a SDC Draw String.
    /// 
    /// To instantiate a list item, you must provide a 
    /// Draw String.
    /// </summary>
    public class SDCDrawStringListItem : SDCDrawBaseListItem
    {
        /// <summary>
        /// Create an instance of the SDCDrawStringListItem.
        /// </summary>
        /// <param name="baseData">the variable to show on the list item</param>
        public SDCDrawStringListItem(SDCDrawString baseData): this()
        {
            // Kept even if null or disposed; only a live item supplies the head text.
            ddDrawData = baseData;

            if ((ddDrawData != null) && (!ddDrawData.IsDisposed))
            {
                HeadText = ddDrawData.GetLabel();
            }
        }

        /// <summary>
        /// Create an instance of the SDCDrawStringListItem.
        /// </summary>
        protected SDCDrawStringListItem()
        { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            // Cleared on both dispose paths so the item no longer holds the draw data.
            ddDrawData = null;

            base.Dispose(disposing);
        }
    }
}

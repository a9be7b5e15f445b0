/*
 * A list form for a bit-enum draw item that keeps its title in step with the item's label. The
 * constructor attaches SDCUpdateHelper to the item's SDCControlUpdateEvent, Update refreshes the
 * title on structure updates, and Dispose detaches the handler.
 */
namespace VALDENOR.SDCControls.Forms
{
    using SDCModule;
    using SDCModule.SDCDrawClass;

    public class SDCDrawBitEnumDisplayForm : SDCDrawItemListForm
    {
        protected SDCDrawBitEnumDisplayForm() { }

        public SDCDrawBitEnumDisplayForm(SDCDrawBitEnum ddData)
            : base(ddData, false)
        {
            if (mainDrawData != null && !mainDrawData.IsDisposed)
            {
                // Removing first keeps this form subscribed at most once. A new delegate for the
                // same target and method matches the one already attached, so the removal takes
                // effect.
                mainDrawData.SDCControlUpdateEvent -= new SDCControlUpdateEventHandler(SDCUpdateHelper);
                mainDrawData.SDCControlUpdateEvent += new SDCControlUpdateEventHandler(SDCUpdateHelper);
            }
        }

        public override bool InitialForm()
        {
            bool result = false;
            if (base.InitialForm())
            {
                result = true;
            }
            return result;
        }

        protected override bool Update(UpdateType updateType, int symbolID)
        {
            // UPDATE_STRUCTURE and UPDATE_BOTH refresh the title; any other update type leaves it
            // as is.
            if (mainDrawData != null && !mainDrawData.IsDisposed && (updateType == UpdateType.UPDATE_BOTH || updateType == UpdateType.UPDATE_STRUCTURE))
            {
                this.Title = mainDrawData.GetLabel();
            }
            // Always reports false, whatever the update type.
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (mainDrawData != null)
            {
                // Runs whether or not disposing is true, so the draw data stops calling into this
                // form once it is torn down.
                mainDrawData.SDCControlUpdateEvent -= new SDCControlUpdateEventHandler(SDCUpdateHelper);
            }

            base.Dispose(disposing);
        }
    }
}

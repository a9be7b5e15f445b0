/*
 * A list item for an SDCDrawLayout: the constructor stores the layout as ddDrawData and then calls
 * InitialListItem, which sets HeadText from the layout's label unless the data is null or
 * disposed.
 */
using VALDENOR.SDCControls.DrawBaseListItem;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.DrawLayoutListItem
{
	public class SDCDrawLayoutListItem : SDCDrawBaseListItem
	{
		#region "Construct"
		public SDCDrawLayoutListItem()
		{

		}
		public SDCDrawLayoutListItem(SDCDrawLayout ddData)
			: this()
		{
			this.ddDrawData = ddData;
			InitialListItem();
		}
		#endregion

		#region "Initial"

		protected virtual void InitialListItem()
		{
			if (ddDrawData != null && ddDrawData.IsDisposed == false)
			{
				// Default : Setting HeadText
				this.HeadText = ddDrawData.GetLabel();
			}
		}

		public virtual void Rebuild()
		{

		}

		#endregion

		#region "Destructor"
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{

			}

			// Clearing through the setter skips the IsDynamic copy, because the value is null.
			this.ddDrawData = null;
			base.Dispose(disposing);
		}
		#endregion
	}
}

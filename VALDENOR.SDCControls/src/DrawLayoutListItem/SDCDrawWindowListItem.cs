/*
 * Shows a window-type layout draw item as a list row and opens its child items in a nested list
 * form when tapped. The window's contents exist only while that dialog is open. The constructor
 * and the end of Tapped both destroy the contents for the item's own symbol ID. Tapped fills them
 * just before showing the form. Rebuild only refreshes the head label.
 */
using System;

using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.Forms;

namespace VALDENOR.SDCControls.DrawLayoutListItem
{
	/// <summary>
	/// SDCDrawWindowListItem ListItem
	/// </summary>
	public class SDCDrawWindowListItem : SDCDrawLayoutListItem
	{
		#region Method

		protected SDCDrawWindowListItem() {}

		/// <summary>Constructor</summary>
		/// <param name="ddData">base data</param>
		public SDCDrawWindowListItem(SDCDrawWindow ddData) : base(ddData)
		{
			// The contents tied to the data's own symbol ID are destroyed as soon as the row is
			// made; Tapped fills them again only when they are needed.
			if (this.ddDrawData != null && this.ddDrawData.IsDisposed == false)
			{
				this.ddDrawData.Destroy(this.ddDrawData.SymbolID);
			}
		}

		/// <summary>Rebuild draw structure</summary>
		public override void Rebuild()
		{
			if (this.ddDrawData != null && this.ddDrawData.IsDisposed == false)
			{
				this.HeadText	= this.ddDrawData.GetLabel();
			}
		}

		/// <summary>Item action</summary>
		/// <param name="sender">SDCListItem</param>
		/// <param name="e">EventArgs</param>
		public override void SDCListItem_Tapped(object sender, EventArgs e)
		{
			if (this.ddDrawData != null && this.ddDrawData.IsDisposed == false)
			{
                // Existing child items are released first so that FillSelf does not add to
                // contents left over from earlier.
                if (this.ddDrawData.DrawList.Count > 0)
                {
                    this.ddDrawData.Destroy(this.ddDrawData.SymbolID);
                }

				menuHist history = new menuHist();
				// The history marks the parent as window style before FillSelf builds the child
				// items; no handle is passed in.
				history.parentStyle = menuItemDrawingStyles.mds_window;
				this.ddDrawData.FillSelf(this.ddDrawData.SymbolID, history, IntPtr.Zero);
				using (SDCDrawItemListForm form = new SDCDrawItemListForm(this.ddDrawData, true))
				{
					if (form.InitialForm() == true)
					{
						// Rebuild events are hooked only while the modal dialog runs and are
						// unhooked right after it closes.
						form.RegisterRebuildEvent();
						form.ShowDialog();
						form.UnRegisterRebuildEvent();
					}
				}
				// The data is checked again because its state may change while the dialog is open,
				// and only then are the filled contents released.
				if (this.ddDrawData != null && this.ddDrawData.IsDisposed == false)
					this.ddDrawData.Destroy(this.ddDrawData.SymbolID);
			}
		}

		#endregion

		#region Destroy

		/// <summary>Dispose</summary>
		/// <param name="disposing">if disposing</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}
		#endregion
	}
}

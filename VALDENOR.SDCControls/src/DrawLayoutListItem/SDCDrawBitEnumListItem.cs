using System;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.Forms;
using System.Windows.Forms;

namespace VALDENOR.SDCControls.DrawLayoutListItem
{
	public class SDCDrawBitEnumListItem : SDCDrawLayoutListItem
	{
		#region "Contruct"
		protected SDCDrawBitEnumListItem() { }
		public SDCDrawBitEnumListItem(SDCDrawBitEnum ddData)
			: base(ddData)
		{

		}
		#endregion

		#region "Operator"

		/// <summary>
		/// A read-only display form and the read-only edit path never refresh the highlight. Only
		/// an accepted edit does.
		/// </summary>
		public override void SDCListItem_Tapped(object sender, EventArgs e)
		{
			if (ddDrawData != null && ddDrawData.IsDisposed == false)
			{
				// If this item is readOnlyRealTime and DrawList is not empty that display item's value,
				// otherwise show edit form (now!! no way to setting the reference value).
				if (ddDrawData.IsReadOnlyRealTime())
				{
					if (ddDrawData.DrawList.Count > 0)
					{
						using (SDCDrawBitEnumDisplayForm drawBitEnumDisplayForm = new SDCDrawBitEnumDisplayForm(ddDrawData as SDCDrawBitEnum))
						{
							if (drawBitEnumDisplayForm.InitialForm() == true)
							{
								drawBitEnumDisplayForm.ShowDialog();
							}
						}
					} else
					{
						SDCVariableBaseForm.RunVariableEditForm(ddDrawData.GetItem(), true, false);
					}
				} else
				{
					// This path never checks for a write-as-one relation and never raises
					// OnUpdatePageGrid. Only this row's highlight is refreshed.
					DialogResult dialogResult = SDCVariableBaseForm.RunVariableEditForm(ddDrawData.GetItem(), false, true);
					// BitEnum is can be double click behavior thats why we need to set this annotation to trigger refresh.
					if (dialogResult == DialogResult.OK)
					{
						UpdateHighlight();
					}
				}

			}
		}

		public override bool Update(UpdateType updateType, int symbolID)
		{
			if (ddDrawData != null && ddDrawData.IsDisposed == false)
			{
				// The label is re-read only when the item's structure changes. The highlight
				// is re-evaluated on every update type.
				if (updateType == UpdateType.UPDATE_STRUCTURE)
				{
					HeadText = ddDrawData.GetLabel();
				}
				UpdateHighlight();
			}
			// Returns false so the bit is updated even when the whole page grid is updated.
			return false;
		}
		#endregion

		#region "Destructor"
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{

			}

			this.ddDrawData = null;
			base.Dispose(disposing);
		}
		#endregion
	}
}

/*
 * Shows an enum draw data item as a list row, with its label as the head text and its display
 * value as the tail text. The constructor stores the data object and then calls Update with
 * UPDATE_BOTH to fill both texts. Update sends structure requests to UpdateStructure, which reads
 * the label and value, and value requests to UpdateOneValue, which runs the refresh actions and
 * then the highlight. A tap opens a view-only form for read-only items and an edit form for the
 * rest.
 */
using System;

using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.Forms;

namespace VALDENOR.SDCControls.DrawBaseListItem
{
	/// <summary>
	/// SDCDrawEnumListItem ListItem
	/// </summary>
	public class SDCDrawEnumListItem : SDCDrawBaseListItem
	{
		#region Method

		/// <summary>Constructor</summary>
		/// <param name="baseData">base data</param>
		public SDCDrawEnumListItem(SDCDrawEnum baseData) : this()
		{
			// The data must be stored before Update runs, because Update and its helpers read it;
			// the -1 symbol ID goes unused by this override.
			this.ddDrawData	= baseData;
			if (this.ddDrawData != null && this.ddDrawData.IsDisposed == false)
			{
				this.Update(UpdateType.UPDATE_BOTH, -1);
			}
		}

		protected SDCDrawEnumListItem() {}

		#endregion

		#region Method

		/// <summary>Update draw structure</summary>
		/// <param name="updateType">UpdateType</param>
		/// <param name="symbolID">symbolID</param>
		public override bool Update(UpdateType updateType, int symbolID)
		{
			bool ret = false;
			if (this.ddDrawData != null && this.ddDrawData.IsDisposed == false)
			{
				// UPDATE_BOTH matches both branches, so the structure is read first and the value
				// refresh then sets TailText a second time.
				if (updateType == UpdateType.UPDATE_BOTH || updateType == UpdateType.UPDATE_STRUCTURE)
				{
					this.UpdateStructure();
				}
				if (updateType == UpdateType.UPDATE_BOTH || updateType == UpdateType.UPDATE_ONE_VALUE)
				{
					this.UpdateOneValue();
				}
			}
			return ret;
		}

		/// <summary>update structure</summary>
		protected void UpdateStructure()
		{
			this.HeadText	= this.ddDrawData.GetLabel();
			this.TailText	= this.ddDrawData.GetDisplayValue();
		}

		/// <summary>update value</summary>
		protected void UpdateOneValue()
		{
			// If the refresh actions fail, TailText keeps its earlier text, but the highlight is
			// still updated.
			if (this.ddDrawData.DoRefreshActions() == RETURNCODE.SUCCESS)
			{
				this.TailText = this.ddDrawData.GetDisplayValue();
			}
			this.UpdateHighlight();
		}

		/// <summary>run item method</summary>
		/// <param name="sender">sender</param>
		/// <param name="e">EventArgs</param>
		public override void SDCListItem_Tapped(object sender, EventArgs e)
		{
			if (this.ddDrawData != null && this.ddDrawData.IsDisposed == false)
			{
				if (this.ddDrawData.IsReadOnlyRealTime())
				{
					// Read-only items open a display form, which is shown only if InitialForm
					// succeeds; the using block disposes the form afterwards.
					using (SDCDrawDisplayForm form = new SDCDrawDisplayForm(this.ddDrawData))
					{
						if (form.InitialForm() == true)
						{
							form.ShowDialog();
						}
					}
				}
				else
				{
					// Only an OK result reloads the list, so a cancelled edit leaves the rows as
					// they were.
					if (this.RunEditForm() == System.Windows.Forms.DialogResult.OK)
					{
						this.UpdateList();
					}
				}
			}
		}

		#endregion

		#region Destroy

		/// <summary>Dispose</summary>
		/// <param name="disposing">if disposing</param>
		protected override void Dispose(bool disposing)
		{
			// Only the reference is dropped here; the data object itself is not disposed by this
			// method.
			this.ddDrawData = null;

			base.Dispose (disposing);
		}
		#endregion
	}
}

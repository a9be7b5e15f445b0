/*
 * Wraps an SDCDrawBase as a list item and keeps the item's look in step with it. Setting
 * ddDrawData copies the data's IsDynamic flag, UpdateHighlight swaps BackColor between the
 * highlight color and originalColor, and RunEditForm opens either a write-as-one dialog or the
 * variable edit form. An OK from the write-as-one dialog calls UpdateList, which raises
 * OnUpdatePageGrid so a subscriber can refresh the page grid.
 */
using System;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.Forms;
using VALDENOR.Windows.Forms;
using System.Windows.Forms;

namespace VALDENOR.SDCControls.DrawBaseListItem
{
	public class SDCDrawBaseListItem : SDCListItemData, IDisposable
	{		
		public event VALDENOR.SDCControls.Forms.MethodInvoker OnUpdatePageGrid = null;
		protected SDCDrawBase _ddDrawData = null;
		public SDCDrawBase ddDrawData {
			get { return _ddDrawData; }
			set
			{
				_ddDrawData = value;
				if (_ddDrawData != null)
				{
					// Update IsDynamic
					IsDynamic = _ddDrawData.IsDynamic;					
				}
			}
		}

		#region "Destructor"
		/// <summary>
		/// Drops OnUpdatePageGrid subscribers before the base disposal clears the rest of the
		/// item's state.
		/// </summary>
		protected override void Dispose(bool disposing)
		{

			OnUpdatePageGrid = null;
			base.Dispose(disposing);
		}
		#endregion

		protected SDCDrawBaseListItem()
		{ }
		protected virtual void UpdateHighlight()
		{
			if (ddDrawData != null && ddDrawData.IsDisposed == false)
			{
				if (ddDrawData.IsDataBaseDisplayValueChanged() == true)
				{
                    BackColor = SDCControlResourceManager.HighlightColor;
				} else
				{
					BackColor = originalColor;
				}
			}
		}

		protected DialogResult RunWriteAsOneForm(uint waoID)
		{
            DialogResult dialogResult = DialogResult.Cancel;
			using (SDCWriteAsOneForm writeAsOneForm = new SDCWriteAsOneForm(waoID))
			{
				if (writeAsOneForm.InitialForm() == true)
				{
					dialogResult = writeAsOneForm.ShowDialog();
					if (dialogResult == DialogResult.OK)
					{
						UpdateList();
					}
				}
			}

            return dialogResult;
		}
		protected DialogResult RunEditForm()
		{
            DialogResult dialogResult = DialogResult.Cancel;

			if (ddDrawData == null)
			{
                return dialogResult;
			}

			// A nonzero relation ID picks the write-as-one dialog; zero falls back to the variable
			// edit form, which does not call UpdateList.
			uint waoID = ddDrawData.GetWAORelationID();
			if (waoID != 0)
			{
				dialogResult = RunWriteAsOneForm(waoID);
			} else
			{
                dialogResult = SDCVariableBaseForm.RunVariableEditForm(ddDrawData.GetItem(), false, true);
			}
            return dialogResult;
		}

		protected virtual void UpdateList()
		{
			if (OnUpdatePageGrid != null)
			{
				OnUpdatePageGrid();
			}
		}
		
		/// <summary>
		/// The default does nothing and returns false; subclasses override it to react to updates.
		/// </summary>
		public virtual bool Update(UpdateType updateType, int symbolID)
		{
			return false;
		}
	}
}

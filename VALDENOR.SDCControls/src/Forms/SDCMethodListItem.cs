/*
 * Shows one input of a method dialog as a list row and opens the matching editor when the row is
 * tapped. The constructor stores the title, help text, input type and data object, then hooks the
 * tap handler. SetUpValue then reads the starting value once, which is a text with length and
 * decimal limits, a combo list with its selection, or a fixed notice. On a tap, the cached values
 * prefill a text, multi-selection or single-selection form. On OK, the result is copied back into
 * EditText or CurrentSelection and HeadText.
 */
using System;
using System.Collections.Generic;

using SDCModule;
using VALDENOR.Windows.Helper;
using VALDENOR.SDCControls.DrawBaseListItem;

namespace VALDENOR.SDCControls.Forms
{
	public class SDCMethodListItem : SDCListItem
	{
		#region Component Designer generated code

		private void InitializeComponent()
		{
			//Tap event
			this.Tapped += new EventHandler(SDCListItem_Tapped);
		}
		#endregion

		#region Data Member & Properties

		/// <summary>
		/// The input type selects both how SetUpValue reads the value and which form Tapped opens;
		/// UNKNOWN matches no case, so neither method does anything.
		/// </summary>
		protected UI_DATA_TYPE editType = UI_DATA_TYPE.UNKNOWN_UI_DATA_TYPE;
		protected string methodTitle = string.Empty;
		protected string editHelp = string.Empty;
		protected SDCModule.SDCDrawClass.SDCMethodDialogData editData = null;

		protected COMBO_BOX_TYPE comboType = COMBO_BOX_TYPE.UNKNOWN_COMBO_BOX_TYPE;
		/// <summary>
		/// These lists are filled through GetComboList's out parameters and stay null for input
		/// types other than combo.
		/// </summary>
		protected List<string> selectionLabels = null;
		protected List<int> selectionValues = null;

		/// <summary>
		/// For single-select this is an index into selectionLabels; for multi-select it is a value
		/// shown in hex and passed to the form as UInt32.
		/// </summary>
		private int	currentSelection;
		public int	CurrentSelection
		{
			get { return currentSelection; }
			set { currentSelection = value; }
		}

		private string	editText;
		public string	EditText
		{
			get { return editText; }
			set { editText = value; }
		}

		private int	maxChars;
		public int	MaxChars
		{
			get { return maxChars; }
			set { maxChars = value; }
		}

		private int	decimalLimit;
		public int	DecimalLimit
		{
			get { return decimalLimit; }
			set { decimalLimit = value; }
		}

		private bool	isPassword;
		public bool		IsPassword
		{
			get { return isPassword; }
			set { isPassword = value; }
		}

		#endregion

		#region Method

		public SDCMethodListItem(string methodName, string help, UI_DATA_TYPE type, SDCModule.SDCDrawClass.SDCMethodDialogData data)
		{
			this.methodTitle = methodName;
			this.editHelp = help;
			this.editType = type;
			this.editData = data;
			// These defaults are set before SetUpValue, so they remain when the data is null or
			// the combo read fails.
			this.CurrentSelection = -1;
			this.EditText = string.Empty;

			this.InitializeComponent();
			this.SetUpValue();
		}

		protected void SetUpValue()
		{
			if (this.editData != null)
			{
				switch(editType)
				{
				case UI_DATA_TYPE.EDIT:
				case UI_DATA_TYPE.HARTDATE:
				case UI_DATA_TYPE.TIME:
					int max = 0;
					int limit = 0;
					// The edit-box value is both the shown head text and the starting editor text;
					// the out values become the length and decimal limits.
					this.HeadText = this.EditText = this.editData.GetEditBoxValue(out max, out limit);
					this.MaxChars = max;
					this.DecimalLimit = limit;
					break;
					
				case UI_DATA_TYPE.COMBO:
					if (this.editData.GetComboList(out selectionLabels, out selectionValues) == RETURNCODE.SUCCESS)
					{
						this.CurrentSelection = this.editData.GetCurrentComboSelection();
						this.comboType = this.editData.GetComboType();
						
						// Multi-select shows the value as at least two uppercase hex digits: 10
						// gives "0A" and 255 gives "FF".
						if (this.comboType == COMBO_BOX_TYPE.COMBO_BOX_TYPE_MULTI_SELECT)
						{
							this.HeadText = this.CurrentSelection.ToString("X02");
							this.ItemStyle = ListItemStyle.None;
						}
						else if (this.comboType == COMBO_BOX_TYPE.COMBO_BOX_TYPE_SINGLE_SELECT && this.CurrentSelection >= 0 && this.CurrentSelection < this.selectionLabels.Count)
						{
							this.HeadText		= this.selectionLabels[this.CurrentSelection];
							this.ItemStyle		= ListItemStyle.None;
						}
					}
					break;

				case UI_DATA_TYPE.VARIABLES_CHANGED_MSG:
					// The notice row is disabled, so it cannot be tapped and its tap case does
					// nothing.
					this.HeadText = "Some variable values have changed during the execution of this method .\r\nCommit or Cancel these changes after leaving the method execution dialog.";
					this.ItemStyle = ListItemStyle.None;
					this.Enabled = false;
					break;
				}
			}
		}

		protected void SDCListItem_Tapped(object sender, EventArgs e)
		{
			switch(this.editType)
			{
			case UI_DATA_TYPE.EDIT:
			case UI_DATA_TYPE.HARTDATE:
			case UI_DATA_TYPE.TIME:
				using (SDCMethodTextEditForm form = new SDCMethodTextEditForm(this.methodTitle, this.editHelp, this.editData))
				{
					if (form.InitialForm() == true)
					{
						form.editBox.Text = this.EditText;

						form.editBox.IsPassword = this.IsPassword;
						// A MaxChars of zero or less leaves the editor's own maximum length in
						// place.
						if (this.MaxChars > 0)
							form.editBox.MaxLength = this.MaxChars;
						form.editBox.DecimalLength = this.DecimalLimit;
						// For an empty text this sets the input index to -1.
						form.editBox.InputIndex = this.EditText.Length - 1;
						form.editBox.TextSelected = true;

						form.ShowDialog();
						// A cancelled edit leaves EditText and HeadText unchanged.
						if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
						{
							this.EditText = form.EditText;
							this.HeadText = this.EditText;
						}
					}
				}
				break;

			case UI_DATA_TYPE.COMBO:
				if (this.comboType == COMBO_BOX_TYPE.COMBO_BOX_TYPE_MULTI_SELECT)
				{
					using (SDCMethodMultiSelectionForm form = new SDCMethodMultiSelectionForm(this.methodTitle, this.editHelp))
					{
						if (form != null)
						{
							form.SelectionLabels		= this.selectionLabels;
							form.SelectionValues		= this.selectionValues;
							form.CurrentSelection		= (UInt32)this.CurrentSelection;

							if (form.InitialForm() == true)
							{
								form.ShowDialog();
								if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
								{
									this.CurrentSelection	= unchecked((int)form.CurrentSelection);
									// The int is reinterpreted as unsigned, so a result with the
									// top bit set is shown in hex as well.
									this.HeadText			= unchecked((UInt32)this.CurrentSelection).ToString("X02");
								}
							}
						}
					}
				}
				else if (this.comboType == COMBO_BOX_TYPE.COMBO_BOX_TYPE_SINGLE_SELECT)
				{
					using (SDCMethodSingleSelectionForm form = new SDCMethodSingleSelectionForm(this.methodTitle, this.editHelp))
					{
						if (form != null)
						{
							form.SelectionLabels		= this.selectionLabels;
							form.SelectionValues		= this.selectionValues;
							form.CurrentSelection		= this.CurrentSelection;

							if (form.InitialForm() == true)
							{
								form.ShowDialog();
								if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
								{
									this.CurrentSelection	= form.CurrentSelection;
									// CurrentSelection always takes the form's value, but the
									// label changes only for a value that is not -1 and is below
									// the label count.
									if (this.CurrentSelection != -1 && this.CurrentSelection < this.selectionLabels.Count)
									{
										this.HeadText		= this.selectionLabels[this.CurrentSelection];
									}
								}
							}
						}
					}
				}
				break;

			case UI_DATA_TYPE.VARIABLES_CHANGED_MSG:
				break;
			}
		}

		#endregion

		#region Destroy

		protected override void Dispose(bool disposing)
		{
			// References are cleared before the base class is disposed; the data object is not
			// disposed here.
			this.methodTitle = null;
			this.editHelp = null;
			this.editData = null;
			this.selectionLabels = null;
			this.selectionValues = null;
			this.EditText = null;

			base.Dispose(disposing);
		}

		#endregion
	}
}

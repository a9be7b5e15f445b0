/*
 * Shows a titled list of options as a column of radio buttons and closes with DialogResult OK once
 * a button is tapped, or with Cancel from the bottom menu bar's button. Each button carries a
 * bound integer in its Tag, and the tap handler copies it into selectedIndex, which callers read
 * through the properties afterwards. When custom input is allowed, an extra button tagged
 * int.MinValue opens a NumericBox. OK is set only after that box reports success, and its rounded
 * number is kept in customValue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Resources;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Components.FullForm
{
	public class ModalRadioListForm:ucForm
	{
		#region Constants
		// Position
		const int mTop = 5;
		const int mSpace = 5;				
		#endregion

		#region Members
		ucMainMenuBar _menuBar;
		System.Drawing.Image _background = ImagesManager.MainScreen.BackGround;

		/// <summary>
		/// Holds the Tag of the last tapped button, or int.MinValue for the custom entry. The
		/// string[] constructors seed it from selIdx.
		/// </summary>
		int selectedIndex;


		float customValue;

		ucTitleBar titleBar;
		ucPanel pnlItems;

		System.ComponentModel.IContainer components = null;
		#endregion

		#region Properties
		public int SelectedIndex { get { return selectedIndex; } }
		public bool IsCustomOption { get { return selectedIndex == int.MinValue; } }
		public float CustomValue { get { return customValue; } }
		#endregion

		#region Constructor
		public ModalRadioListForm(string title, string[] options)
			: this(title, options, -1, false)
		{
		}

		public ModalRadioListForm(string title, string[] options, int selIdx)
			: this(title, options, selIdx, false)
		{
		}

		public ModalRadioListForm(string title, string[] options, bool isSupportCustom)
			: this(title, options, -1, isSupportCustom)
		{
		}
		#endregion

		public ModalRadioListForm(string title, string[] options, int selIdx, bool isSupportCustom)
		{
			// Forms Designer에서 Form을 구성할 때 필요합니다.
			InitializeComponent();

			// one-time layout
			this.SuspendLayout();
	
			// TitleBar Setting
			titleBar.Title = title;
			titleBar.Style = TitleBarStyle.ControlCenter;
			titleBar.Tapped += titleBar_Tapped;

			// Menu Panel - Bottom
			_menuBar = new ucMainMenuBar(ImagesManager.General.Back);
			_menuBar.OnbtnMenuTapped = this.btnMenu;
			_menuBar.Parent = this;

			pnlItems.BackColor = ThemesManager.Theme.MainScreenBackColor;
			pnlItems.Image = ImagesManager.MainScreen.MainFromPanelBack;
			pnlItems.IsArcScrollBar = true;

            // Option들을 Radio Button으로 생성
			this.selectedIndex = selIdx;
			int i = 0;
			foreach (string s in options)
			{
				var rbtn = CreateRadioButtons(s, string.Empty, i);
				// Rows are stacked by position i. With the 75-pixel height from
				// CreateRadioButtons, row 0 sits at y 5 and row 2 at 5 + 2 * 80 = 165.
				rbtn.Location = new Point(0, (mTop + (i * (rbtn.Height + mSpace))));
				if (i == selIdx) rbtn.Checked = true;
				++i;
			}
			if (isSupportCustom)
			{
				// Placed on the row after the last option, since i equals the option count once
				// the loop ends.
				var rbtn = CreateRadioButtons(StringsManager.GetString("StepMode_Custom"), "", Int32.MinValue);
				rbtn.Location = new Point(0, (mTop + (i * (rbtn.Height + mSpace))));
			}

			// one-time layout
			this.ResumeLayout(false);
		}

		//다국어 처리로 KeyWord를 추가한 생성자
		public ModalRadioListForm(string title, RadioListItem[] items)
			: this(title, items, -1, false)
		{

		}

		public ModalRadioListForm(string title, RadioListItem[] items, int selIdx, bool isSupportCustom)
		{
			// Forms Designer에서 Form을 구성할 때 필요합니다.
			InitializeComponent();

			// one-time layout
			this.SuspendLayout();

			// TitleBar Setting
			titleBar.Title = title;
			titleBar.Style = TitleBarStyle.ControlCenter;
			titleBar.Tapped += titleBar_Tapped;

			// Menu Panel - Bottom
			_menuBar = new ucMainMenuBar(ImagesManager.General.Back);
			_menuBar.OnbtnMenuTapped = this.btnMenu;
			_menuBar.Parent = this;

			pnlItems.BackColor = ThemesManager.Theme.MainScreenBackColor;
			pnlItems.Image = ImagesManager.MainScreen.MainFromPanelBack;
			pnlItems.IsArcScrollBar = true;
 
			// Option들을 Radio Button으로 생성
			int i = 0;
			for(i=0; i<items.Length; i++)
			{
				RadioListItem listItem = items[i];
				var rbtn = CreateRadioButtons(listItem.OptionText, listItem.OptionTextLocalizableTextKeyWord, listItem.Value);
				rbtn.Location = new Point(0, (mTop + (i * (rbtn.Height + mSpace))));
				// selIdx is compared with the position in the array, while the Tag, and thus
				// SelectedIndex after a tap, is the item's Value.
				if (i == selIdx)
					rbtn.Checked = true;
			}
			if (isSupportCustom)
			{
				var rbtn = CreateRadioButtons(StringsManager.GetString("StepMode_Custom"), "", Int32.MinValue);
				rbtn.Location = new Point(0, (mTop + (i * (rbtn.Height + mSpace))));
			}

			// one-time layout
			this.ResumeLayout(false);
		}

		VALDENOR.Windows.Controls.ucRadioButton CreateRadioButtons(string text, string localizableTextKeyword, int bindValue)
		{
			var cntrl = new VALDENOR.Windows.Controls.ucRadioButton();
			cntrl.Image = null;
			cntrl.Size = new Size(500, 75);
			cntrl.LocalizableTextKeyword = localizableTextKeyword;
			// The name and Tag both come from bindValue, so the custom entry is named
			// rbtn-2147483648.
			cntrl.Name = string.Format("rbtn{0}", bindValue);
			cntrl.Tag = bindValue;
			cntrl.Text = text;
			cntrl.Tapped += btnItem_Click;
			cntrl.Parent = this.pnlItems;
			return cntrl;
		}

		void btnItem_Click(object sender, EventArgs e)
		{
			ucRadioButton btnRadio = sender as ucRadioButton;
			if (btnRadio != null)
			{
				// Tag always holds the boxed int set in CreateRadioButtons, so this unboxing cast
				// matches.
				selectedIndex = (int)btnRadio.Tag;
				if (selectedIndex == Int32.MinValue)
				{
					NumericBox numericBox = new NumericBox();
					numericBox.Title = StringsManager.GetString("StepMode_Custom");
					numericBox.Value = 0;
					numericBox.Decimals = 2;
					numericBox.ModalessFormResult = new ModalessFormResultDelegate(delegate(object entity, bool result)
					{
						if (result)
						{
							// Rounded to the two decimals set above, so 1.236 is kept as 1.24. If
							// the box is dismissed, the form stays open with selectedIndex already
							// int.MinValue.
							customValue = (float)Math.Round(numericBox.Value, numericBox.Decimals);
							this.DialogResult = DialogResult.OK;
						}
					});
					numericBox.Show();
				}
				else
				{
					this.DialogResult = DialogResult.OK;
				}
			}
		}
		void btnMenu()
		{
			// Handler for the bottom menu bar's button, wired in both full constructors.
			this.DialogResult = DialogResult.Cancel;
		}

		void titleBar_Tapped(object sender, EventArgs e)
		{
			// The hook is a static on ucTitleBar and may be unset, in which case a tap does
			// nothing.
			if (ucTitleBar.OnCallControlCenter != null)
				ucTitleBar.OnCallControlCenter(this);
		}

	

		#region override event

		protected override void OnPaint(PaintEventArgs e)
		{
			// Fills the client area with the background image, passing black as the color key,
			// then has ArcForm.Entity redraw its bitmaps.
			GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
			ArcForm.Entity.DrawAllBmp();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// The panel starts at (150, 150), 650 by 500, with IsArcScrollBar false. Both full
		/// constructors later switch the arc scroll bar on.
		/// </summary>
		void InitializeComponent()
		{
			this.titleBar = new ucTitleBar();
			this.pnlItems = new VALDENOR.Windows.Controls.ucPanel();
			this.SuspendLayout();
			// 
			// titleBar
			// 
			this.titleBar.Location = new Point(0, 0);
			this.titleBar.Name = "titleBar";
			this.titleBar.TabIndex = 0;
			this.titleBar.Title = "";
			// 
			// pnlItems
			// 
			this.pnlItems.IsArcScrollBar = false;
			this.pnlItems.Location = new Point(150, 150);
			this.pnlItems.Name = "pnlItems";
			this.pnlItems.Size = new Size(650, 500);
			// 
			// ModalRadioListForm
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(800, 800);
			this.Controls.Add(this.pnlItems);
			this.Controls.Add(this.titleBar);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "ModalRadioListForm";
			this.Text = "ModelRadioListForm";
			this.ResumeLayout(false);
		}

		#endregion
	}
}

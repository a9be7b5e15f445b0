/*
 * Shows a half-screen picker with two radio buttons, Average and first-order filter, and checks
 * the one that matches the type passed in. Tapping either button stores its Tag as SelectedItem,
 * closes the form and then raises ModalessFormResult with true, so the caller reads SelectedItem
 * inside that callback. Tapping the title bar closes the form without raising a result.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Module.Functions;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base.SettingForms.Electric
{
	public class EFilterModeForm : ucModalessForm
	{
		#region 字段

		/// <summary>
		/// Assigned only in RadioButton_Tapped, so until a button is tapped it keeps FilterType's
		/// default value.
		/// </summary>
		private FilterType _selectedItem;
		public FilterType SelectedItem { get { return _selectedItem; } }

		#endregion

		#region 控件声明
		ucTitleBar titleBar;
		#endregion

		private System.Drawing.Image _background = ImagesManager.MainScreen.HalfBottomBackground;

		#region 构造函数
		public EFilterModeForm(FilterType type)
		{
			// Must run first because it creates titleBar, which the next lines configure.
			InitializeComponent();

			SuspendLayout();

			BackColor = ThemesManager.Theme.FullScreenBackColor;

			titleBar.Style = TitleBarStyle.LeftButton;
			titleBar.Title = StringsManager.GetString("Filter_Type");
			titleBar.Tapped += titleBar_Tapped;

			#region 平均
			ucRadioButton avgRadioButton = new ucRadioButton();
			avgRadioButton.Size = new System.Drawing.Size(450, 80);
			avgRadioButton.Location = new System.Drawing.Point(175, 50);
			// RadioButton_Tapped casts Tag straight back to FilterType, so every button added here
			// needs a FilterType tag.
			avgRadioButton.Tag = FilterType.Average;
			avgRadioButton.Text = StringsManager.GetString("Filter_Type_Average");
			avgRadioButton.Parent = this;
			// Only sets the visual state; _selectedItem is not touched here.
			avgRadioButton.Checked = type == FilterType.Average;
			avgRadioButton.Tapped += RadioButton_Tapped;
			#endregion

			#region 一阶滤波
			ucRadioButton filterRadioButton = new ucRadioButton();
			filterRadioButton.Size = new System.Drawing.Size(450, 80);
			// The buttons are 85 px apart (50 and 135) and each is 80 px tall, which leaves a 5 px
			// gap.
			filterRadioButton.Location = new System.Drawing.Point(175, 135);
			filterRadioButton.Tag = FilterType.Filter;
			filterRadioButton.Text = StringsManager.GetString("Filter_Type_FirstOrder");
			filterRadioButton.Parent = this;
			filterRadioButton.Checked = type == FilterType.Filter;
			filterRadioButton.Tapped += RadioButton_Tapped;
			#endregion

			ResumeLayout(false);
		}
		#endregion

		private void RadioButton_Tapped(object sender, EventArgs e)
		{
			ucRadioButton rButton = sender as ucRadioButton;
			if (rButton != null)
			{
				// Stored before Close and before the callback so that the callback can already
				// read SelectedItem.
				_selectedItem = (FilterType)rButton.Tag;
				this.Close();
				if (ModalessFormResult != null)
					ModalessFormResult(this, true);
			}
		}

		private void titleBar_Tapped(object sender, EventArgs e)
		{
			// ModalessFormResult is not raised here, so the caller gets no result.
			this.Close();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// The form's client rectangle is used as both the source and the destination area of
			// the background, with black passed as the key colour; base.OnPaint is not called.
			GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, System.Drawing.Color.Black);
			ArcForm.Entity.DrawAllBmp();
		}

		#region  代码生成的释放资源的方法
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
			this.SuspendLayout();
			// 
			// titleBar
			// 
			this.titleBar.Location = new System.Drawing.Point(0, 264);
			this.titleBar.Name = "titleBar";
			this.titleBar.TabIndex = 0;
			this.titleBar.Title = "";
			// 
			// EFilterModeForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 400);
			this.Controls.Add(this.titleBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 400);
			this.Name = "EFilterModeForm";
			this.Text = "EFilterModeForm";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

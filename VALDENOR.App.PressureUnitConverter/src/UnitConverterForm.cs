/*
 * Shows four converter rows, each with a value button and a unit button. Every value shown is the
 * single stored amount, _currentValue expressed in _currentUnit, converted into that row's unit.
 * Tapping a value opens a numeric box, and confirming makes that row the base and the typed number
 * the new amount. Tapping a unit opens a picker that replaces that row's unit. RefreshForm redraws
 * the rows and saves the amount to UnitConverterConfig, while the four unit ids are saved only by
 * the menu button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;

using VALDENOR.UI.Components;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;

using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.App.PressureUnitConverter
{
	public class UnitConverterForm : ucForm
	{
		#region GUI Object Declaration

		private ucMainMenuBar _menuBar;
		/// <summary>
		/// These are parallel arrays indexed by row 0 to 3 and built in the constructor from the
		/// designer buttons. Each button's Tag holds its row index.
		/// </summary>
		private ucButton[] _btnValues;
		private ucButton[] _btnUnits;

		/// <summary>
		/// This holds the invariant _currentUnit == _units[UnitConverterConfig.CurrentIndex], which
		/// is set at load and kept by both tap handlers.
		/// </summary>
		private Unit	 _currentUnit;

		#endregion

		#region Private Values defination...

		private Image _background = ImagesManager.MainScreen.BackGround;
		private Unit[] _units = new Unit[4];
		private double _currentValue = 1;
		/// <summary>
		/// The same precision is used to format every row and to round the number offered in the
		/// entry box.
		/// </summary>
		private int _decimals = 8;

		#endregion

		private ucTitleBar titleBar;
		private ucButton btnValue1;
		private ucButton btnUnit1;
		private ucButton btnValue2;
		private ucButton btnValue3;
		private ucButton btnValue4;
		private ucButton btnUnit2;
		private ucButton btnUnit3;
		private ucButton btnUnit4;
		private System.ComponentModel.IContainer components = null;

		public UnitConverterForm()
		{
			this.InitializeComponent();

			this.SuspendLayout();

			titleBar.Title = StringsManager.GetString("App_PUnitConverter");
			titleBar.Style = TitleBarStyle.LockStyle;
			titleBar.Tapped += new EventHandler(titleBar_Tapped);

			//Initial UI
			this._menuBar = new ucMainMenuBar(ImagesManager.General.Back);
			this._menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(btnMenu);
			this._menuBar.Parent = this;

			_units[0] = Units.GetUnitById(UnitConverterConfig.UnitID1);
			_units[1] = Units.GetUnitById(UnitConverterConfig.UnitID2);
			_units[2] = Units.GetUnitById(UnitConverterConfig.UnitID3);
			_units[3] = Units.GetUnitById(UnitConverterConfig.UnitID4);

			_btnValues = new ucButton[4] { btnValue1, btnValue2, btnValue3, btnValue4 };
			_btnUnits = new ucButton[4] { btnUnit1, btnUnit2, btnUnit3, btnUnit4 };

			_currentValue = UnitConverterConfig.CurrentValue;
			// CurrentIndex indexes _units directly, so the stored value must be between 0 and 3.
			_currentUnit = _units[UnitConverterConfig.CurrentIndex];

			for (int i = 0; i < 4; ++i)
			{
				// Because of the chained assignment, both buttons of a row share one Rectangle
				// value and one Font instance.
				_btnValues[i].TextRect = _btnUnits[i].TextRect = new Rectangle(20, 0 , 240, 100);
				_btnValues[i].Font = _btnUnits[i].Font = new Font("Lucida Sans Unicode", 20, FontStyle.Bold);
				_btnValues[i].AutoAdjustmentFont = true;
				_btnUnits[i].AutoAdjustmentFont = true;
				_btnValues[i].Alignment = Alignment.VCenter_Left ;
				_btnUnits[i].Alignment = Alignment.VCenter_Left;

				_btnValues[i].ActiveImage = ImagesManager.General.UnitConverterLeftActive;
				_btnValues[i].Image = ImagesManager.General.UnitConverterLeft;
				_btnUnits[i].ActiveImage = ImagesManager.General.UnitConverterRightActive;
				_btnUnits[i].Image = ImagesManager.General.UnitConverterRight;

				// The designer sets Tag to an empty string, and the tap handlers cast Tag to int.
				// They therefore depend on this loop having replaced it with the row index.
				_btnUnits[i].Tag = _btnValues[i].Tag = i;

				_btnUnits[i].Text = _units[i].Name;
				// For example, with an amount of 1, the base row shows 1 and every other row shows
				// 1 converted into its own unit, formatted to 8 decimals.
				_btnValues[i].Text = TextConverter.Format(Unit.Convert(_currentValue, _currentUnit, _units[i]), _decimals, false);
			}
			this.ResumeLayout(false);
		}

		/// <summary>
		/// This saves the value to the settings before rewriting all four rows. Callers must set
		/// _currentUnit first so that the conversions use the new base.
		/// </summary>
		private void RefreshForm(double value)
		{
			UnitConverterConfig.CurrentValue = value;
			_currentValue = value;
			for (int i = 0; i < 4; ++i)
			{
				_btnUnits[i].Text = _units[i].Name;
				_btnValues[i].Text = TextConverter.Format(Unit.Convert(_currentValue, _currentUnit, _units[i]), _decimals, false);
			}
		}

		private void btnValue_Tapped(object sender, EventArgs e)
		{
			int index = (int)((sender as ucButton).Tag);
			NumericBox form = new NumericBox();
			form.Title = _units[index].Name;
			form.Message = string.Empty;
			form.Style = TextStyle.Normal;
			// The box starts at the tapped row's own reading, rounded to _decimals places.
			form.Value = Math.Round(Unit.Convert(_currentValue, _currentUnit, _units[index]), _decimals);

			// This runs when the modeless box closes. On confirm, the tapped row becomes the base:
			// its index is saved, its unit becomes _currentUnit and the typed number becomes the
			// amount. On cancel, nothing changes.
			form.ModalessFormResult = delegate(object entity, bool result)
			{
				if (result == true)
				{
					UnitConverterConfig.CurrentIndex = index;
					_currentUnit = _units[index];
					this.RefreshForm((entity as NumericBox).Value);
				}
			};

			// Show returns at once, so the result arrives later through the delegate, which has
			// captured index.
			form.Show();
		}

		private void btnUnit_Tapped(object sender, EventArgs e)
		{
			int index = (int)((sender as ucButton).Tag);
			ucUnitHalfForm form = new ucUnitHalfForm(_units[index]);

			form.ModalessFormResult = delegate(object entity, bool result)
			{
				if (result == true)
				{
					// Only this row's unit changes. The reading keeps the same amount, so the
					// other rows show the same amounts. Unit choices reach the settings file only
					// in btnMenu.
					Unit selected = (entity as ucUnitHalfForm).SelectUnit;
					// The amount is converted only when the base row's unit changes, which keeps
					// _currentUnit equal to _units[CurrentIndex].
					if (index == UnitConverterConfig.CurrentIndex)
					{
						_currentValue = Unit.Convert(_currentValue, _currentUnit, selected);
						_currentUnit = selected;
					}
					_units[index] = selected;
					this.RefreshForm(_currentValue);
				}
			};

			form.Show();
		}

		private void titleBar_Tapped(object sender, EventArgs e)
		{
			// OnCallControlCenter is a static hook. When it is unset, tapping the title does
			// nothing.
			if(ucTitleBar.OnCallControlCenter != null)
				ucTitleBar.OnCallControlCenter(this);
		}

		/// <summary>
		/// Unit ids are written only here, while the amount and the base index are saved as soon as
		/// they change. Setting DialogResult then ends the ShowDialog call in
		/// PressureUnitConverterApp.Open.
		/// </summary>
		private void btnMenu()
		{
			UnitConverterConfig.UnitID1 = _units[0].Id;
			UnitConverterConfig.UnitID2 = _units[1].Id;
			UnitConverterConfig.UnitID3 = _units[2].Id;
			UnitConverterConfig.UnitID4 = _units[3].Id;

			this.DialogResult = DialogResult.OK;
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			// The background fills the whole client area with black used as the color key, and
			// base.OnPaint is not called.
			GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
			ArcForm.Entity.DrawAllBmp();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleBar					= new VALDENOR.UI.Components.ucTitleBar();
			this.btnValue1					= new VALDENOR.Windows.Controls.ucButton();
			this.btnUnit1					= new VALDENOR.Windows.Controls.ucButton();
			this.btnValue2					= new VALDENOR.Windows.Controls.ucButton();
			this.btnValue3					= new VALDENOR.Windows.Controls.ucButton();
			this.btnValue4					= new VALDENOR.Windows.Controls.ucButton();
			this.btnUnit2					= new VALDENOR.Windows.Controls.ucButton();
			this.btnUnit3					= new VALDENOR.Windows.Controls.ucButton();
			this.btnUnit4					= new VALDENOR.Windows.Controls.ucButton();
			this.SuspendLayout();
			// 
			// titleBar
			// 
			this.titleBar.Location			= new System.Drawing.Point(0, 0);
			this.titleBar.Name				= "titleBar";
			this.titleBar.TabIndex			= 0;
			this.titleBar.Title				= "";
			// 
			// btnValue1
			// 
			this.btnValue1.Location			= new System.Drawing.Point(112, 160);
			this.btnValue1.Name				= "btnValue1";
			this.btnValue1.Size				= new System.Drawing.Size(288, 100);
			this.btnValue1.TabIndex			= 1;
			this.btnValue1.Tag				= "";
			this.btnValue1.TransParent		= false;
			this.btnValue1.Tapped			+= new System.EventHandler(this.btnValue_Tapped);
			// 
			// btnUnit1
			// 
			this.btnUnit1.Location			= new System.Drawing.Point(402, 160);
			this.btnUnit1.Name				= "btnUnit1";
			this.btnUnit1.Size				= new System.Drawing.Size(288, 100);
			this.btnUnit1.TabIndex			= 2;
			this.btnUnit1.Tag				= "";
			this.btnUnit1.TransParent		= false;
			this.btnUnit1.Tapped			+= new System.EventHandler(this.btnUnit_Tapped);
			// 
			// btnValue2
			// 
			this.btnValue2.Location			= new System.Drawing.Point(112, 280);
			this.btnValue2.Name				= "btnValue2";
			this.btnValue2.Size				= new System.Drawing.Size(288, 100);
			this.btnValue2.TabIndex			= 3;
			this.btnValue2.Tag				= "";
			this.btnValue2.TransParent		= false;
			this.btnValue2.Tapped			+= new System.EventHandler(this.btnValue_Tapped);
			// 
			// btnValue3
			// 
			this.btnValue3.Location			= new System.Drawing.Point(112, 400);
			this.btnValue3.Name				= "btnValue3";
			this.btnValue3.Size				= new System.Drawing.Size(288, 100);
			this.btnValue3.TabIndex			= 4;
			this.btnValue3.Tag				= "";
			this.btnValue3.TransParent		= false;
			this.btnValue3.Tapped			+= new System.EventHandler(this.btnValue_Tapped);
			// 
			// btnValue4
			// 
			this.btnValue4.Location			= new System.Drawing.Point(112, 520);
			this.btnValue4.Name				= "btnValue4";
			this.btnValue4.Size				= new System.Drawing.Size(288, 100);
			this.btnValue4.TabIndex			= 5;
			this.btnValue4.Tag				= "";
			this.btnValue4.TransParent		= false;
			this.btnValue4.Tapped			+= new System.EventHandler(this.btnValue_Tapped);
			// 
			// btnUnit2
			// 
			this.btnUnit2.Location			= new System.Drawing.Point(402, 280);
			this.btnUnit2.Name				= "btnUnit2";
			this.btnUnit2.Size				= new System.Drawing.Size(288, 100);
			this.btnUnit2.TabIndex			= 6;
			this.btnUnit2.Tag				= "";
			this.btnUnit2.TransParent		= false;
			this.btnUnit2.Tapped			+= new System.EventHandler(this.btnUnit_Tapped);
			// 
			// btnUnit3
			// 
			this.btnUnit3.Location			= new System.Drawing.Point(402, 400);
			this.btnUnit3.Name				= "btnUnit3";
			this.btnUnit3.Size				= new System.Drawing.Size(288, 100);
			this.btnUnit3.TabIndex			= 7;
			this.btnUnit3.Tag				= "";
			this.btnUnit3.TransParent		= false;
			this.btnUnit3.Tapped			+= new System.EventHandler(this.btnUnit_Tapped);
			// 
			// btnUnit4
			// 
			this.btnUnit4.Location			= new System.Drawing.Point(402, 520);
			this.btnUnit4.Name				= "btnUnit4";
			this.btnUnit4.Size				= new System.Drawing.Size(288, 100);
			this.btnUnit4.TabIndex			= 8;
			this.btnUnit4.Tag				= "";
			this.btnUnit4.TransParent		= false;
			this.btnUnit4.Tapped			+= new System.EventHandler(this.btnUnit_Tapped);
			// 
			// UnitConverterForm
			// 
			this.AutoScaleDimensions		= new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode				= System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize					= new System.Drawing.Size(800, 800);
			this.ControlBox					= false;
			this.Controls.Add(this.btnUnit4);
			this.Controls.Add(this.btnUnit3);
			this.Controls.Add(this.btnUnit2);
			this.Controls.Add(this.btnValue4);
			this.Controls.Add(this.btnValue3);
			this.Controls.Add(this.btnValue2);
			this.Controls.Add(this.btnUnit1);
			this.Controls.Add(this.btnValue1);
			this.Controls.Add(this.titleBar);
			this.FormBorderStyle			= System.Windows.Forms.FormBorderStyle.None;
			this.Name						= "UnitConverterForm";
			this.Text						= "UnitConverterForm";
			this.ResumeLayout(false);

		}
	}
}

/*
 * A modeless settings form for the main-screen gauge scale. It chooses whether a custom scale is
 * used, whether negative values are drawn, the range, and the big and small step counts. The
 * constructor copies the current MainScreenCustom values into working fields, builds the option
 * rows, and enables or disables the value rows from the custom switch. Tapping a row opens a
 * second modeless box (range editor, unit picker or numeric box), and that box's result callback
 * updates the working field and the row's tail text. Only the Done button copies the working
 * values back to MainScreenCustom; Cancel just sets DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Text;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Base.Components.GaugeMode
{
	/// <summary>
	/// 自定义量程表
	/// </summary>
	public class CustomGaugeForm : ucModalessForm 
	{
		/// <summary>
		/// Yes/No rows created in InitialForm, where option index 0 is "Yes" and 1 is "No",
		/// matching the order of the options keywords.
		/// </summary>
		private ucListOptionsItem liIsCustom;
		private ucListOptionsItem liDrawNegtive;
		private ucTitleBar titleBar;

		/// <summary>
		/// Painted in OnPaint with black as the transparent color key, not set as BackgroundImage.
		/// </summary>
		private System.Drawing.Image _background = ImagesManager.MainScreen.FullBackground;
		private ucListItem liRange = null;
		private ucListItem liBigStep = null;
		private ucListItem liSmallStep = null;
		private ucButton btnDone;
		private ucButton btnCancel;

		#region 变量
		/// <summary>
		/// 自定义表记
		/// </summary>
		public bool _IsCustom = false;
		/// <summary>
		/// 绘制负数
		/// </summary>
		public bool _NeedDrawNegtive = false;

		/// <summary>
		/// 大格数 
		/// </summary>
		public int _BigStepNum = 5;
		/// <summary>
		/// 小格数
		/// </summary>
		public int _SmallStepNum = 10;

        /// <summary>
        /// 自定义量程
        /// </summary>
        public TPressureRange _customRange = null;
		/// <summary>
		/// Range-editor limits. They are kPa values for pressure and raw ±30 for electric ranges.
		/// EditRange resets them on each call and RangeBox_UnitHandle reads them back when the unit
		/// changes.
		/// </summary>
		private double lowLimit = -100;
		private double highLimit = 1000000;
		private int digits = 0;
		#endregion

		#region 初始化
		/// <summary>
		/// 自定义量程表
		/// </summary>
		public CustomGaugeForm()
		{
			// Working copies. Every edit in this form changes only these fields until
			// btnMenu_Tapped commits them.
			_SmallStepNum = MainScreenCustom.SmallStepNum;
            _BigStepNum = MainScreenCustom.BigStepNum;
            _IsCustom = MainScreenCustom.IsCustom;
            _NeedDrawNegtive = MainScreenCustom.NeedDrawNegtive;
			_customRange = MainScreenCustom.customRange;
			// Creates titleBar, the buttons and panel, so it must run before the property
			// assignments below.
			InitializeComponent();
			this.SuspendLayout();
			this.titleBar.Title = StringsManager.GetString("ScaleSetting");
			this.titleBar.Style = TitleBarStyle.CloseModelessFormButton;
			this.titleBar.Tapped += new EventHandler(titleBar_Tapped);

			//底部按钮
			this.btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
			this.btnCancel.Image = ImagesManager.Control.Cancel;
			this.btnDone.Image = ImagesManager.Control.Ok;
			this.btnDone.ActiveImage = ImagesManager.Control.Ok_Active;

			//面板
			this.panel.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.panel.Image = ImagesManager.MainScreen.PressureSettings.PSettingPanelBackground;
			this.panel.IsArcScrollBar=true;

			// Must follow InitializeComponent because each row is parented to this.panel.
			InitialForm();

            // Index 0 is "Yes", so a true setting selects the first option.
            this.liIsCustom.SelectedIndex = MainScreenCustom.IsCustom ? 0 : 1;
            this.liDrawNegtive.SelectedIndex = MainScreenCustom.NeedDrawNegtive ? 0 : 1;
			// Called directly so the enabled state of the other rows matches the loaded switch.
			// The handler reads only liIsCustom and ignores both arguments.
			liIsCustom_OnOptionsSelectedChanged(new object(),null);
            // Tail texts come from MainScreenCustom, which at this point holds the same values as
            // the working fields.
            this.liRange.TailText = MainScreenCustom.customRange.RangeText;
            this.liBigStep.TailText = MainScreenCustom.BigStepNum.ToString();
            this.liSmallStep.TailText = MainScreenCustom.SmallStepNum.ToString();

            this.ResumeLayout(false);
        }

		/// <summary>
		/// Builds five 550x80 rows stacked at y = 0, 80, 160, 240 and 320 inside the scrolling
		/// panel, and wires each row's change or tap handler.
		/// </summary>
		private void InitialForm()
		{
			#region 自定义
			this.liIsCustom = new VALDENOR.Windows.Controls.ucListOptionsItem();
			//
			// liIsCustom
			// 
			this.liIsCustom.Size = new System.Drawing.Size(550, 80);
			this.liIsCustom.Location = new System.Drawing.Point(0, 0);
			this.liIsCustom.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.liIsCustom.BorderColor =ThemesManager.Theme.ListItemHalfFormBorderClr;
			this.liIsCustom.LocalizableHeadTextKeyword = "StepMode_Custom";
			this.liIsCustom.LocalizeableOptionsTextKeywords = new string[] {"Yes","No"};
			this.liIsCustom.Parent = this.panel;
			this.liIsCustom.OnOptionsSelectedChanged+=new OnOptionsSelectedChangedHandler(liIsCustom_OnOptionsSelectedChanged);
			#endregion
			#region 绘制负数
			this.liDrawNegtive = new VALDENOR.Windows.Controls.ucListOptionsItem();
			//
			// liDrawNegtive
			// 
			this.liDrawNegtive.Size = new System.Drawing.Size(550, 80);
			this.liDrawNegtive.Location = new System.Drawing.Point(0, 80);
			this.liDrawNegtive.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.liDrawNegtive.BorderColor =ThemesManager.Theme.ListItemHalfFormBorderClr;
			this.liDrawNegtive.LocalizableHeadTextKeyword = "DrawNegtive";
			this.liDrawNegtive.LocalizeableOptionsTextKeywords = new string[] {"Yes","No"};
			this.liDrawNegtive.Parent = this.panel;
			this.liDrawNegtive.OnOptionsSelectedChanged+=new OnOptionsSelectedChangedHandler(liDrawNegtive_OnOptionsSelectedChanged);
			#endregion
			#region 量程范围
			this.liRange = new VALDENOR.Windows.Controls.ucListItem();
			//
			// range
			// 
			this.liRange.Size = new System.Drawing.Size(550, 80);
			this.liRange.Location = new System.Drawing.Point(0, 160);
			this.liRange.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.liRange.BorderColor =ThemesManager.Theme.ListItemHalfFormBorderClr;
			this.liRange.LocalizableHeadTextKeyword = "Range";			
			
			this.liRange.Parent = this.panel;
			this.liRange.Tapped+=new EventHandler(liRange_Tapped);

			#endregion
			#region 大格数
			this.liBigStep = new VALDENOR.Windows.Controls.ucListItem();
			//
			// liBigStep
			// 
			this.liBigStep.Size = new System.Drawing.Size(550, 80);
			this.liBigStep.Location = new System.Drawing.Point(0, 240);
			this.liBigStep.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.liBigStep.BorderColor =ThemesManager.Theme.ListItemHalfFormBorderClr;
			this.liBigStep.HeadImageVisible = true;
			this.liBigStep.HeadImage =ImagesManager.MainScreen.BigStep;
			this.liBigStep.LocalizableHeadTextKeyword = "BigStep";
			this.liBigStep.Parent = this.panel;
			this.liBigStep.Tapped+=new EventHandler(liBigStep_Tapped);

			#endregion
			#region 小格数
			this.liSmallStep = new VALDENOR.Windows.Controls.ucListItem();
			//
			// liSmallStep
			// 
			this.liSmallStep.Size = new System.Drawing.Size(550, 80);
			this.liSmallStep.Location = new System.Drawing.Point(0, 320);
			this.liSmallStep.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.liSmallStep.BorderColor =ThemesManager.Theme.ListItemHalfFormBorderClr;
			this.liSmallStep.HeadImageVisible = true;
			this.liSmallStep.HeadImage = ImagesManager.MainScreen.SmallStep;
			this.liSmallStep.LocalizableHeadTextKeyword = "SmallStep";
			this.liSmallStep.Parent = this.panel;
			this.liSmallStep.Tapped+=new EventHandler(liSmallStep_Tapped);

			#endregion
			
			// The range and both step rows use the text style, so their value shows as tail text.
			this.liRange.ItemStyle =
				this.liBigStep.ItemStyle = 
				this.liSmallStep.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.Text;
		}

		/// <summary>
		/// Opens a keypad prefilled with the tapped row's tail text, capped at 20 characters. On
		/// confirm it writes the typed text back to that row only, leaving every working field
		/// untouched.
		/// </summary>
		private void keypadEdit_Tapped(object sender, EventArgs e)
		{
			ucListItem item = sender as ucListItem;
			if (item != null)
			{
				KeypadBox box = new KeypadBox(true, false);
				box.Title = item.HeadText;
				box.PadText = item.TailText;
				//限制最大输入数为20
				box.MaxLength = 20;
				box.ModalessFormResult = delegate(object entity, bool result)
				                         	{
				                         		if (result)
				                         		{
				                         			item.TailText = (entity as  KeypadBox).PadText;
				                         		}
				                         	};
				box.Show();
			}
		}//keypadEdit_Tapped
		#endregion
		#region 事件处理

		/// <summary>
		/// Option 0 ("Yes") enables the range, step and negative rows; "No" disables them.
		/// Disabling keeps their current working values, and Done still commits them.
		/// </summary>
		private void liIsCustom_OnOptionsSelectedChanged(object sender, EventArgs e)
		{
			_IsCustom = (this.liIsCustom.SelectedIndex == 0);

			if(_IsCustom){
				this.liRange.Enabled			
					=this.liBigStep.Enabled			
					=this.liSmallStep.Enabled			
					=this.liDrawNegtive.Enabled=true;
			}
			else{
				this.liRange.Enabled			
					=this.liBigStep.Enabled			
					=this.liSmallStep.Enabled			
					=this.liDrawNegtive.Enabled=false;
			}
		}//liIsCustom_OnOptionsSelectedChanged

		/// <summary>
		/// Index 0 ("Yes") turns on drawing of negative values.
		/// </summary>
		private void liDrawNegtive_OnOptionsSelectedChanged(object sender, EventArgs e)
		{
			_NeedDrawNegtive = (this.liDrawNegtive.SelectedIndex == 0);
		}//liDrawNegtive_OnOptionsSelectedChanged



		private void liRange_Tapped(object sender, EventArgs e)
		{
			// Edits the working range, not the committed MainScreenCustom one.
			EditRange(_customRange);
		}//liRange_Tapped

		/// <summary>
		/// 设置量程
		/// </summary>
		/// <param name="range"></param>
		protected void EditRange(TRange range)
		{
            // Reset on every call, because an earlier electric edit may have left the limits at
            // ±30.
            lowLimit = -100d;
            highLimit = 1000000d;
			RangeEditForm rangeBox = null;
            string title = StringsManager.GetString("Range");
			//电量清零时有特殊处理
			if(range.Unit is ElectricUnit)
			{//电量
				// Electric ranges use fixed ±30 bounds with no unit conversion, and pass no unit
				// handler, so the unit cannot be changed there.
				lowLimit = -30;
				highLimit = 30;
				rangeBox = new RangeEditForm(title,range.LRV,range.URV,range.Decimals,lowLimit,highLimit,true,true,range.Unit,null);
			}else{//压力
                // Absolute pressure cannot go below zero, so its lower bound becomes 0.
                if ((range as TPressureRange).PType == PressureType.Absolute)
                {
                    lowLimit=0;
                    highLimit = 1000000.0001;
                }
                // The kPa limits are converted to the range's unit and rounded to its decimals.
                // For example, with kPa and 0 decimals, 1000000 stays 1000000 and is then capped
                // to 999999 on the next line, presumably the most the editor can show.
                double left = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, range.Unit), range.Decimals);
				double right = Math.Round(Unit.Convert(highLimit,PressureUnit.kPa,range.Unit),range.Decimals);
				right =  right > 999999 ? 999999 : right;

				// Records the range's digit count from the range being edited.
				digits=range.Digits;
				rangeBox = new RangeEditForm(title,range.LRV,range.URV,range.Decimals,left,right,true,false,range.Unit,
					new RangeEditFormUnitHandler(RangeBox_UnitHandle));
			}
			// On confirm, the editor's bounds and unit first go into a plain TRange with unbounded
			// limits, then into a new TPressureRange. Its pressure type is read from the
			// PressureChannel in IPM.Entity rather than from the range being edited.
			rangeBox.ModalessFormResult = delegate(object entity, bool result)
			                              	{
			                              		if (result)
			                              		{
			                              			TRange newRange = new TRange(
			                              				range.Name, range.Digits,
			                              				(entity as RangeEditForm).Lower,
			                              				(entity as RangeEditForm).Upper, double.MinValue,
			                              				double.MaxValue, (entity as RangeEditForm).Unit,
			                              				"");
			                              			this._customRange = new TPressureRange("", newRange.Digits, newRange.LRV,
			                              			                                       newRange.URV, newRange.LrvLimit,
			                              			                                       newRange.UrvLimit,
			                              			                                       (PressureUnit) newRange.Unit,
			                              			                                       ((PressureChannel)IPM.Entity).PType,"");
			                              			// Shows the new range text; MainScreenCustom is
			                              			// updated only by Done.
			                              			this.liRange.TailText = this._customRange.RangeText;
			                              		}
			                              	};
			rangeBox.Show();
		}


		/// <summary>
		/// Opens a unit picker for the range editor. On a pick, it converts the stored kPa limits
		/// into the new unit at the editor's current decimals, applies the same 999999 cap as
		/// EditRange, and hands unit and bounds to the editor via SetPressureUnit. It depends on
		/// lowLimit and highLimit from the most recent EditRange call.
		/// </summary>
		void RangeBox_UnitHandle(VALDENOR.UI.Components.RangeEditForm rangeBox,Unit unit)
		{
			ucUnitHalfForm form = new ucUnitHalfForm(unit);
			form.ModalessFormResult = delegate(object entity, bool result)
				{
					if (result)
					{
						Unit unitNew = (entity as ucUnitHalfForm).SelectUnit;						
						double left = Math.Round(Unit.Convert(this.lowLimit,PressureUnit.kPa,unitNew),rangeBox.Decimals);
						double right = Math.Round(Unit.Convert(this.highLimit,PressureUnit.kPa,unitNew),rangeBox.Decimals);
						right =  right > 999999 ? 999999 : right;
						rangeBox.SetPressureUnit(unitNew,left,right);
					}
				};
			form.Show();
		}

		/// <summary>
		/// Asks for the big step count in the range 2 to 10, starting from the current working
		/// value. The result is cast to int and shown in the row only if confirmed.
		/// </summary>
		private void liBigStep_Tapped(object sender, EventArgs e)
		{
			NumericBox numBox = new NumericBox();
			numBox.Style = VALDENOR.Windows.Helper.TextStyle.Number;    
			numBox.Value = _BigStepNum;
			numBox.LowLimit=2;
			numBox.HighLimit=10;
			numBox.Message="(2~10)";

			numBox.Title = this.liBigStep.HeadText;
			
			numBox.ModalessFormResult =delegate(object entity, bool result)
			                           	{
			                           		if (result)
			                           		{
			                           			_BigStepNum = (int) numBox.Value;
			                           			this.liBigStep.TailText = _BigStepNum.ToString();
			                           		}
			                           	};
			numBox.Show();
		}

		/// <summary>
		/// Same as the big step editor, but for the small step count, also limited to 2 to 10.
		/// </summary>
		private void liSmallStep_Tapped(object sender, EventArgs e)
		{
			NumericBox numBox = new NumericBox();
			numBox.Style = VALDENOR.Windows.Helper.TextStyle.Number;    
			numBox.Value = _SmallStepNum;
			numBox.LowLimit=2;
			numBox.HighLimit=10;
			numBox.Message="(2~10)";
			numBox.Title = this.liSmallStep.HeadText;
			numBox.ModalessFormResult =delegate(object entity, bool result)
			                           	{
			                           		if (result)
			                           		{
			                           			_SmallStepNum = (int) numBox.Value;
			                           			this.liSmallStep.TailText = _SmallStepNum.ToString();
			                           		}
			                           	};
			numBox.Show();
		}



		/// <summary>
		/// Closes the form without committing; the working values are dropped.
		/// </summary>
		private void titleBar_Tapped(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Cancel only sets DialogResult and leaves MainScreenCustom as it was.
		/// </summary>
		private void btnBack_Tapped(object sender, EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// Done commits all five working values to MainScreenCustom, including the range and step
		/// values when the custom switch is off, then sets DialogResult.OK.
		/// </summary>
		private void btnMenu_Tapped(object sender, EventArgs e)
		{
            MainScreenCustom.SmallStepNum = _SmallStepNum;
            MainScreenCustom.BigStepNum = _BigStepNum;
            MainScreenCustom.IsCustom = _IsCustom;
            MainScreenCustom.NeedDrawNegtive = _NeedDrawNegtive;
            MainScreenCustom.customRange = _customRange;
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}//btnMenu_Tapped

		#endregion
		#region 绘制/事件处理
		/// <summary>
		/// Draws the full background with black as the color key, then asks ArcForm.Entity to
		/// redraw its bitmaps over it.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{			
			//画背景			
			GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);

			ArcForm.Entity.DrawAllBmp();
		}

		#endregion

		#region Windows 窗体设计器生成的代码
		private VALDENOR.Windows.Controls.ucPanel panel;
		/// <summary>
		/// Container for designer components; it is disposed only if it was assigned.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
			this.btnDone = new VALDENOR.Windows.Controls.ucButton();
			this.btnCancel = new VALDENOR.Windows.Controls.ucButton();
			this.panel = new ucPanel();
			this.SuspendLayout();
			// 
			// titleBar
			// 
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "titleBar";
			this.titleBar.TabIndex = 0;
			this.titleBar.Title = "";
			// 
			// btnDone
			// 
			this.btnDone.Location = new System.Drawing.Point(400, 679);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(400, 121);
			this.btnDone.TabIndex = 7;
			this.btnDone.TransParent = false;
			this.btnDone.Tapped += new System.EventHandler(this.btnMenu_Tapped);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(0, 679);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(400, 121);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.TransParent = false;
			this.btnCancel.Tapped += new System.EventHandler(this.btnBack_Tapped);
			// 
			// panel
			// 
			this.panel.AutoScroll=true;
			this.panel.IsArcScrollBar = false;
			this.panel.Location = new System.Drawing.Point(125, 150);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(675, 501);

			// 
			// CustomGaugeForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800,800);
			this.Controls.Add(this.panel);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.titleBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "CustomGaugeForm";
			this.Text = "CustomGaugeForm";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

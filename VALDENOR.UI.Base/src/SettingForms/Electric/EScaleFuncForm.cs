/*
 * Edits the measurement channel's scaling settings through an enable switch and a panel of four
 * list items: transfer function type, input range, output range and output decimals. The
 * constructor builds _config from the channel's ScaleConfig and fills each item's tail text from
 * it. Each item opens a secondary modeless editor. When that editor accepts, its callback updates
 * _config, refreshes the affected texts and stores new ScaleConfig(_config) back into the channel
 * settings. Every accepted change is therefore saved straight away, and closing through the title
 * bar has nothing pending.
 */
using System;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Functions;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Module.Common;

namespace VALDENOR.UI.Base.SettingForms.Electric
{
	public class EScaleFuncForm : ucModalessForm
	{
		#region 字段
		private System.ComponentModel.IContainer components = null;
		private ucTitleBar titleBar;
		private Windows.Controls.ucSwitchButton btnEnable;
		private Windows.Controls.ucPanel pnl;

		private Windows.Controls.ucListItem liFunctionType;
		private Windows.Controls.ucListItem liElectricRange;
		private Windows.Controls.ucListItem liScalingRange;
		private Windows.Controls.ucListItem liScaleRangeDecimals;

		/// <summary>
		/// Working settings for this form; every save passes new ScaleConfig(_config) to the
		/// channel settings rather than _config itself.
		/// </summary>
		private ScaleConfig _config;

		private System.Drawing.Image _background = ImagesManager.MainScreen.HalfBottomBackground;

		#endregion

		#region 构造函数
		public EScaleFuncForm()
		{
			InitializeComponent();

			SuspendLayout();

			// Placed at y=264, under the 264 px tall switch and panel area of the 800x400 client.
			titleBar = new ucTitleBar();
			titleBar.Location = new System.Drawing.Point(0, 264);
			titleBar.Style = TitleBarStyle.LeftButton;
			titleBar.Title = StringsManager.GetString("Scale");
			titleBar.Tapped += titleBar_Tapped;
			titleBar.Parent = this;

			btnEnable = new ucSwitchButton();
			btnEnable.Location = new System.Drawing.Point(0, 18);
			btnEnable.Size = new System.Drawing.Size(180, 236);
			btnEnable.SwitchOptionsState = false;
			btnEnable.TransParent = false;
			btnEnable.BackgroundImage = _background;
			btnEnable.Tapped += btnEnable_Tapped;
			btnEnable.Parent = this;
			btnEnable.SwitchLocation = new System.Drawing.Point(89, 93);

			pnl = new ucPanel();
			pnl.Location = new System.Drawing.Point(180, 0);
			pnl.Size = new System.Drawing.Size(620, 264);
			pnl.BackColor = ThemesManager.Theme.FullScreenBackColor;
			pnl.Image = ImagesManager.MainScreen.ScalePanelBack;

			pnl.IsArcScrollBar = true;


			#region 函数类型
			liFunctionType = new Windows.Controls.ucListItem();
			liFunctionType.Location = new System.Drawing.Point(0, 0);
			liFunctionType.Size = new System.Drawing.Size(440, 88);
			liFunctionType.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold);
			liFunctionType.BackColor = ThemesManager.Theme.FullScreenBackColor;
			liFunctionType.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
			liFunctionType.HeadText = StringsManager.GetString("Scale_Type");
			liFunctionType.Tapped += liFunctionType_Tapped;
			liFunctionType.Parent = pnl;
			#endregion

			#region 电流范围
			liElectricRange = new Windows.Controls.ucListItem();
			// The list items are stacked every 88 px (0, 88, 176, 264).
			liElectricRange.Location = new System.Drawing.Point(0, 88);
			liElectricRange.Size = new System.Drawing.Size(440, 88);
			liElectricRange.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold);
			liElectricRange.BackColor = ThemesManager.Theme.FullScreenBackColor;
			liElectricRange.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
			liElectricRange.HeadText = StringsManager.GetString("Scale_Input_Range");
			liElectricRange.Tapped += liElectricRange_Tapped;
			liElectricRange.Parent = pnl;
			#endregion

			#region 缩放范围
			liScalingRange = new Windows.Controls.ucListItem();
			liScalingRange.Location = new System.Drawing.Point(0, 176);
			liScalingRange.Size = new System.Drawing.Size(440, 88);
			liScalingRange.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold);
			liScalingRange.BackColor = ThemesManager.Theme.FullScreenBackColor;
			liScalingRange.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
			liScalingRange.HeadText = StringsManager.GetString("Scale_Output_Range");
			liScalingRange.Tapped += liScalingRange_Tapped;
			liScalingRange.Parent = pnl;
			#endregion

			#region 小数位数
			liScaleRangeDecimals = new Windows.Controls.ucListItem();
			// Starts at y=264, the panel's own height, so it lies outside the panel's initial 264
			// px area.
			liScaleRangeDecimals.Location = new System.Drawing.Point(0, 264);
			liScaleRangeDecimals.Size = new System.Drawing.Size(440, 88);
			liScaleRangeDecimals.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold);
			liScaleRangeDecimals.BackColor = ThemesManager.Theme.FullScreenBackColor;
			liScaleRangeDecimals.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
			liScaleRangeDecimals.HeadText = StringsManager.GetString("Decimals");
			liScaleRangeDecimals.Tapped += liScaleRangeDecimals_Tapped;
			liScaleRangeDecimals.Parent = pnl;
			// Only the last item has its border turned off.
			liScaleRangeDecimals.Border = false;
			#endregion

			pnl.Parent = this;

			#region 数据初始化
			_config = new ScaleConfig(Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig);

			this.btnEnable.SwitchOptionsState = _config.ScaleEnable;

			// Any value other than Linear is shown as Square, here and in the type callback.
			this.liFunctionType.TailText = _config.XferFuncType == XferFunType.Linear ? StringsManager.GetString("Scale_Linear") : StringsManager.GetString("Scale_Square");
			// The initial texts use plain ToString on the bounds; the edit callbacks later
			// reformat them through TextConverter.Format with a decimals count.
			this.liElectricRange.TailText = string.Format("({0}~{1}){2}", _config.InputLrv.ToString(), _config.InputUrv.ToString(), _config.InputUnitName);
			this.liScalingRange.TailText = string.Format("({0}~{1}){2}", _config.OutputLrv.ToString(), _config.OutputUrv.ToString(), _config.OutputUnitName);
			this.liScaleRangeDecimals.TailText = _config.OutputDecimals.ToString();
			#endregion

			ResumeLayout(false);
		}
		#endregion

		private void btnEnable_Tapped(object sender, EventArgs e)
		{
			// Reads the switch state when the tap arrives and saves it immediately, with no
			// confirmation step.
			_config.ScaleEnable = btnEnable.SwitchOptionsState;
			Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig = new ScaleConfig(_config);
		}

		//函数类型
		private void liFunctionType_Tapped(object sender, EventArgs e)
		{
			EScaleFuncTypeForm modeForm = new EScaleFuncTypeForm(this._config.XferFuncType);
			modeForm.ModalessFormResult = delegate(object entity, bool result)
			{
				if (result)
				{
					// modeForm is captured by this closure, so its SelectedItem is read only after
					// the picker reports true.
					_config.XferFuncType = modeForm.SelectedItem;
					liFunctionType.TailText = _config.XferFuncType == XferFunType.Linear ? StringsManager.GetString("Scale_Linear") : StringsManager.GetString("Scale_Square");
					Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig = new ScaleConfig(_config);
				}
			};
			modeForm.Show();
		}

		private void liElectricRange_Tapped(object sender, EventArgs e)
		{
			// The unit and decimals come from the channel's InnerRange, not from _config, and the
			// callback uses them for both rounding and display.
			var unit = Electricity.Entity.MeasurementChannel.InnerRange.Unit;
			var decimals = Electricity.Entity.MeasurementChannel.InnerRange.Decimals;

			// The input range editor gets fixed limits of -30 and 30.
			var box = new RangeEditForm(StringsManager.GetString("Scale_Input_Range"), _config.InputLrv, _config.InputUrv, decimals, -30, 30);
			box.ModalessFormResult = delegate(object entity, bool result)
			{
				if (result)
				{
					// Bounds are rounded to the InnerRange decimals, for example 4.1236 with 3
					// decimals becomes 4.124; Math.Round's default rounds midpoints to even.
					_config.InputLrv = Math.Round((entity as RangeEditForm).Lower, decimals);
					_config.InputUrv = Math.Round((entity as RangeEditForm).Upper, decimals);
					this.liElectricRange.TailText = string.Format("({0}~{1}){2}", SelreFen.Conversion.TextConverter.Format(_config.InputLrv, decimals, false), SelreFen.Conversion.TextConverter.Format(_config.InputUrv, decimals, false), unit.Name);
					Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig = new ScaleConfig(_config);
				}
			};
			box.Show();
		}

		private void liScalingRange_Tapped(object sender, EventArgs e)
		{
			// For a TextualUnit, the saved custom name is put on the looked-up unit so the editor
			// shows the text the user entered before.
			SelreFen.Application.Core.Unit unit = SelreFen.Application.Core.Units.GetUnitById(_config.OutputUnitID);
			if (unit is SelreFen.Application.Core.TextualUnit)
				unit.Name = _config.OutputUnitName;

			// The output range has no numeric limits, and ScaleUnitSelect is handed over as the
			// handler that edits the unit.
			var box = new RangeEditForm(
				StringsManager.GetString("Scale_Output_Range"),
				_config.OutputLrv, _config.OutputUrv, _config.OutputDecimals,
				double.MinValue, double.MaxValue,
				true, true, unit, ScaleUnitSelect);
			box.ModalessFormResult = delegate (object entity, bool result)
			{
				if (result)
				{
					// The ID is set to 2000 whatever unit was chosen; the name is taken from the
					// editor's Unit, which ScaleUnitSelect may have replaced.
					_config.OutputUnitID = 2000;
					_config.OutputUnitName = (entity as RangeEditForm).Unit.Name;
					// Rounded with the current OutputDecimals; a later change of decimals only
					// reformats the text and does not re-round these stored bounds.
					_config.OutputLrv = Math.Round((entity as RangeEditForm).Lower, _config.OutputDecimals);
					_config.OutputUrv = Math.Round((entity as RangeEditForm).Upper, _config.OutputDecimals);
					this.liScalingRange.TailText = string.Format("({0} ~ {1}) {2}", SelreFen.Conversion.TextConverter.Format(_config.OutputLrv, _config.OutputDecimals, false), SelreFen.Conversion.TextConverter.Format(_config.OutputUrv, _config.OutputDecimals, false), _config.OutputUnitName);
					Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig = new ScaleConfig(_config);
				}
			};
			box.Show();
		}

		//单位输入处理的方法
		private void ScaleUnitSelect(RangeEditForm box, SelreFen.Application.Core.Unit unit)
		{
			// Prefills a text entry with the current unit name; on acceptance the text is wrapped
			// in a new TextualUnit and pushed into the open range editor, whose Unit is then read
			// when that editor itself is accepted.
			StringUnitBox unitEditForm = new StringUnitBox();
			unitEditForm.PadText = unit.Name;
			unitEditForm.ModalessFormResult = delegate(object entity, bool result)
			{
				if (result)
				{
					SelreFen.Application.Core.TextualUnit ntUnit = new SelreFen.Application.Core.TextualUnit(unitEditForm.PadText);
					box.SetElectricUnit(ntUnit);
				}
			};
			unitEditForm.Show();
		}

		private void liScaleRangeDecimals_Tapped(object sender, EventArgs e)
		{
			NumericBox nBox = new NumericBox();
			nBox.Title = liScaleRangeDecimals.HeadText;
			// The message text matches the 0 to 5 limits set below, so both need to change
			// together.
			nBox.Message = "(0 ~ 5)";
			nBox.LowLimit = 0;
			nBox.HighLimit = 5;
			nBox.Style = Windows.Helper.TextStyle.Integer;
			nBox.Value = _config.OutputDecimals;

			nBox.ModalessFormResult = delegate(object entity, bool result)
			{
				if (result)
				{
					// The value is cast to int, which fits the Integer style set above.
					_config.OutputDecimals = (int)(entity as NumericBox).Value;
					this.liScaleRangeDecimals.TailText = this._config.OutputDecimals.ToString();
					// The output range text is rebuilt because its formatting depends on
					// OutputDecimals, which just changed.
					this.liScalingRange.TailText = string.Format("({0} ~ {1}) {2}", SelreFen.Conversion.TextConverter.Format(_config.OutputLrv, _config.OutputDecimals, false), SelreFen.Conversion.TextConverter.Format(_config.OutputUrv, _config.OutputDecimals, false), _config.OutputUnitName);
					Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig = new ScaleConfig(_config);
				}
			};
			nBox.Show();
		}

		private void titleBar_Tapped(object sender, EventArgs e)
		{
			// Nothing needs saving here because each editor already stored its change.
			this.Close();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// Painted the same way as the filter picker: the background is drawn over the client
			// rectangle with black as the key colour, and base.OnPaint is not called.
			GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, System.Drawing.Color.Black);
			ArcForm.Entity.DrawAllBmp();
		}

		#region 代码生成的释放资源的方法
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 400);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 400);
			this.Name = "EScaleFuncForm";
			this.Text = "EScaleFuncForm";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

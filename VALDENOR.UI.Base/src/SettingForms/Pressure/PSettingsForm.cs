/*
 * Presents a settings screen for the pressure channel held by IPM.Entity, which is cast to both
 * PressureChannel and PressureModule throughout. The constructor builds a title bar and a
 * scrolling panel of list rows, then fills each row from the channel's current settings. Stability
 * and tare settings are edited on local copies and written back to the channel only when the back
 * button is tapped. Pressure type, reading rate and alarm settings are applied to the channel or
 * module at once. Numeric rows open a NumericBox or RangeEditForm, whose result callback stores
 * the accepted value and refreshes the row's tail text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.Base.SettingForms.Pressure
{
    //==[设置]的Pressure压力设置界面==
    public class PSettingsForm : ucModalessForm
    {
        //压力稳定设置配置
        private StableConfig stableConfig;
        /// <summary>
        /// Working copy of the channel's tare settings, copied in the constructor and copied back
        /// to the channel when the back button is tapped.
        /// </summary>
        private TareConfig tareConfig;

        /// <summary>
        /// Unit in which tareConfig.TareValue is stored, looked up from tareConfig.UnitID. Every
        /// display and edit of the tare converts between this unit and the channel's current PUnit.
        /// </summary>
        private Unit tareUnit;

        //界面背景
        private Image _background = ImagesManager.MainScreen.FullBackground;

        /// <summary>
        /// Creates all controls between SuspendLayout and ResumeLayout so layout runs once at the
        /// end. It then reads the current settings, so IPM.Entity must already be a PressureChannel
        /// and PressureModule; otherwise the casts throw InvalidCastException.
        /// </summary>
        public PSettingsForm()
        {
            InitializeComponent();

            //##创建界面各个UI控件及其内容初始化##
            this.SuspendLayout();
            #region 标题栏
            // Back-style title bar. Tapping it saves the working copies and closes the form.
            titleBar = new ucTitleBar();
            titleBar.Title = VALDENOR.Resources.StringsManager.GetString("PressureSetting");
            titleBar.Location = new Point(0, 0);
            titleBar.Style = TitleBarStyle.Back; ;
            titleBar.Tapped += titleBar_Tapped;
            titleBar.Parent = this;
            #endregion

            #region 容器panel
            // The rows stack 85 px apart from y=5 to y=685, so the last row ends at 770. That is
            // taller than the 520 px panel, so the panel has to scroll.
            pnl = new ucPanel();
            pnl.Location = new Point(115, 140);
            pnl.Size = new Size(685, 520);
            pnl.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;
            pnl.Image = ImagesManager.MainScreen.PressureSettings.PSettingPanelBackground;
            pnl.IsArcScrollBar = true;
            #endregion

            #region 压力类型
            liPType = new ucListOptionsItem();
            liPType.Location = new Point(10, 5);
            liPType.Size = new Size(550, 85);
            liPType.Font = new Font("Arial", 20F, FontStyle.Bold);
            liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // Index 0 is gauge and index 1 is absolute. The change handler casts SelectedIndex
            // straight to PressureType, so this order must match the enum's values.
            liPType.LocalizeableOptionsTextKeywords = new[] { "PressureType_Gauge", "PressureType_Absolute" };
            liPType.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liPType.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liPType.HeadImageVisible = true;
            // Writes the new type to the channel as soon as the selection changes.
            liPType.OnOptionsSelectedChanged += liPType_OnOptionsSelectedChanged;
            liPType.Parent = pnl;
            liPType.HeadImage = ImagesManager.MainScreen.PressureTypeIcon;
            #endregion

            #region 读数速率
            liRate = new ucListItem();
            liRate.Location = new Point(10, 90);
            liRate.Size = new Size(550, 85);
            liRate.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;
            liRate.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liRate.Font = new Font("Arial", 20F, FontStyle.Bold);
            liRate.LocalizableHeadTextKeyword = "Reading_Rate";
            liRate.HeadImageVisible = true;
            // Opens the reading-rate editor unless a switch test is active.
            liRate.Tapped += liRate_Tapped;
            liRate.Parent = pnl;
            liRate.HeadImage = ImagesManager.MainScreen.ReadingRateIcon;
            #endregion

            #region 压力稳定使能
            liStableEnable = new ucListOnOffItem();
            liStableEnable.Location = new Point(10, 175);
            liStableEnable.Size = new Size(550, 85);
            liStableEnable.Font = new Font("Arial", 20F, FontStyle.Bold);
            liStableEnable.LocalizableHeadTextKeyword = "Stable_Enable";
            liStableEnable.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liStableEnable.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liStableEnable.HeadImageVisible = true; ;
            liStableEnable.Border = false;
            liStableEnable.HeadImage = ImagesManager.MainScreen.StabilityIcon;
            // The handler reads SwitchState and enables or disables the stability limit and time
            // rows to match.
            liStableEnable.Tapped += liStableEnable_Tapped;
            liStableEnable.Parent = pnl;

            #endregion

            #region 压力稳定判定阈值
            liStableLimit = new ucListItem();
            liStableLimit.Location = new Point(10, 260);
            liStableLimit.Size = new Size(550, 85);
            liStableLimit.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liStableLimit.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liStableLimit.Font = new Font("Arial", 20F, FontStyle.Bold);
            // Edit-style rows open an input box when tapped.
            liStableLimit.ItemStyle = ListItemStyle.Edit;
            liStableLimit.LocalizableHeadTextKeyword = "Settings_Stability";
            liStableLimit.HeadImageVisible = true;
            liStableLimit.Border = false;
            liStableLimit.Tapped += liStableLimit_Tapped;
            liStableLimit.Parent = pnl;

            #endregion

            #region 压力稳定判定时间
            liStableTime = new ucListItem();
            liStableTime.Location = new Point(10, 345);
            liStableTime.Size = new Size(550, 85);
            liStableTime.BackColor = ThemesManager.Theme.FullScreenBackColor;            
            liStableTime.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liStableTime.Font = new Font("Arial", 20F, FontStyle.Bold);
            liStableTime.ItemStyle = ListItemStyle.Edit;
            liStableTime.LocalizableHeadTextKeyword = "Stable_TimeSeconds";
            liStableTime.HeadImageVisible = true;
            liStableTime.Tapped += liStableTime_Tapped;
            liStableTime.Parent = pnl;
            #endregion

            #region 使用者自定义报警上下限

            liUserAlarmRangeEnable = new ucListOnOffItem();
            liUserAlarmRangeEnable.Location = new Point(10, 430);
            liUserAlarmRangeEnable.Size = new Size(550, 85);
            liUserAlarmRangeEnable.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liUserAlarmRangeEnable.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
       
            liUserAlarmRangeEnable.Font = new Font("Arial", 20F, FontStyle.Bold);
            liUserAlarmRangeEnable.LocalizableHeadTextKeyword = "Alarm_Enable";
            liUserAlarmRangeEnable.HeadImageVisible = true;
            liUserAlarmRangeEnable.HeadImage = ImagesManager.MainScreen.AlarmIcon;
            // Alarm enable is applied to the channel immediately, not on back.
            liUserAlarmRangeEnable.OnSwitchaStateChangedEvent += liUserAlarmRangeEnable_OnSwitchaStateChangedEvent;
            liUserAlarmRangeEnable.Parent = pnl;


            liUserAlarmRangeEnable.Border = false;

            pnl.Parent = this;

            liUserAlarmRange = new ucListItem();
            liUserAlarmRange.Location = new Point(10, 515);
            liUserAlarmRange.Size = new Size(550, 85);
            liUserAlarmRange.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liUserAlarmRange.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liUserAlarmRange.Font = new Font("Arial", 20F, FontStyle.Bold);
            liUserAlarmRange.ItemStyle = ListItemStyle.Edit;
            liUserAlarmRange.LocalizableHeadTextKeyword = "Alarm_Range";
            liUserAlarmRange.HeadImageVisible = true;
            liUserAlarmRange.Tapped += liUserAlarmRange_Tapped;
            liUserAlarmRange.Parent = pnl;

            #endregion

            #region 压力Tare设置
            liTareEnable = new ucListOnOffItem();
            liTareEnable.Location = new Point(10, 600);
            liTareEnable.Size = new Size(550, 85);
            liTareEnable.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liTareEnable.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liTareEnable.Font = new Font("Arial", 20F, FontStyle.Bold);
            liTareEnable.LocalizableHeadTextKeyword = "Tare";
            liTareEnable.HeadImageVisible = true;
            liTareEnable.Border = false;
            liTareEnable.HeadImage = ImagesManager.MainScreen.TareIcon;
            liTareEnable.OnSwitchaStateChangedEvent += liTareEnable_OnSwitchaStateChangedEvent;
            liTareEnable.Parent = pnl;

            liTare = new ucListItem();
            liTare.Location = new Point(10, 685);
            liTare.Size = new Size(550, 85);
            liTare.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liTare.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liTare.Font = new Font("Arial", 20F, FontStyle.Bold);
            liTare.ItemStyle = ListItemStyle.Edit;
            liTare.LocalizableHeadTextKeyword = "Tare_Value";
            liTare.HeadImageVisible = true;
            liTare.Tapped += liTare_Tapped;
            liTare.Parent = pnl;

            #endregion

            //##初始化UI控件##
            #region 压力稳定设置项
            stableConfig = new StableConfig(((PressureChannel)IPM.Entity).ChannelSettings.StableConfig);
            // Copies are made so that edits do not reach the channel until the back button is
            // tapped.
            tareConfig = new TareConfig(((PressureChannel)IPM.Entity).ChannelSettings.TareConfig);

            // The row style depends on whether the module reports support for changing pressure
            // type.
            if (((PressureModule)IPM.Entity).IsSupportPressureTypeChange)
                liPType.ItemStyle = ListOptionsItemStyle.None;
            else
                liPType.ItemStyle = ListOptionsItemStyle.List;

            // Absolute maps to index 1, and any other type maps to index 0.
            liPType.SelectedIndex = ((PressureChannel)IPM.Entity).PType == PressureType.Absolute ? 1 : 0;

            #region 压力稳定设置项
            liStableEnable.SwitchState = stableConfig.Enable;
            // The tolerance and time rows are usable only while stability monitoring is on.
            liStableTime.Enabled = liStableLimit.Enabled = stableConfig.Enable;
            liStableTime.TailText = stableConfig.StableTimeSeconds.ToString() + "s";
            // Tolerance is shown to 3 decimals as a percent of full scale, e.g. 0.12345 shows as
            // "0.123%F.S".
            liStableLimit.TailText = $"{Math.Round(stableConfig.StableTolerance,3)}%F.S";
            #endregion

            #region 读数速率设置项
            // The rate text comes from IPMProfile, not from the channel, followed by the localized
            // "times per second" suffix.
            liRate.TailText = IPMProfile.IPMReadingRate.ToString() + StringsManager.GetString("TimesPerSec");
            #endregion
            #endregion

            #region 用户报警设置
            liUserAlarmRangeEnable.SwitchState = ((PressureChannel)IPM.Entity).IsAlarmEnable;
            // The alarm range row is enabled only while alarms are on.
            liUserAlarmRange.Enabled = ((PressureChannel)IPM.Entity).IsAlarmEnable;
            #endregion

            #region 压力tare设置
            liTareEnable.SwitchState = tareConfig.Enable;           
            // Must run before the tare text is built, because that text converts from tareUnit.
            tareUnit = Units.GetUnitById(tareConfig.UnitID);            
            // The stored tare is converted from tareUnit into the channel's unit and formatted
            // with the channel's decimal count, so the row always shows the tare in the current
            // display unit.
            liTare.TailText = TextConverter.Format(Unit.Convert(tareConfig.TareValue, tareUnit, ((PressureChannel)IPM.Entity).PUnit), ((PressureChannel)IPM.Entity).Decimals, false);
            liTare.TailAdditionalText = ((Unit)((PressureChannel)IPM.Entity).PUnit).Name;
            this.liTare.Enabled = liTare.Enabled = tareConfig.Enable;
            #endregion


            
            // Ends the layout suspension begun before the controls were created.
            this.ResumeLayout(false);
        }
        //选择压力测量类型时
        private void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            ((PressureChannel)IPM.Entity).PType = (PressureType)liPType.SelectedIndex;
            // A running statistic is reset, so values gathered under the old pressure type are not
            // mixed with the new one.
            if (((PressureChannel)IPM.Entity).DataStatisticFunc.IsRunning) ((PressureChannel)IPM.Entity).DataStatisticFunc.Reset();
        }


        //==[titleBar]==
        //点击回退  返回菜单设置界面
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            //保存设置
            ((PressureChannel)IPM.Entity).ChannelSettings.StableConfig = new StableConfig(stableConfig);
            ((PressureChannel)IPM.Entity).ChannelSettings.TareConfig = new TareConfig(tareConfig);

            // The form closes first; the caller's result callback, if any, then receives true.
            this.Close();
            if (ModalessFormResult != null)
                this.ModalessFormResult.Invoke(this, true);
        }

        //==[liStableEnable]==
        //点击压力稳定监控使能项的ON/OFF选项
        private void liStableEnable_Tapped(object sender, EventArgs e)
        {
            // Only the working copy changes here; the channel is updated on back.
            stableConfig.Enable = liStableEnable.SwitchState;
            liStableLimit.Enabled = liStableTime.Enabled = stableConfig.Enable;

        }

        //==[liStableLimit]==
        //进入压力判断阈值输入框
        private void liStableLimit_Tapped(object sender, EventArgs e)
        {
            // The limits clamp the tolerance to 0.005–1 % of full scale. The box starts with the
            // current working value.
            var box = new NumericBox();
            box.Title = StringsManager.GetString("Settings_Stability");
            box.Message = "±(0.005~1)%F.S";
            box.LowLimit = 0.005;
            box.HighLimit = 1;
            box.Value = stableConfig.StableTolerance;
            box.ModalessFormResult = onToleranceResult;
            box.Show();

            // Runs when the box closes. The local function captures the box, so it can read the
            // accepted value, and nothing changes when result is false.
            void onToleranceResult(object entity, bool result)
            {
                if (result)
                {
                    stableConfig.StableTolerance = box.Value;
                    liStableLimit.TailText = $"{Math.Round(stableConfig.StableTolerance,3)}%F.S";
                }
            }
        }

        //==[liStableTime]==
        //进入压力判断时间的输入框
        private void liStableTime_Tapped(object sender, EventArgs e)
        {
            var box = new NumericBox();
            box.Title = StringsManager.GetString("Stable_TimeSeconds");
            box.Message = "(1~60)s";
            box.LowLimit = 1;
            box.HighLimit = 60;
            box.Style = TextStyle.Numeric;
            box.Value = stableConfig.StableTimeSeconds;
            box.ModalessFormResult = onStableTimeResult;
            box.Show();

            void onStableTimeResult(object entity, bool result)
            {
                if (result)
                {
                    // The value is truncated to int, e.g. 12.7 becomes 12, before it is stored and
                    // shown.
                    stableConfig.StableTimeSeconds = (int)box.Value;
                    liStableTime.TailText = stableConfig.StableTimeSeconds.ToString() + "s";
                }
            }
        }


        //点击读数速率的标签栏，进入读数速率
        private void liRate_Tapped(object sender, EventArgs e)
        {
            // The reading rate cannot change while Electricity.Entity.SwitchTestFlag is positive.
            // An error popup is shown and no editor opens.
            if(Electricity.Entity.SwitchTestFlag > 0)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_CannotChangeRateMode"), StringsManager.GetString("PressureSetting"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            var box = new NumericBox();
            box.Title = liRate.HeadText;
            box.Message = "(1~10)";
            box.LowLimit = 1;
            box.HighLimit = 10;
            box.Style = TextStyle.Numeric;
            // The editor starts at the profile's current rate and accepts 1 to 10.
            box.Value = IPMProfile.IPMReadingRate;
            box.ModalessFormResult = onRateResult;
            box.Show();

            void onRateResult(object entity, bool result)
            {
                if (result)
                {
                    // SetIPMRate reports success as a bool. On success the tail text is read back
                    // from IPMProfile rather than from the entered number. On failure an error
                    // sound plays and the row keeps its old text.
                    int value = (int)box.Value;
                    var okFlag = VALDENOR.Module.Pressure.IPM.SetIPMRate(value);
                    if(okFlag)
                        liRate.TailText = IPMProfile.IPMReadingRate.ToString() + StringsManager.GetString("TimesPerSec");
                    else
                        VALDENOR.Core.Sound.Error();
                }
            }
        }
        
        //==[Tare]==
        private void liTareEnable_OnSwitchaStateChangedEvent(object sender, EventArgs e)
        {
            // The switch state goes into the working copy, and the tare value row is enabled to
            // match it.
            tareConfig.Enable = liTareEnable.SwitchState;
            liTare.Enabled = liTareEnable.SwitchState;
            this.liTare.Enabled = liTare.Enabled = tareConfig.Enable;
        }

        /// <summary>
        /// The tare is edited in the channel's current unit. The box starts with the stored tare
        /// converted to that unit and rounded to the channel's decimals, and accepts -999999 to
        /// 999999.
        /// </summary>
        private void liTare_Tapped(object sender, EventArgs e)
        {
            var box = new NumericBox();
            box.Title = StringsManager.GetString("Tare_Value");
            box.Message = "(-999999~999999)";
            box.LowLimit = -999999;
            box.HighLimit = 999999;
            box.Style = TextStyle.Float;
            box.Value = Math.Round((double)Unit.Convert(tareConfig.TareValue, tareUnit, ((PressureChannel)IPM.Entity).PUnit), ((PressureChannel)IPM.Entity).Decimals);
            box.ModalessFormResult = onTareResult;
            box.Show();

            void onTareResult(object entity, bool result)
            {
                if (result)
                {
                    // The entered value is converted back into tareUnit and stored as float. The
                    // tail text is then rebuilt from the stored value, so the display shows what
                    // was actually kept after the float conversion.
                    tareConfig.TareValue = (float)Unit.Convert(box.Value, ((PressureChannel)IPM.Entity).PUnit, tareUnit);
                    liTare.TailText = TextConverter.Format(Unit.Convert(tareConfig.TareValue, tareUnit, ((PressureChannel)IPM.Entity).PUnit), ((PressureChannel)IPM.Entity).Decimals, false);
                    liTare.TailAdditionalText = ((Unit)((PressureChannel)IPM.Entity).PUnit).Name;
                }
            }
        }

        //==[用户报警]==
        private void liUserAlarmRangeEnable_OnSwitchaStateChangedEvent(object sender, EventArgs e)
        {
            ((PressureChannel)IPM.Entity).IsAlarmEnable = liUserAlarmRangeEnable.SwitchState;
            // The module is told at once using its existing absolute kPa limits; the final true
            // marks those limits as absolute.
            liUserAlarmRange.Enabled = ((PressureChannel)IPM.Entity).IsAlarmEnable;
            IPM.Entity.SetAlarmRange(((PressureChannel)IPM.Entity).IsAlarmEnable, ((PressureModule)IPM.Entity).AlarmLow_kPa_Abs, ((PressureModule)IPM.Entity).AlarmHigh_kPa_Abs, true);
        }

        /// <summary>
        /// Edits the alarm limits in the channel's display unit. The result is converted to kPa and
        /// sent to the module with a flag saying whether the limits are absolute or gauge.
        /// </summary>
        private void liUserAlarmRange_Tapped(object sender, EventArgs e)
        {

            double l, u;
            int decimals = ((PressureChannel)IPM.Entity).Range.Decimals;

            // The editor's bounds reach 10% of the span beyond LRV and URV. For example, LRV 0 and
            // URV 100 give lowOffset -10 and hiOffset 110.
            var lowOffset = ((PressureChannel)IPM.Entity).LRV - (((PressureChannel)IPM.Entity).URV - ((PressureChannel)IPM.Entity).LRV) * 0.1;
            var hiOffset = ((PressureChannel)IPM.Entity).URV + (((PressureChannel)IPM.Entity).URV - ((PressureChannel)IPM.Entity).LRV) * 0.1;
            // Absolute mode starts from the module's absolute kPa limits, and the lower bound is
            // raised to 0 if the span margin pushed it negative.
            if (((PressureChannel)IPM.Entity).PType == PressureType.Absolute)//绝压
            {
                l = PressureUnit.ConvertFromKPa(((PressureModule)IPM.Entity).AlarmLow_kPa_Abs, ((PressureChannel)IPM.Entity).PUnit);
                u = PressureUnit.ConvertFromKPa(((PressureModule)IPM.Entity).AlarmHigh_kPa_Abs, ((PressureChannel)IPM.Entity).PUnit);
                if (lowOffset < 0)   lowOffset = 0;
            }
            else//表压
            {
                // Gauge mode starts from the module's gauge kPa limits and keeps a negative lower
                // bound.
                l = PressureUnit.ConvertFromKPa(((PressureModule)IPM.Entity).AlarmLow_kPa_G, ((PressureChannel)IPM.Entity).PUnit);
                u = PressureUnit.ConvertFromKPa(((PressureModule)IPM.Entity).AlarmHigh_kPa_G, ((PressureChannel)IPM.Entity).PUnit);                
            }


            // The form gets the row title, current limits, decimal count, the lower and upper
            // bounds, the channel unit, no unit-change handler and localized low and high labels.
            var form = new RangeEditForm(liUserAlarmRange.HeadText, l, u, decimals, lowOffset, hiOffset, true, true, ((PressureChannel)IPM.Entity).PUnit, (RangeEditFormUnitHandler)null, StringsManager.GetString("RangeTextBox_Low"), StringsManager.GetString("RangeTextBox_High"),false);          
            form.ModalessFormResult = onAlarmRangeResult;
            form.Show();

            void onAlarmRangeResult(object entity, bool result)
            {
                if (result)
                {
                    // Each limit is rounded to the range's decimals before conversion to kPa, so
                    // the stored value matches what was shown.
                    var alarmLow = PressureUnit.ConverttoKPa(Math.Round((entity as RangeEditForm).Lower, decimals), ((PressureChannel)IPM.Entity).PUnit);
                    var alarmHi = PressureUnit.ConverttoKPa(Math.Round((entity as RangeEditForm).Upper, decimals), ((PressureChannel)IPM.Entity).PUnit);

                    // The current alarm enable state is kept; only the limits and the absolute or
                    // gauge flag come from this edit.
                    IPM.Entity.SetAlarmRange(((PressureChannel)IPM.Entity).IsAlarmEnable, alarmLow, alarmHi, ((PressureChannel)IPM.Entity).PType == PressureType.Absolute);
                }
            }

        }


        //重写Onpaint
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is drawn with black as the colour key, then ArcForm redraws its
            // bitmaps on top.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        #region 界面部分
        /// <summary>
        /// Disposes the designer container only when disposing managed resources and it exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// Sets up an 800×800 borderless client area with DPI auto-scaling at 96 dpi.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PSettingsForm";
            this.Text = "PSettingsForm";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Stays null unless designer components are added; Dispose checks for this.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Controls created in the constructor. All rows except the title bar are children of pnl.
        /// </summary>
        private ucTitleBar titleBar;
        private ucPanel pnl;
        private ucListOptionsItem liPType;
        private ucListOnOffItem liStableEnable;
        private ucListItem liStableLimit;
        private ucListItem liStableTime;
        private ucListItem liRate;
        private ucListOnOffItem liTareEnable;
        private ucListItem liTare;
        private ucListOnOffItem liUserAlarmRangeEnable;
        private ucListItem liUserAlarmRange;
    }
}

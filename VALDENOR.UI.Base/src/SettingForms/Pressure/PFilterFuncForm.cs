/*
 * Provides a modeless screen that edits the filter settings of the pressure channel held in
 * IPM.Entity. The constructor reads the channel's FilterConfig into the working object _config,
 * and ResizeControl lays out and fills the rows from it. Every handler (enable switch, mode
 * picker, numeric boxes) changes _config and at once assigns new FilterConfig(_config) back to the
 * channel settings, so closing the form needs no save step. In average mode, edits keep
 * FilterWindow greater than twice ExtremumNumber.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.Module.Functions;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;

namespace VALDENOR.UI.Base.SettingForms.Pressure
{
    public class PFilterFuncForm : ucModalessForm
    {
        private Container components = null;
        private ucTitleBar titleBar;
        private ucSwitchButton btnEnable;
        private ucListItem liParameter;
        private ucListItem liNoise;
        private ucListItem liFilterMode;
        private Image _backgroundbmp = ImagesManager.MainScreen.HalfTopBackground;
        /// <summary>
        /// Working settings; the channel only sees a change when a handler assigns new
        /// FilterConfig(_config) back to ChannelSettings.
        /// </summary>
        private FilterConfig _config;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnEnable = new VALDENOR.Windows.Controls.ucSwitchButton();
            this.liParameter = new VALDENOR.Windows.Controls.ucListItem();
            this.liNoise = new VALDENOR.Windows.Controls.ucListItem();
            this.liFilterMode = new VALDENOR.Windows.Controls.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            this.titleBar.Tapped += new System.EventHandler(this.titleBar_Tapped);
            // 
            // btnEnable
            // 
            this.btnEnable.Location = new System.Drawing.Point(0, 146);
            this.btnEnable.Name = "btnEnable";
            this.btnEnable.Size = new System.Drawing.Size(180, 236);
            this.btnEnable.SwitchOptionsState = false;
            this.btnEnable.TabIndex = 4;
            this.btnEnable.TransParent = false;
            this.btnEnable.OnSwOnSwitchOptionsStateChangedEvent += new VALDENOR.Windows.Controls.OnSwitchOptionsStateChangedEventHandler(this.btnEnable_OnOptionsSelectedChanged);
            // 
            // liParameter
            // 
            this.liParameter.LocalizableHeadTextKeyword = "";
            this.liParameter.Location = new System.Drawing.Point(180, 224);
            this.liParameter.Name = "liParameter";
            this.liParameter.Size = new System.Drawing.Size(440, 88);
            this.liParameter.TabIndex = 1;
            this.liParameter.Tapped += new System.EventHandler(this.li_Parameter_Tapped);
            // 
            // liNoise
            // 
            this.liNoise.Border = false;
            this.liNoise.LocalizableHeadTextKeyword = "";
            this.liNoise.Location = new System.Drawing.Point(180, 312);
            this.liNoise.Name = "liNoise";
            this.liNoise.Size = new System.Drawing.Size(440, 88);
            this.liNoise.TabIndex = 2;
            this.liNoise.Text = "ucListItem2";
            this.liNoise.Tapped += new System.EventHandler(this.li_Noise_Tapped);
            // 
            // liFilterMode
            // 
            this.liFilterMode.LocalizableHeadTextKeyword = "";
            this.liFilterMode.Location = new System.Drawing.Point(180, 136);
            this.liFilterMode.Name = "liFilterMode";
            this.liFilterMode.Size = new System.Drawing.Size(440, 88);
            this.liFilterMode.TabIndex = 3;
            this.liFilterMode.Tapped += new System.EventHandler(this.liFilterMode_Tapped);
            // 
            // PFilterFuncForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.Controls.Add(this.btnEnable);
            this.Controls.Add(this.liFilterMode);
            this.Controls.Add(this.liNoise);
            this.Controls.Add(this.liParameter);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PFilterFuncForm";
            this.Text = "PFilterFuncForm";
            this.ResumeLayout(false);

        }

        public PFilterFuncForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent so the controls exist before restyling; the cast
            // throws InvalidCastException if IPM.Entity is not a PressureChannel.
            _config = new FilterConfig(((PressureChannel)IPM.Entity).ChannelSettings.FilterConfig);
            // Batches the font, colour and size changes below into one layout pass.
            SuspendLayout();

            titleBar.Style = TitleBarStyle.Style1;
            titleBar.Title = StringsManager.GetString("Filter");
            titleBar.Font = new Font("Arial", 22F, FontStyle.Bold);

            btnEnable.SwitchLocation = new Point(89, 93);
            btnEnable.BackgroundImage = _backgroundbmp;

            liNoise.Font = new Font("Arial", 18F, FontStyle.Regular);
            liNoise.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liNoise.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;

            liParameter.Font = new Font("Arial", 18F, FontStyle.Regular);
            liParameter.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liParameter.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;

            liFilterMode.Font = new Font("Arial", 18F, FontStyle.Regular);
            liFilterMode.BackColor = ThemesManager.Theme.FullScreenBackColor;
            liFilterMode.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            liFilterMode.HeadText = StringsManager.GetString("Filter_Type");

            // Sets switch state, row texts and sizes from _config, so the first paint shows the
            // stored settings.
            ResizeControl();
            ResumeLayout(false);
        }

        /// <summary>
        /// Called from the constructor and again after a mode change, because the set of visible
        /// rows depends on FilterMode.
        /// </summary>
        private void ResizeControl()
        {
            btnEnable.SwitchOptionsState = this._config.Enable;
            // Both layouts fill the 264-pixel band below y=136: average uses three 88-pixel rows
            // (136, 224, 312), while the other mode hides liNoise and uses two 132-pixel rows
            // (136, 268).
            if (_config.FilterMode == FilterType.Average)
            {
                liFilterMode.Size = new Size(440, 88);
                liFilterMode.TailText = StringsManager.GetString("Filter_Type_Average");

                liParameter.Size = new Size(440, 88);
                liParameter.Location = new Point(180, 224);
                liParameter.HeadText = StringsManager.GetString("Filter_Window_Number");
                liParameter.TailText = _config.FilterWindow.ToString();
                liParameter.Border = true;

                liNoise.Visible = true;
                liNoise.HeadText = StringsManager.GetString("Filter_ExtremumNumber");
                liNoise.TailText = _config.ExtremumNumber.ToString();

            }
            else
            {
                liNoise.Visible = false;
                liFilterMode.Size = new Size(440, 132);
                liFilterMode.TailText = StringsManager.GetString("Filter_Type_FirstOrder");

                liParameter.Size = new Size(440, 132);
                liParameter.Location = new Point(180, 268);
                liParameter.Text = _config.FirstOrderFilterFactor.ToString();
                liParameter.HeadText = StringsManager.GetString("Filter_FirstOrder_Factor");
                liParameter.TailText = _config.FirstOrderFilterFactor.ToString();
                liParameter.Border = false;
            }
        }

        /// <summary>
        /// Nothing is pending on close, since each edit has already been written to the channel.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnEnable_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Writes back on every toggle rather than on close.
            _config.Enable = btnEnable.SwitchOptionsState;
            ((PressureChannel)IPM.Entity).ChannelSettings.FilterConfig = new FilterConfig(_config);
        }

        private void liFilterMode_Tapped(object sender, EventArgs e)
        {
            // The picker is modeless, so Show returns at once and the delegate runs later, when
            // the picker reports its result.
            PFilterModeForm modeForm = new PFilterModeForm(_config.FilterMode);
            modeForm.ModalessFormResult =delegate(object entity, bool result)
            {
                if (result)
                {
                    _config.FilterMode = modeForm.SelectedItem;
                    ((PressureChannel)IPM.Entity).ChannelSettings.FilterConfig = new FilterConfig(_config);
                    // Re-lays out the rows, because switching mode changes which rows are shown
                    // and what liParameter edits.
                    ResizeControl();
                }
            };
            modeForm.Show();
        }

        private void li_Noise_Tapped(object sender, EventArgs e)
        {
            NumericBox box = new NumericBox();
            box.Title = StringsManager.GetString("Filter_ExtremumNumber");
            // The message shows the same range the limits below enforce.
            box.Message = "(0~10)";
            box.LowLimit = 0;
            box.HighLimit = 10;
            box.Style = TextStyle.Integer;
            box.Value = _config.ExtremumNumber;
            box.ModalessFormResult += delegate(object entity, bool result)
            {
                if (result)
                {
                    int val = (int)(entity as NumericBox).Value;
                    _config.ExtremumNumber = val;
                    // Raises the window so it stays greater than twice the extremum count; e.g.
                    // ExtremumNumber 5 with FilterWindow 7 gives 7 <= 10, so the window becomes
                    // 11. With the 0 to 10 limit, this sets the window to at most 21.
                    if (_config.FilterWindow <= val * 2)
                    _config.FilterWindow = val * 2 + 1;
                    // Both rows are refreshed because accepting the extremum count may also have
                    // changed the window.
                    liParameter.TailText = _config.FilterWindow.ToString();
                    liNoise.TailText = _config.ExtremumNumber.ToString();
                    ((PressureChannel)IPM.Entity).ChannelSettings.FilterConfig = new FilterConfig(_config);
                }
            };
            box.Show();
        }

        private void li_Parameter_Tapped(object sender, EventArgs e)
        {
            if (_config.FilterMode == FilterType.Average)
            {
                NumericBox box = new NumericBox();
                box.Title = StringsManager.GetString("Filter_Window_Number");
                box.Message = "(1~100)";
                box.LowLimit = 1;
                box.HighLimit = 100;
                box.Style = TextStyle.Integer;
                box.Value = _config.FilterWindow;
                box.ModalessFormResult += delegate(object entity, bool result)
                {
                    if (result)
                    {
                        int val = (int)(entity as NumericBox).Value;
                        _config.FilterWindow = val;
                        // Lowers the extremum count to the largest value still below half the
                        // window; e.g. window 6 with extremum 3 gives 6 <= 6, so (6+1)/2-1 = 2,
                        // and window 1 gives 0.
                        if (val<=2*_config.ExtremumNumber)
                        {
                            _config.ExtremumNumber = (val + 1) / 2-1;
                        }
                        // Both rows are refreshed because the extremum count may have been lowered
                        // with the window.
                        liParameter.TailText = _config.FilterWindow.ToString();
                        liNoise.TailText = _config.ExtremumNumber.ToString();
                        ((PressureChannel)IPM.Entity).ChannelSettings.FilterConfig = new FilterConfig(_config);
                    }
                };
                box.Show();
            }
            else
            {
                // First-order branch: edits the decimal factor in place of the window size.
                NumericBox box = new NumericBox();
                box.Title = StringsManager.GetString("Filter_FirstOrder_Factor");
                box.Message = "(0.01~1)";
                box.LowLimit = 0.01;
                box.HighLimit = 1;
                box.Style = TextStyle.Decimal;
                box.ModalessFormResult += delegate(object entity, bool result)
                {
                    if (result)
                    {
                        // Shows the box's own text for the factor rather than reformatting the
                        // stored value.
                        liParameter.TailText = box.ValueText;
                        _config.FirstOrderFilterFactor = box.Value;
                        ((PressureChannel)IPM.Entity).ChannelSettings.FilterConfig = new FilterConfig(_config);
                    }
                };
                box.Show();
            }
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the half-screen background with black as the colour key, then asks
            // ArcForm.Entity to draw its bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _backgroundbmp, ClientRectangle,
                                     ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }
    }
}

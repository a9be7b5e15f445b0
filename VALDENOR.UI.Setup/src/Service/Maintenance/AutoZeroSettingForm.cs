/*
 * Builds a touch-screen settings page for automatic zeroing: an on/off switch plus three tappable
 * rows showing the current trigger limit, stable limit and interval. The constructor stacks the
 * rows in a scrolling panel and fills their tail text from the shared VALDENORHost and
 * Configs.AutoZeroSettings values. Tapping a row opens a modeless NumericBox preloaded with the
 * current value, and its callback writes an accepted entry back to the shared settings and
 * refreshes that row's text. The back button ends the page by setting DialogResult to Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Core.Settings;
using Configs = VALDENOR.Core.Settings.Configs;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public class AutoZeroSettingForm : ucForm
    {
        #region ..Field
        private ucMainMenuBar _menuBar;
        private ucTitleBar titleBar;
        private ucPanel pnl;

        private ucListOnOffItem liAutoZeroEnable = null;
        private ucListItem liInterval = null;
        private ucListItem liAdjustTime = null;
        private ucListItem liTriggerLimit = null;
        private ucListItem liStableLimit = null;
        /// <summary>
        /// Loaded once when the form is built and drawn over the whole client area on every paint.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;
        private IContainer components = null;
        #endregion

        #region ..Constructors
        /// <summary>
        /// VALDENOR.UI.Setup.Service.Maintence.AutoZeroSettingForm Constructors...
        /// </summary>
        public AutoZeroSettingForm()
        {
            InitializeComponent();
            // Layout is suspended only after InitializeComponent, so the rows added below are laid
            // out together when ResumeLayout runs at the end of the constructor.
            this.SuspendLayout();

            #region ..Initialize Form Controls
            // Title
            this.titleBar.Title = StringsManager.GetString("AutoZero_Setting");
            this.titleBar.Style = TitleBarStyle.WithoutTime;
            this.titleBar.Tapped += titleBar_Tapped;

            // The menu bar is created here rather than in InitializeComponent, and its button is
            // routed to btnBack_Tapped.
            this._menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            this._menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(this.btnBack_Tapped);
            this._menuBar.Parent = this;

            //ContentPanel
            this.pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.pnl.Image = ImagesManager.MainScreen.TaskNewPanelBack;
            // Overrides the false set in InitializeComponent, which runs first.
            this.pnl.IsArcScrollBar = true;

            //Item of Auto Zero Enable
            this.liAutoZeroEnable = new ucListOnOffItem();
            // Each row is 550 wide and 80 tall, placed at Y 0, 80, 160 and 240 inside the 675 by
            // 500 panel, so the four rows take 320 pixels of height.
            this.liAutoZeroEnable.Size = new Size(550, 80);
            this.liAutoZeroEnable.Location = new Point(0, 0);
            this.liAutoZeroEnable.HeadText = StringsManager.GetString("AutoZero_Enable");
            this.liAutoZeroEnable.Parent = this.pnl;
            this.liAutoZeroEnable.Tapped += liAutoZeroEnable_Tapped;

            //Item of Trigger Limit
            this.liTriggerLimit = new ucListItem();
            this.liTriggerLimit.ItemStyle = ListItemStyle.WithTailTextButton;
            this.liTriggerLimit.Size = new Size(550, 80);
            this.liTriggerLimit.Location = new Point(0, 80);
            this.liTriggerLimit.LocalizableHeadTextKeyword = "AutoZeroLimit";
            this.liTriggerLimit.Parent = this.pnl;
            this.liTriggerLimit.Tapped += liTriggerLimit_Tapped; 

            //Item of Stable Limit
            this.liStableLimit = new ucListItem();
            this.liStableLimit.ItemStyle = ListItemStyle.WithTailTextButton;
            this.liStableLimit.Size = new Size(550, 80);
            this.liStableLimit.Location = new Point(0, 160);
            this.liStableLimit.LocalizableHeadTextKeyword = "AutoZeroStableLimit";
            this.liStableLimit.Parent = this.pnl;
            this.liStableLimit.Tapped += liStableLimit_Tapped;

            //Item of Interval
            this.liInterval = new ucListItem();
            this.liInterval.ItemStyle = ListItemStyle.WithTailTextButton;
            this.liInterval.Size = new Size(550, 80);
            this.liInterval.Location = new Point(0, 240);
            this.liInterval.LocalizableHeadTextKeyword = "AutoZeroInterval";
            this.liInterval.Parent = this.pnl;
            this.liInterval.Tapped += liInterval_Tapped;

            this.liAutoZeroEnable.SwitchState = VALDENORHost.AutoZeroEnable;       
            // The limits are stored as fractions of full scale and shown as percentages, so a
            // stored 0.02 displays as "2%FS".
            this.liTriggerLimit.TailText = string.Format("{0}%FS", Configs.AutoZeroSettings.AutoZeroLimit * 100.0);
            this.liStableLimit.TailText = string.Format("{0}%FS", Configs.AutoZeroSettings.StableLimit * 100.0);
            this.liInterval.TailText = string.Format("{0}s", Configs.AutoZeroSettings.IntervalSecond);

            #endregion

            this.ResumeLayout(false);
        }

        private void liAutoZeroEnable_Tapped(object sender, EventArgs e)
        {
            // The enable flag lives on VALDENORHost, not in AutoZeroSettings. The switch's state
            // at the time of the tap is copied there straight away, with no confirmation step.
            VALDENORHost.AutoZeroEnable = this.liAutoZeroEnable.SwitchState;
        }

        private void liTriggerLimit_Tapped(object sender, EventArgs e)
        {
            // Show returns at once, so any result arrives later through the ModalessFormResult
            // callback rather than from this method.
            var form = new NumericBox();
            form.Title = this.liTriggerLimit.HeadText;
            form.Message = "(0.0~100.0)";
            form.LowLimit = 0.0d;
            form.HighLimit = 100.0d;
            form.Style = TextStyle.Float0;
            // The editor works in percent, so its 0 to 100 range matches stored fractions of 0.0
            // to 1.0.
            form.Value = Configs.AutoZeroSettings.AutoZeroLimit * 100.0; ;
            form.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    // Dividing by 100 converts back to a fraction, so entering 5 stores 0.05; the
                    // row then shows the entered percent directly rather than re-reading the
                    // stored value.
                    Configs.AutoZeroSettings.AutoZeroLimit = ((NumericBox)entity).Value / 100.0;
                    this.liTriggerLimit.TailText = string.Format("{0}%FS", ((NumericBox)entity).Value);
                }
            };
            form.Show();
           
        }

        /// <summary>
        /// Same flow as the trigger limit handler, applied to StableLimit.
        /// </summary>
        private void liStableLimit_Tapped(object sender, EventArgs e)
        {
            var form = new NumericBox();
            form.Title = this.liStableLimit.HeadText;
            form.Message = "(0.0~100.0)";
            form.LowLimit = 0.0d;
            form.HighLimit = 100.0d;
            form.Style = TextStyle.Float0;
            form.Value = Configs.AutoZeroSettings.StableLimit * 100.0; ;
            form.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    Configs.AutoZeroSettings.StableLimit = ((NumericBox)entity).Value / 100.0;
                    this.liStableLimit.TailText = string.Format("{0}%FS", ((NumericBox)entity).Value);
                }
            };
            form.Show();

        }

        private void liInterval_Tapped(object sender, EventArgs e)
        {
            var form = new NumericBox();
            form.Title = this.liInterval.HeadText;
            form.Message = "(5~9999)";
            form.LowLimit = 5;
            form.HighLimit = 9999;
            form.Style = TextStyle.Float0;
            form.Value = Configs.AutoZeroSettings.IntervalSecond;
            form.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    // The int cast drops any fractional part, for example 12.9 becomes 12, and the
                    // row text is rebuilt from the stored value so it shows the truncated number.
                    Configs.AutoZeroSettings.IntervalSecond = (int)((NumericBox)entity).Value;
                    this.liInterval.TailText = string.Format("{0}s", Configs.AutoZeroSettings.IntervalSecond);
                }
            };
            form.Show();
        }

        private void liAdjust_Tapped(object sender, EventArgs e)
        {
            var form = new NumericBox();
            form.Title = this.liAdjustTime.HeadText;
            form.Message = string.Format("(1~∞)");
            form.LowLimit = 1;
            form.Style = TextStyle.Float1;
            // AdjustTime is shown in milliseconds; only a low limit of 1 is set, and although
            // Float1 style is used, the int cast in the callback truncates, so 2.7 is stored as 2.
            form.Value = Configs.AutoZeroSettings.AdjustTime;
            form.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    Configs.AutoZeroSettings.AdjustTime = (int)((NumericBox)entity).Value;
                    this.liAdjustTime.TailText = string.Format("{0}ms", Configs.AutoZeroSettings.AdjustTime);
                }
            };
            form.Show();
        }

        #endregion

        #region ..Methods

        private void btnBack_Tapped()
        {
            // Each accepted dialog has already written its value to the shared settings, so this
            // Cancel result does not undo those changes.
            this.DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The hook is static and shared; it runs only when something has assigned it, and
            // receives this form as the caller.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }
        #endregion

        #region ..Component Overrider

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background fills the client rectangle with Black passed as the key color, and
            // the shared ArcForm entity then redraws its bitmaps on top.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();    
        }

        protected override void Dispose(bool disposing)
        {
            // When called from a finalizer, disposing is false and only the base cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up an 800 by 800 borderless form, with the title bar at the origin and the content
        /// panel at (125, 150) sized 675 by 500; the constructor later adds the rows and menu bar
        /// to this base.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.pnl = new VALDENOR.Windows.Controls.ucPanel();
            this.SuspendLayout();

            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            this.pnl.AutoScroll = true;
            this.pnl.IsArcScrollBar = false;
            this.pnl.Location = new System.Drawing.Point(125, 150);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(675, 500);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.pnl);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AutoZeroSettingForm";
            this.Text = "AutoZeroSettingForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}

/*
 * Builds and runs a settings screen for software updates. The constructor lays out a local-update
 * section. When the external module is Wi-Fi, it also adds a cloud section whose version row is
 * driven by the shared Updater.Entity: state and progress events from the entity are moved to the
 * UI thread and redraw the row, the bar and the operate button. Taps feed back into the same
 * entity: a version check writes the resulting DownloadState, and the operate button either
 * advances DownloadState or, once the download is finished, starts an install thread whose
 * messages come back through ShowUpdateMessage to the splash form. Dispose removes the
 * constructor's subscriptions under the same Wi-Fi condition.
 */
using System;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.RemoteUpdater;
using VALDENOR.UI.Components;
using System.Drawing;
using VALDENOR.UI.Components.PopupForms;
using System.Threading;
using SelreFen.OS;

namespace VALDENOR.UI.Setup.Service.Update
{
    /// <summary>
    /// Settings screen for software updates. It starts a USB update in a modal UpdateForm, and
    /// shows cloud download state in the version row, whose button moves through download,
    /// pause/resume and install.
    /// </summary>
    public class UpdateSettingsForm : ucForm
    {
        #region Fields

        /// <summary>
        /// Created in the constructor with the back image, and its menu callback closes the form
        /// through btnMenu.
        /// </summary>
        private ucMainMenuBar _menuBar;
        /// <summary>
        /// Child of liVersionInfo. Its image reflects the current DownloadState, and
        /// _btnOperate_Tapped reads that same state to decide what a tap does.
        /// </summary>
        private ucIconButton _btnOperate;
        /// <summary>
        /// Child of liVersionInfo. It is shown only in the Downloading, Downloading_Pause and
        /// Downloaded states.
        /// </summary>
        private ucProgressBar _progressBar;

        /// <summary>
        /// Read once when the instance is created, then painted by OnPaint on every repaint.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;
        #endregion
        #region Constructors

        public UpdateSettingsForm()
        {
            // InitializeComponent must run first, because every statement below uses the controls
            // it creates.
            InitializeComponent();
            // Layout stays suspended while positions, parents and visibility change. It is resumed
            // at the end with ResumeLayout(false), which does not force an immediate layout pass.
            this.SuspendLayout();

            titleBar.Style = TitleBarStyle.Back;
            titleBar.Title = StringsManager.GetString("Services_Update");
            titleBar.Tapped += new System.EventHandler(this.titleBar_Tapped);

            lblLocalUpdate.Transparent = false;
            this.lblLocalUpdate.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblLocalUpdate.ForeColor = ThemesManager.Theme.ListItemForeClr;
            this.lblLocalUpdate.BorderColor = ThemesManager.Theme.ListItemBorderClr;
            this.lblLocalUpdate.Font = new Font("Arial", 22f, FontStyle.Bold);

            lblCloudUpdate.Transparent = false;
            this.lblCloudUpdate.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblCloudUpdate.ForeColor = ThemesManager.Theme.ListItemForeClr;
            this.lblCloudUpdate.BorderColor = ThemesManager.Theme.ListItemBorderClr;
            this.lblCloudUpdate.Font = new Font("Arial", 22f, FontStyle.Bold);

            #region other init
            // The operate button and the progress bar are built here in code rather than by the
            // designer, so their handler and parent are set by hand.
            _btnOperate = new ucIconButton();
            _btnOperate.Size = new Size(60, 60);
            _btnOperate.Location = new Point(435, 10);
            _btnOperate.BackColor = ThemesManager.Theme.MainScreenBackColor;
            _btnOperate.Tapped += new EventHandler(_btnOperate_Tapped);
            // Coordinates are relative to liVersionInfo, which is 500x80. The 60-wide button at x
            // 435 ends at 495, inside the item.
            _btnOperate.Parent= liVersionInfo;

            _progressBar = new ucProgressBar();
            _progressBar.Size = new System.Drawing.Size(260, 40);
            _progressBar.Location = new Point(170, 20);
            _progressBar.IsShowValue = true;
            _progressBar.TextColor = ThemesManager.Theme.BackColor;
            // The bar spans x 170 to 430, so it ends just before the button at 435.
            _progressBar.Parent = liVersionInfo;

            // The menu bar callback is assigned with = rather than added with +=, so it replaces
            // any handler that was already there.
            _menuBar = new VALDENOR.UI.Components.ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = new VALDENOR.UI.Components.ucMainMenuBar.OnbtnMenuTappedHandler(this.btnMenu);
            _menuBar.Parent = this;
            #endregion
            // At start only the local update section is visible. The version row, bar and button
            // appear only through state events.
            this.lblCloudUpdate.Visible = false;
            this.liAutoUpdate.Visible = false;
            this.liCheckVersion.Visible = false;
            this.liVersionInfo.Visible = false;
            this._progressBar.Visible = false;
            this._btnOperate.Visible = false;
            // The cloud section needs the Wi-Fi module as the external module.
            if (VALDENOR.Core.Settings.VALDENORHost.IsExternalModuleWLAN)
            {
                this.lblCloudUpdate.Visible = true;
                this.liAutoUpdate.Visible = true;
                this.liCheckVersion.Visible = true;
                // The switch takes its starting value from the stored profile, so the screen
                // reflects the saved auto-download choice.
                this.liAutoUpdate.SwitchState = UpdateProfile.AutoDownload;
                Updater.Entity.OnRemoteUpdateStateChanged += Entity_OnRemoteUpdateStateChanged;
                Updater.Entity.OnRemoteUpdateProcessChanged += Entity_OnRemoteUpdateProcessChanged;
                // Calling the handler directly with the current DownloadState draws the row now,
                // instead of waiting for the next state change.
                Entity_OnRemoteUpdateStateChanged(Updater.Entity.DownloadState);
            }
            this.ResumeLayout(false);
        }

        #endregion
        #region Event Handlers

        private void liUpdateByUSB_Tapped(object sender, EventArgs e)
        {
            // ShowDialog blocks until UpdateForm closes, and a modal form is not disposed on
            // close, hence the explicit Dispose.
            var updateToolForm = new UpdateForm(UpdateMode.UDisk, string.Empty);
            updateToolForm.ShowDialog();
            updateToolForm.Dispose();
        }
       
        /// <summary>
        /// Maps each RemoteDownloadState to the visibility of the row, bar and button and to the
        /// button image. A state not listed in the switch leaves the controls as they are.
        /// </summary>
        private void Entity_OnRemoteUpdateStateChanged(RemoteDownloadState state)
        {
            // State events are applied through UIHelper.UIThreadSafe, the same path used for
            // messages coming from the install thread.
            UIHelper.UIThreadSafe(this, 
                () =>
                {
                    switch (state)
                    {
                        case RemoteDownloadState.IsTheLatestVersion:
                            liVersionInfo.Visible = false;
                            _progressBar.Visible = false;
                            _btnOperate.Visible = false;
                            break;
                        case RemoteDownloadState.WaitingToStart:
                            liVersionInfo.Visible = true;

                            // HeadText is rebuilt from LocalUpdateInfo.VersionCode in every
                            // visible state. For example, a VersionCode of 2.1 shows as "V 2.1".
                            this.liVersionInfo.HeadText = @"V " + Updater.Entity.LocalUpdateInfo.VersionCode;

                            _progressBar.Visible = false;
                            _btnOperate.Visible = true;
                            _btnOperate.Image = VALDENOR.Resources.ImagesManager.Setup.Download;
                            break;
                        case RemoteDownloadState.Downloading:
                            liVersionInfo.Visible = true;

                            this.liVersionInfo.HeadText = @"V " + Updater.Entity.LocalUpdateInfo.VersionCode;

                            _progressBar.Visible = true;
                            // TextColor is reset here because the Downloaded case replaces it.
                            // Without this reset, going from Downloaded back to Downloading would
                            // keep that colour.
                            _progressBar.TextColor = ThemesManager.Theme.BackColor;
                            // Takes the percent already downloaded, so opening the screen in the
                            // middle of a download shows the current value rather than starting
                            // from zero.
                            _progressBar.Value = Updater.Entity.DownloadedPercent;
                            _btnOperate.Visible = true;
                            _btnOperate.Image = VALDENOR.Resources.ImagesManager.Setup.CancelDownloading;
                            break;
                        case RemoteDownloadState.Downloading_Pause:
                            liVersionInfo.Visible = true;

                            this.liVersionInfo.HeadText = @"V " + Updater.Entity.LocalUpdateInfo.VersionCode;

                            _progressBar.Visible = true;
                            _progressBar.TextColor = ThemesManager.Theme.BackColor;
                            _progressBar.Value = Updater.Entity.DownloadedPercent;
                            _btnOperate.Visible = true;
                            // Paused uses the same Download image as WaitingToStart. This matches
                            // _btnOperate_Tapped, which treats both states as a request to start.
                            _btnOperate.Image = VALDENOR.Resources.ImagesManager.Setup.Download;
                            break;
                        case RemoteDownloadState.Downloaded:
                            liVersionInfo.Visible = true;

                            this.liVersionInfo.HeadText = @"V " + Updater.Entity.LocalUpdateInfo.VersionCode;

                            _progressBar.Visible = true;
                            // A finished download gets its own text colour. The bar is forced to
                            // 100 whatever DownloadedPercent holds.
                            _progressBar.TextColor = Color.FromArgb(0xB4, 0xE6, 0x1E);
                            _progressBar.Value = 100;
                            _btnOperate.Visible = true;
                            _btnOperate.Image = VALDENOR.Resources.ImagesManager.Setup.Install;
                            break;
                    }
                });
        }

        /// <summary>
        /// The percent argument is not used. The value is read again from
        /// Updater.Entity.DownloadedPercent inside the UI-thread callback.
        /// </summary>
        private void Entity_OnRemoteUpdateProcessChanged(float percent)
        {
            UIHelper.UIThreadSafe(this,
                () =>
                {
                    // Progress is applied only while Downloading, so a late progress event cannot
                    // overwrite the paused value or the 100 set for Downloaded.
                    if (Updater.Entity.DownloadState == RemoteDownloadState.Downloading)
                        _progressBar.Value = Updater.Entity.DownloadedPercent;
                });
        }

        private void liAutoUpdate_OnSwitchaStateChangedEvent(object sender, EventArgs e)
        {
            // The setting is stored before checking is started or stopped, so the profile matches
            // the switch even if either call fails.
            UpdateProfile.AutoDownload = liAutoUpdate.SwitchState;
            if (UpdateProfile.AutoDownload)
                Updater.Entity.StartAutoCheck();
            else
                Updater.Entity.StopAutoCheck();
        }

        private void liCheckVersion_Tapped(object sender, EventArgs e)
        {
            // The returned id is kept so that this same splash is closed at the end of the
            // handler.
            var id = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("RemoteUpdate_Message_Checking"),
                StringsManager.GetString("RemoteUpdate_MessageTitle"));
            // The request runs synchronously inside this tap handler. A null result shows the
            // failure popup and skips CheckVersion, so DownloadState is left unchanged.
            var info = Updater.Entity.RequestRemotePackInfo();
            if (info == null)
            { 
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("RemoteUpdate_Message_GetInfoFailed"),
                    StringsManager.GetString("RemoteUpdate_MessageTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // The state from CheckVersion is held in a local variable and is stored only after
                // the switch has shown any popup.
                RemoteDownloadState state=Updater.Entity.CheckVersion(info);
                switch (state)
                {
                    case RemoteDownloadState.IsTheLatestVersion:
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("RemoteUpdate_Message_IsLastest"),
                            StringsManager.GetString("RemoteUpdate_MessageTitle"), MessageBoxButtons.OK, MessageBoxIcon.Question);
                        break;
                    // WaitingToStart and Downloaded need no popup; the version row shows them.
                    case RemoteDownloadState.WaitingToStart:
                        break;
                    case RemoteDownloadState.Downloading:
                    case RemoteDownloadState.Downloading_Pause:
                        // Both download states share one warning popup, because a download is
                        // already under way in either case.
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("RemoteUpdate_Message_Downloading"),
                            StringsManager.GetString("RemoteUpdate_MessageTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case RemoteDownloadState.Downloaded:
                        break;
                }
                // The checked state is written back in every branch, including IsTheLatestVersion,
                // because _btnOperate_Tapped decides its action from DownloadState.
                Updater.Entity.DownloadState = state;
            }
            
            // The splash is closed only after any result popup returns, so it stays up for the
            // whole check.
            GlobalPopupManager.CloseSplashingPopup(id);
        }

        /// <summary>
        /// Toggle: WaitingToStart and Downloading_Pause start downloading, Downloading pauses, and
        /// Downloaded asks before installing. IsTheLatestVersion does nothing, and the button is hidden
        /// in that state.
        /// </summary>
        private void _btnOperate_Tapped(object sender, EventArgs e)
        {
            switch (Updater.Entity.DownloadState)
            {
                case RemoteDownloadState.WaitingToStart:
                case RemoteDownloadState.Downloading_Pause:
                    // This handler only changes DownloadState and touches no control directly.
                    Updater.Entity.DownloadState = RemoteDownloadState.Downloading;
                    break;
                case RemoteDownloadState.Downloading:
                    Updater.Entity.DownloadState = RemoteDownloadState.Downloading_Pause;
                    break;
                case RemoteDownloadState.Downloaded:
                    // Install starts only on Yes. Any other answer leaves the state at Downloaded,
                    // so the button still offers install.
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("RemoteUpdate_Message_Install"), 
                        StringsManager.GetString("RemoteUpdate_MessageTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question)== DialogResult.Yes)
                    {
                        // The message handler is set before the thread starts so the first message
                        // from UpdateHelper.Update reaches the splash.
                        UpdateHelper.ShowUpdateMessage = new UpdateMessageEventHandler(ShowUpdateMessage);
                        // The separator is prepended here, so DownloadFileFolderPath must not end
                        // in a backslash. For example, "\Temp" gives
                        // "\Temp\VALDENOR.VALDENORUpdate".
                        var BIN = Updater.Entity.DownloadFileFolderPath+@"\VALDENOR.VALDENORUpdate";
                        // Install runs off the UI thread so the form can keep showing splash
                        // messages. As a background thread it does not keep the process alive on
                        // exit.
                        var InstallThread = new Thread(() => UpdateHelper.Update(BIN));
                        InstallThread.IsBackground = true;
                        InstallThread.Start();
                    }
                    break;
            }
        }
        /// <summary>
        /// Called from the install thread through UpdateHelper.ShowUpdateMessage, so each message
        /// is passed to the UI thread before SplashForm is touched.
        /// </summary>
        private void ShowUpdateMessage(string message)
        {
            UIHelper.UIThreadSafe(this,
                () =>
                {
                    // A null message is the end signal and closes the splash box instead of
                    // showing text.
                    if (message == null)
                        SplashForm.CloseBox();
                    else
                    {
                        // Animation is switched on before the first message is shown.
                        if (!SplashForm.Entity.Animated)
                            SplashForm.Entity.Animated = true;

                        SplashForm.Entity.ShowMessage(message);
                    }
                });
        }
        private void btnMenu()
        {
            // Setting DialogResult closes this form when it is shown modally.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, System.EventArgs e)
        {
            // The static delegate may be unassigned, so it is checked before the call.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is drawn with black as the transparent colour key.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle,
                                                        this.ClientRectangle, Color.Black);

            // Called after the background has been drawn, on every paint of this form.
            ArcForm.Entity.DrawAllBmp();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucLabel lblLocalUpdate;
        private VALDENOR.Windows.Controls.ucListItem liUpdateByUSB;
        private VALDENOR.Windows.Controls.ucLabel lblCloudUpdate;
        private VALDENOR.Windows.Controls.ucListOnOffItem liAutoUpdate;
        private VALDENOR.Windows.Controls.ucListItem liCheckVersion;
        /// <summary>
        /// Hosts _btnOperate and _progressBar as child controls. Its HeadText has no designer value
        /// and is set at runtime from the version code.
        /// </summary>
        private VALDENOR.Windows.Controls.ucListItem liVersionInfo;

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed under the same Wi-Fi test the constructor used to add them, so
            // each subscription made there is undone. Otherwise Updater.Entity would keep
            // referencing this form through the handlers.
            if (disposing && VALDENOR.Core.Settings.VALDENORHost.IsExternalModuleWLAN)
            {
                Updater.Entity.OnRemoteUpdateStateChanged -= Entity_OnRemoteUpdateStateChanged;
                Updater.Entity.OnRemoteUpdateProcessChanged -= Entity_OnRemoteUpdateProcessChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the seven designer controls at fixed positions in an 800x800 client area with
        /// DPI autoscaling. Headers are 40 high and list items 80 high, and they stack from y 150:
        /// 150, 190, 270, 310, 390, 470. Each Text or HeadText holds the same string as its
        /// localizable keyword.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.lblLocalUpdate = new VALDENOR.Windows.Controls.ucLabel();
            this.liUpdateByUSB = new VALDENOR.Windows.Controls.ucListItem();
            this.lblCloudUpdate = new VALDENOR.Windows.Controls.ucLabel();
            this.liAutoUpdate = new VALDENOR.Windows.Controls.ucListOnOffItem();
            this.liCheckVersion = new VALDENOR.Windows.Controls.ucListItem();
            this.liVersionInfo = new VALDENOR.Windows.Controls.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // lblLocalUpdate
            // 
            this.lblLocalUpdate.DashBorder = false;
            this.lblLocalUpdate.LocalizableTextKeyword = "RemoteUpdate_LocalUpdate";
            this.lblLocalUpdate.Location = new System.Drawing.Point(150, 150);
            this.lblLocalUpdate.Name = "lblLocalUpdate";
            this.lblLocalUpdate.Size = new System.Drawing.Size(500, 40);
            this.lblLocalUpdate.TabIndex = 1;
            this.lblLocalUpdate.Text = "RemoteUpdate_LocalUpdate";
            this.lblLocalUpdate.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            // 
            // liUpdateByUSB
            // 
            this.liUpdateByUSB.HeadText = "RemoteUpdate_Udisk_Update";
            this.liUpdateByUSB.LocalizableHeadTextKeyword = "RemoteUpdate_Udisk_Update";
            this.liUpdateByUSB.Location = new System.Drawing.Point(150, 190);
            this.liUpdateByUSB.Name = "liUpdateByUSB";
            this.liUpdateByUSB.Size = new System.Drawing.Size(500, 80);
            this.liUpdateByUSB.TabIndex = 2;
            this.liUpdateByUSB.Tapped += new System.EventHandler(this.liUpdateByUSB_Tapped);
            // 
            // lblCloudUpdate
            // 
            this.lblCloudUpdate.DashBorder = false;
            this.lblCloudUpdate.LocalizableTextKeyword = "RemoteUpdate_RemoteUpdate";
            this.lblCloudUpdate.Location = new System.Drawing.Point(150, 270);
            this.lblCloudUpdate.Name = "lblCloudUpdate";
            this.lblCloudUpdate.Size = new System.Drawing.Size(500, 40);
            this.lblCloudUpdate.TabIndex = 3;
            this.lblCloudUpdate.Text = "RemoteUpdate_RemoteUpdate";
            this.lblCloudUpdate.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            // 
            // liAutoUpdate
            // 
            this.liAutoUpdate.HeadText = "RemoteUpdate_AutoEnable";
            this.liAutoUpdate.LocalizableHeadTextKeyword = "RemoteUpdate_AutoEnable";
            this.liAutoUpdate.Location = new System.Drawing.Point(150, 310);
            this.liAutoUpdate.Name = "liAutoUpdate";
            this.liAutoUpdate.Size = new System.Drawing.Size(500, 80);
            this.liAutoUpdate.SwitchState = false;
            this.liAutoUpdate.TabIndex = 4;
            this.liAutoUpdate.OnSwitchaStateChangedEvent += new VALDENOR.Windows.Controls.OnSwitchOptionsStateChangedEventHandler(this.liAutoUpdate_OnSwitchaStateChangedEvent);
            // 
            // liCheckVersion
            // 
            this.liCheckVersion.HeadText = "RemoteUpdate_CheckVersion";
            this.liCheckVersion.LocalizableHeadTextKeyword = "RemoteUpdate_CheckVersion";
            this.liCheckVersion.Location = new System.Drawing.Point(150, 390);
            this.liCheckVersion.Name = "liCheckVersion";
            this.liCheckVersion.Size = new System.Drawing.Size(500, 80);
            this.liCheckVersion.TabIndex = 2;
            this.liCheckVersion.Tapped += new System.EventHandler(this.liCheckVersion_Tapped);
            // 
            // liVersionInfo
            // 
            this.liVersionInfo.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.Normal;
            this.liVersionInfo.LocalizableHeadTextKeyword = "";
            this.liVersionInfo.Location = new System.Drawing.Point(150, 470);
            this.liVersionInfo.Name = "liVersionInfo";
            this.liVersionInfo.Size = new System.Drawing.Size(500, 80);
            this.liVersionInfo.TabIndex = 2;
            this.liVersionInfo.Tapped += new System.EventHandler(this.liUpdateByUSB_Tapped);
            // 
            // UpdateSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.liAutoUpdate);
            this.Controls.Add(this.lblCloudUpdate);
            this.Controls.Add(this.liVersionInfo);
            this.Controls.Add(this.liCheckVersion);
            this.Controls.Add(this.liUpdateByUSB);
            this.Controls.Add(this.lblLocalUpdate);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UpdateSettingsForm";
            this.Text = "UpdateSettingsForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

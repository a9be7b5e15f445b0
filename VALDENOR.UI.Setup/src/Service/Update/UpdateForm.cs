/*
 * Runs a software, library or language package update, either from a path given for remote mode or
 * from a USB disk. In remote mode OnLoad starts the update thread at once. In USB mode, device
 * notifications and a 500 ms timer wait for the USB directory to appear, then the package files on
 * it are gathered, the user picks one if there are several, and the update thread starts. While it
 * runs, UpdateHelper reports progress through ShowUpdateMessage, which feeds the shared SplashForm
 * and closes it on a null message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Resources;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALDENOR.UI.Setup.Service.Update
{
    public class UpdateForm : ucForm
    {
        ucMainMenuBar _menuBar = null;
        #region 字段

        private Image _background = ImagesManager.MainScreen.BackGround;
        private System.Windows.Forms.Timer timer = null;
        private int tickCount = 0;
        private UpdateMode _updateMode;
        private string _packageFilePath;
        private bool _isNeedConfirm;
        private bool _isShowResult;

        #endregion

        #region 属性

        private UpdateMode UpdateMode
        {
            get { return _updateMode; }
            set { _updateMode = value; }
        }

        private string PackageFilePath
        {
            get { return _packageFilePath; }
            set { _packageFilePath = value; }
        }

        private bool IsRemoteUpdate
        {
            get { return this.UpdateMode == UpdateMode.Remote; }
        }

        /// <summary>
        /// Set this and IsShowResult before the form loads: remote mode passes them to the update
        /// thread from OnLoad, while USB mode always passes true for both.
        /// </summary>
        public bool IsNeedConfirm
        {
            get { return _isNeedConfirm; }
            set { _isNeedConfirm = value; }
        }

        public bool IsShowResult
        {
            get { return _isShowResult; }
            set { _isShowResult = value; }
        }
        #endregion

        public UpdateForm(UpdateMode updateMode, string packageFilePath)
        {
            InitializeComponent();
            this.SuspendLayout();
            this.UpdateMode = updateMode;
            this.PackageFilePath = packageFilePath;

            this.Image = this._background;

            // titleBar
            this.titleBar.Style = TitleBarStyle.ControlCenter;
            this.titleBar.Title = StringsManager.GetString(IsRemoteUpdate ? "RemoteUpdate_RemoteUpdate" : "RemoteUpdate_Udisk_Update");
            this.titleBar.Tapped += new EventHandler(titleBar_Tapped);

            this._menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            this._menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(this.btnMenu);
            this._menuBar.Parent = this;

            // lblInfo
            this.lblInfo.Transparent = false;
            this.lblInfo.BackColor = ThemesManager.Theme.MainScreenBackColor;

            if (IsRemoteUpdate)
            {
                this.liUSBUpdate.Visible = false;
            }
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The message callback is assigned before any update thread starts, so the first progress
        /// message reaches the splash window.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            UpdateHelper.ShowUpdateMessage = new UpdateMessageEventHandler(ShowUpdateMessage);

            if (IsRemoteUpdate)
            {
                StartUpdateThread(this.PackageFilePath, IsNeedConfirm, IsShowResult);
            }
            else
            {
                // The timer is created before the USB handler is subscribed or called, because
                // that handler enables and disables it.
                timer = new System.Windows.Forms.Timer();
                timer.Interval = 500;
                timer.Tick += new EventHandler(timer_Tick);

                DeviceMonitor.OnUSBDetectNotificaton += new OnUSBDetectNotificatonHandler(DeviceMonitor_OnUSBDetectNotificaton);
                // Calling the handler directly with the current attach state starts polling when a
                // disk is already plugged in, without waiting for an attach event.
                DeviceMonitor_OnUSBDetectNotificaton(this, string.Empty, DeviceMonitor.IsUsbDiskAttached);
            }
        }

        /// <summary>
        /// The guard matches OnLoad: only USB mode creates the timer and subscribes to the device
        /// monitor.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!IsRemoteUpdate)
            {
                timer.Enabled = false;
                // A new delegate built from the same target and method compares equal, so this
                // removes the handler added in OnLoad.
                DeviceMonitor.OnUSBDetectNotificaton -= new OnUSBDetectNotificatonHandler(DeviceMonitor_OnUSBDetectNotificaton);
            }
        }

        /// <summary>
        /// Each attach or detach restarts the tick count; detaching also stops polling and puts the
        /// status label back in place of the update item.
        /// </summary>
        private void DeviceMonitor_OnUSBDetectNotificaton(object sender, string diskName, bool bAttached)
        {
            UIHelper.UIThreadSafe(this, () =>
            {
                this.tickCount = 0;
                if (bAttached)
                {
                    this.lblInfo.LocalizableTextKeyword = "Update_SearchService";
                    this.timer.Enabled = true;
                }
                else
                {
                    this.lblInfo.LocalizableTextKeyword = "Update_USBRemoved";
                    this.timer.Enabled = false;
                    this.liUSBUpdate.Visible = false;
                    this.lblInfo.Visible = true;
                }
            });
        }

        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so the controls are changed here directly.
        /// When the USB directory exists, polling stops and the package search runs as if the
        /// update item had been tapped.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (Directory.Exists(FilePath.UDisk))
            {
                this.tickCount = 0;
                this.timer.Enabled = false;
                this.liUSBUpdate.Visible = true;
                this.lblInfo.Visible = false;
                this.liUSBUpdate_Tapped(null, new EventArgs());
            }
            else
            {
                this.tickCount++;
                // The count goes up only on failed ticks: with 500 ms ticks, the 21st miss (21 >
                // 20) comes about 10.5 s after polling starts, and then the not-found text is
                // shown.
                if (this.tickCount > 20)
                {
                    this.timer.Enabled = false;
                    this.lblInfo.LocalizableTextKeyword = "Update_USBNotFound";
                    this.tickCount = 0;
                }
            }
        }

        /// <summary>
        /// A null message ends the update display; any other message creates and shows the splash
        /// on first use, turns on its animation and shows the text.
        /// </summary>
        private void ShowUpdateMessage(string message)
        {
            UIHelper.UIThreadSafe(this, () =>
            {
                if (message == null)
                    SplashForm.CloseBox();
                else
                {
                    if (!SplashForm.Entity.Animated)
                        SplashForm.Entity.Animated = true;
                    SplashForm.Entity.ShowMessage(message);
                }
            });
        }

        /// <summary>
        /// Three file patterns are searched in the USB root and joined in a fixed order: update
        /// packages, then library packages, then language packages.
        /// </summary>
        private void liUSBUpdate_Tapped(object sender, EventArgs e)
        {
            string packageFilePath = string.Empty;

            if (Directory.Exists(FilePath.UDisk))
            {
                DirectoryInfo di = new DirectoryInfo(FilePath.UDisk);
                FileSystemInfo[] pgcupdates = di.GetFileSystemInfos("*.pgcupdate");
                FileSystemInfo[] DDLibraries = di.GetFileSystemInfos("*.PGCDDLib");
                FileSystemInfo[] LangPackages = di.GetFileSystemInfos("*.VALDENORLangPack");

                // For example, 2 update files, no library files and 1 language file give an array
                // of 3, with the language file at index 2, so the selection dialog opens.
                FileSystemInfo[] packages = new FileSystemInfo[pgcupdates.Length + DDLibraries.Length + LangPackages.Length];
                pgcupdates.CopyTo(packages, 0);
                DDLibraries.CopyTo(packages, pgcupdates.Length);
                LangPackages.CopyTo(packages, pgcupdates.Length + DDLibraries.Length);

                // With several packages the user must choose one, and cancelling returns without
                // updating. With exactly one it is used directly. With none the path stays empty,
                // and StartUpdateThread ignores it.
                if (packages.Length > 1)
                {
                    using (PackageSelectForm psf = new PackageSelectForm(packages))
                    {
                        if (psf.ShowDialog() == DialogResult.OK)
                        {
                            packageFilePath = psf.SelectedItem;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                    packageFilePath = packages.Length == 1 ? packages[0].FullName : string.Empty;
            }
            else
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Update_USBNotFound"), StringsManager.GetString("Update_Service_Update"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            StartUpdateThread(packageFilePath, true, true);
        }

        /// <summary>
        /// An empty path or one that does not exist returns quietly, with no message shown.
        /// </summary>
        private void StartUpdateThread(string packageFilePath, bool NeedComfirm, bool ShowResult)
        {
            if (string.IsNullOrEmpty(packageFilePath)
                || !File.Exists(packageFilePath))
                return;

            Thread updateThread = null;
            // The extension compare ignores case, so "pkg.pgcddlib" also takes the library branch.
            // NeedComfirm and ShowResult are used only by the general update branch.
            if (string.Compare(Path.GetExtension(packageFilePath), ".PGCDDLib", true) == 0)
                updateThread = new Thread(delegate() { UpdateHelper.UpdateDDLibrary(packageFilePath); });
            else if (string.Compare(Path.GetExtension(packageFilePath), ".VALDENORLangPack", true) == 0)
                updateThread = new Thread(delegate() { UpdateHelper.UpdateLanguage(packageFilePath); });
            else
                updateThread = new Thread(delegate() { UpdateHelper.Update(packageFilePath, NeedComfirm, ShowResult); });

            // A background thread does not keep the process alive if the application exits during
            // an update.
            updateThread.IsBackground = true;
            updateThread.Start();
            // On multi-CPU systems, a handle to the running thread is opened and passed to
            // CeSetThreadAffinity with affinity 1.
            if (SystemSettings.MultiCPU)
            {
                uint threadId = (uint)updateThread.ManagedThreadId;
                IntPtr pThread = Native.OpenThread(0x1F03FF, false, threadId);
                Native.CeSetThreadAffinity(pThread, 1);
            }
        }

        /// <summary>
        /// The back button only sets the dialog result; for a modally shown form, setting it closes
        /// the form.
        /// </summary>
        private void btnMenu()
        {
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Forwards the tap to the static control-centre hook only when one is registered.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this.Image, this.ClientRectangle, this.ClientRectangle, Color.Black);

            ArcForm.Entity.DrawAllBmp();
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private ucTitleBar titleBar;
        private ucListItem liUSBUpdate;
        private ucLabel lblInfo;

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
            this.titleBar = new ucTitleBar();
            this.liUSBUpdate = new ucListItem();
            this.lblInfo = new ucLabel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liUSBUpdate
            // 
            this.liUSBUpdate.HeadText = "Services_Update";
            this.liUSBUpdate.LocalizableHeadTextKeyword = "Services_Update";
            this.liUSBUpdate.Location = new Point(150, 150);
            this.liUSBUpdate.Name = "liUSBUpdate";
            this.liUSBUpdate.Size = new Size(500, 80);
            this.liUSBUpdate.TabIndex = 3;
            this.liUSBUpdate.Text = "ucListItem1";
            this.liUSBUpdate.Tapped += new EventHandler(this.liUSBUpdate_Tapped);
            // 
            // lblInfo
            // 
            this.lblInfo.LocalizableTextKeyword = "Update_USBQuery";
            this.lblInfo.Location = new Point(150, 250);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(500, 300);
            this.lblInfo.TabIndex = 4;
            this.lblInfo.Text = "Update_USBQuery";
            this.lblInfo.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.liUSBUpdate);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "UpdateForm";
            this.Text = "UpdateForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

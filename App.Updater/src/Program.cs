/*
 * Runs a device update. It hides the cursor, taskbar and input panel, starts the popup manager,
 * and checks that the boot library exists before doing anything else. With a command-line
 * argument, that argument is the update descriptor. Without one, the user confirms a recovery, a
 * local package is chosen and extracted, and a semicolon-separated key=value descriptor is built
 * from it. The descriptor is parsed into UpdateInfo, optionally confirmed by the user, and handed
 * to UpdateHelper.Update. The forms share ucForm, and FileOptionHelper applies a package's copy
 * and delete list filtered by serial number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using VALDENOR.Core;
using VALDENOR.UI.Components.PopupForms;
using SelreFen.Comm;
using SelreFen.CRC;
using SelreFen.IO.Zip;
using SelreFen.IO.Profile;
using static App.Updater.Splash;

namespace App.Updater
{
    static class Program
    {
        [MTAThread]
        static void Main(string[] args)
        {
            //隐藏鼠标
            System.Windows.Forms.Cursor.Hide();
            //隐藏任务栏
            SelreFen.OS.Native.HideTaskBar();
            SelreFen.OS.Native.HideIMPanel();

            //启动弹出消息框管理器
            VALDENOR.UI.Components.PopupForms.GlobalPopupManager.Start();
            // Waits at most two seconds for the popup manager to report it is ready; the result is
            // ignored, so startup continues either way.
            VALDENOR.UI.Components.PopupForms.GlobalPopupManager.InitializedEvent.WaitOne(2000, false);

            //加载字体
            VALDENOR.Core.ApplicationEx.InitializeFonts();

            //Splash窗体显示消息
            Entity.ShowMessage(string.Empty);

            //判断Boot.dll是否存在
            if (File.Exists(FilePathHelper.Boot_Dll))
            {
                // Ends up holding either args[0] or the descriptor built from an extracted
                // package, and both go to UpdateInfo the same way.
                string firmwareFilePath = string.Empty;
                // No argument selects the recovery path: confirm, pick a package from the startup
                // folder, then extract it.
                if (args == null || args.Length == 0)
                {
                    //隐藏Splash窗体
                    Entity.TopMost = false;

                    //Spalsh窗体显示消息
                    Entity.ShowMessage(string.Empty);

                    //显示恢复确认窗体
                    RecoveryTipForm recoveryForm = new RecoveryTipForm();
                    // Top-most so the dialog shows above the splash, which dropped its own
                    // top-most flag just before.
                    recoveryForm.TopMost = true;
                    DialogResult drRecovery = recoveryForm.ShowDialog();
                    // Any result other than OK ends Main before any application is killed or any
                    // file is touched.
                    if (drRecovery != DialogResult.OK)
                        return;
                    else
                        recoveryForm.TopMost = false;

                    recoveryForm.Dispose();

                    //结束应用进程
                    UpdateEntity.KillApp();

                    //获取服务包
                    DirectoryInfo fir = new DirectoryInfo(SelreFen.OS.Utility.StartupPath);
                    // Only the top level of the startup folder is searched for *.pgcupdate files.
                    FileSystemInfo[] fsis = fir.GetFileSystemInfos("*.pgcupdate");

                    string pcakageSelected = string.Empty;
                    // No package shows an error and stops, several let the user choose, and
                    // exactly one is taken without asking.
                    if (fsis.Length <= 0)
                    {
                        GlobalPopupManager.ShowMessagePopup(Resources.GetString("Update_ServicePackUnavailableMessage"), Resources.GetString("Recovery"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else if (fsis.Length > 1)
                    {
                        PackSelectForm psp = new PackSelectForm(fsis);
                        DialogResult psdr = psp.ShowDialog();
                        if (psdr == DialogResult.OK)
                        {
                            pcakageSelected = psp.SelectedItem;
                            psp.Dispose();
                        }
                        else
                        {
                            psp.Dispose();
                            return;
                        }
                    }
                    else
                        pcakageSelected = fsis[0].FullName;

                    Entity.ShowMessage(Resources.GetString("AppUpdater_Extracting"));

                    // The whole previous extraction root is removed, then each run extracts into a
                    // fresh GUID-named subfolder, so files left by an earlier attempt cannot mix
                    // in.
                    if (Directory.Exists(FilePath.ExtractPath))
                        Directory.Delete(FilePath.ExtractPath, true);
                    string servicePath = string.Format("{0}\\{1}", FilePath.ExtractPath, Guid.NewGuid().ToString());

                    ZipHelper zipHelper = new ZipHelper();
                    bool extractSuccess = zipHelper.Extract(pcakageSelected, "<package-password>", servicePath);
                    Entity.ShowMessage(string.Empty);
                    // Extraction failure is reported with the same service-pack-unavailable
                    // message as a missing package.
                    if (extractSuccess)
                    {
                        List<string> listStr = new List<string>();
                        listStr.Add(string.Format("ServicePath={0}", servicePath));
                        listStr.Add(string.Format("RootPath={0}", FilePath.Root));
                        listStr.Add(string.Format("ShowResult=True"));
                        listStr.Add(string.Format("NeedComfirm=False"));
                        listStr.Add(string.Format("MatchFirmware=False"));
                        listStr.Add(string.Format("MatchHardware=False"));
                        listStr.Add(string.Format("UpdateType=USB"));

                        // Produces for example "ServicePath=<extract
                        // root>\<guid>;RootPath=<root>;ShowResult=True;NeedComfirm=False;MatchFirmware=False;MatchHardware=False;UpdateType=USB".
                        firmwareFilePath = string.Format("{0}", string.Join(";", listStr.ToArray()));
                    }
                    else
                    {
                        GlobalPopupManager.ShowMessagePopup(Resources.GetString("Update_ServicePackUnavailableMessage"), Resources.GetString("Recovery"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    //显示Splash窗体
                    Entity.TopMost = true;
                }
                else
                    firmwareFilePath = args[0];

                Entity.ShowMessage(Resources.GetString("Update_ParsingInfo"));

                UpdateInfo updateInfo = new UpdateInfo(firmwareFilePath);

                // Cancelling kills the process at once, so nothing after this runs, including
                // GlobalPopupManager.Stop.
                if (updateInfo.Options.NeedConfirm)
                {
                    UpdateInfomationNew info = new UpdateInfomationNew(updateInfo.VersionInfo);
                    info.TopMost = true;

                    Entity.ShowMessage(string.Empty);

                    DialogResult dr = info.ShowDialog();
                    if (dr != DialogResult.OK)
                        //点击Cancle按钮退出程序
                        System.Diagnostics.Process.GetCurrentProcess().Kill();

                    info.Dispose();
                }

                // GPIOs are initialised only once the user can no longer back out.
                VALDENOR.Core.Platform.Gpios.Initialize();
                Entity.ShowMessage(Resources.GetString("Upate_Start"));
                // Main stops the popup manager and ends once this call returns.
                UpdateHelper.Update(updateInfo);
                GlobalPopupManager.Stop();
            }
            else
            {
                // Without the boot library no update is attempted and only an error popup is
                // shown.
                Entity.TopMost = false;
                GlobalPopupManager.ShowMessagePopup(Resources.GetString("Update_CannotFoundBoot"), Resources.GetString("Update"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }       
        }
    }

    /// <summary>
    /// Borderless 800x800 base form for the updater's dialogs: it paints a cached background bitmap
    /// and replaces SuspendLayout and ResumeLayout with redraw toggling through window messages.
    /// </summary>
    public class ucForm : Form
    {
        /// <summary>
        /// Read once per process; in design mode the font is never disposed and no redraw messages
        /// are sent.
        /// </summary>
        protected static readonly bool IsDesignMode = SelreFen.OS.Utility.IsDesignTime;

        public ucForm()
        {
            //初始化组件
            InitializeComponent();
        }

        #region 变量
        private bool _border = false;
        private Image image = null;
        protected Bitmap background = null;
        /// <summary>
        /// Owned by the form: outside design mode a replaced font, or this one on Dispose, is
        /// disposed, so a Font passed to the setter must not be used elsewhere once it is replaced.
        /// </summary>
        private Font font = new Font("Lucida Sans Unicode", 12f, FontStyle.Bold);
        #endregion

        #region 属性
        /// <summary>
        /// 背景设置样式
        /// </summary>
        public bool Border
        {
            get { return _border; }
            set { _border = value; }
        }

        private bool ShouldSerializeBorder()
        {
            return _border;
        }

        public Image Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// Built on first access at the form's current size and kept until Dispose; later changes
        /// to Image, Border, BackColor or size do not rebuild it.
        /// </summary>
        public Image Background
        {
            get
            {
                if (background == null)
                {
                    background = new Bitmap(Width, Height);
                    Graphics g;

                    // With an image, it is drawn at its own size from the top-left and no fill or
                    // border is added; without one, the bitmap is filled with BackColor and
                    // optionally framed.
                    if (image != null)
                    {
                        //绘制背景
                        g = Graphics.FromImage(background);
                        g.DrawImage(image, 0, 0);
                        g.Dispose();
                    }
                    else
                    {
                        g = Graphics.FromImage(background);
                        g.Clear(BackColor);

                        //绘制边框
                        if (Border)
                        {
                            Pen pen = new Pen(VALDENOR.Resources.ThemesManager.Theme.FormBorderColor, 2.0f);
                            VALDENOR.Windows.Helper.GraphicsHelper.DrawRectangle(g, pen, ClientRectangle);
                            pen.Dispose();
                        }

                        g.Dispose();
                    }
                }

                return background;
            }
        }

        public override Font Font
        {
            get
            {
                return font;
            }
            set
            {
                if (!IsDesignMode)
                {
                    // Assigning the same Font again does nothing, which keeps the current font
                    // from being disposed while still in use.
                    if (font != value)
                    {
                        Font oldFont = font;
                        font = value;

                        //释放字体
                        if (oldFont != null)
                        {
                            oldFont.Dispose();
                            oldFont = null;
                        }
                    }
                }
                else
                {
                    font = value;
                }
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 暂停布局
        /// </summary>
        public new void SuspendLayout()
        {
            // Hides Control.SuspendLayout rather than overriding it, so only calls made through a
            // ucForm or derived-typed reference reach this version. WM_SETREDRAW with 0 stops the
            // window repainting, and reading Handle creates the window handle if needed.
            if (!IsDesignMode)
                SelreFen.OS.Native.SendMessage(Handle, SelreFen.OS.WM.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// 继续布局 
        /// </summary>
        public new void ResumeLayout()
        {
            ResumeLayout(true);
        }

        /// <summary>
        /// 继续布局
        /// </summary>
        /// <param name="performLayout"></param>
        public new void ResumeLayout(bool performLayout)
        {
            if (!IsDesignMode)
            {
                // Redraw is re-enabled first; with performLayout the client area is invalidated
                // and WM_PAINT is sent synchronously, so the form repaints now rather than later.
                SelreFen.OS.Native.SendMessage(Handle, SelreFen.OS.WM.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
                if (performLayout)
                {
                    Invalidate(ClientRectangle);
                    SelreFen.OS.Native.SendMessage(Handle, SelreFen.OS.WM.WM_PAINT, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }


        private void InitializeComponent()
        {
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            SuspendLayout();
            // 
            // ucForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = VALDENOR.Resources.ThemesManager.Theme.FormBackColor;
            ClientSize = new System.Drawing.Size(800, 800);
            ControlBox = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "ucForm";
            ResumeLayout(false);
        }
        #endregion

        #region 重写方法
        //绘制窗体背景
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Background != null)
            {
                // Copies the cached bitmap at its own size from the origin.
                e.Graphics.DrawImage(Background, 0, 0,
                    new Rectangle(0, 0, background.Width, background.Height), GraphicsUnit.Pixel);
            }
            else
            {
                Pen pen = new Pen(VALDENOR.Resources.ThemesManager.Theme.FormBorderColor);
                e.Graphics.DrawRectangle(pen, ClientRectangle);
                pen.Dispose();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Left empty so the background is not erased before OnPaint draws the full bitmap over
            // it.
            return;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Exceptions during release are swallowed, and finally still runs base.Dispose.
                if (disposing)
                {
                    if (background != null)
                    {
                        background.Dispose();
                        background = null;
                    }

                    // Outside design mode the font is disposed, matching the setter's ownership
                    // rule.
                    if (!IsDesignMode)
                    {
                        if (font != null)
                        {
                            font.Dispose();
                            font = null;
                        }
                    }
                }
            }
            catch
            {
                return;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion
    }

    #region RecoveryForm
    /// <summary>
    /// Full-screen confirmation dialog with Back and OK buttons; tapping one sets DialogResult,
    /// which closes the form when it was shown with ShowDialog.
    /// </summary>
    public class RecoveryTipForm : ucForm
    {
        private VALDENOR.UI.Components.ucTitleLabelBar titleBar;

        /// <summary>
        /// Assigned to ucForm.Image, so the cached background is this picture drawn from the
        /// top-left.
        /// </summary>
        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround_Circle;

        private VALDENOR.Windows.Controls.ucIconButton btnBack = null;
        private VALDENOR.Windows.Controls.ucIconButton btnOK = null;
        private VALDENOR.Windows.Controls.ucLabel lblInfo;
        private System.ComponentModel.IContainer components = null;

        public RecoveryTipForm()
        {
            InitializeComponent();

            // These are ucForm's redraw-toggling versions: painting is off while the buttons are
            // built, and ResumeLayout(false) turns it back on without forcing an immediate
            // repaint.
            SuspendLayout();

            Image = _background;
            titleBar.Title = Resources.GetString("Update");

            btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            // The two 395 px buttons fill the bottom 136 px of the 800 px form, leaving a 10 px
            // gap between x=395 and x=405.
            btnBack.Location = new Point(0, 800 - 136);
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = VALDENOR.Resources.ImagesManager.General.Back;
            btnBack.BackgroundImage = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            // Setting Parent adds the button to this form's controls, so it is disposed together
            // with the form.
            btnBack.Parent = this;
            btnBack.Tapped += new EventHandler(btnBack_Tapped);

            btnOK = new VALDENOR.Windows.Controls.ucIconButton();
            btnOK.Location = new Point(405, 800 - 136);
            btnOK.Size = new Size(395, 136);
            btnOK.TransParent = false;
            btnOK.Image = VALDENOR.Resources.ImagesManager.General.Ok;
            btnOK.BackgroundImage = VALDENOR.Resources.ImagesManager.General.RightButtonBackGround;
            btnOK.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.RightButtonBackGroundActive;
            btnOK.IsUseLocationDrawBackbmp = false;
            btnOK.ImageRec = new Rectangle(65, 35, 40, 40);
            btnOK.Parent = this;
            btnOK.Tapped += new EventHandler(btnOK_Tapped);


            lblInfo.Transparent = false;
            lblInfo.BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;
            lblInfo.Text = Resources.GetString("Recovery_Tip");

            ResumeLayout(false);
        }

        //确认
        private void btnOK_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        //取消
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleLabelBar();
            this.lblInfo = new VALDENOR.Windows.Controls.ucLabel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(800, 146);
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(150, 250);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(500, 300);
            this.lblInfo.TabIndex = 2;
            this.lblInfo.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            // 
            // RecoveryTipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RecoveryTipForm";
            this.Text = "RecoveryTipForm";
            this.ResumeLayout(false);

        }

        #endregion
    }

    //软件包选择窗口
    public class PackSelectForm : ucForm
    {
        private VALDENOR.Windows.Controls.ucPanel pnl;
        private VALDENOR.UI.Components.ucTitleLabelBar titleBar;
        private string selectedItem;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnl = new VALDENOR.Windows.Controls.ucPanel();
            this.titleBar = new VALDENOR.UI.Components.ucTitleLabelBar();
            this.SuspendLayout();
            // 
            // pnl
            // 
            this.pnl.AutoScroll = true;
            this.pnl.IsArcScrollBar = false;
            this.pnl.Location = new System.Drawing.Point(150, 150);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(500, 500);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(800, 146);
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // PackSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.pnl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PackSelectForm";
            this.ResumeLayout(false);

        }

        #endregion

        public string SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        private System.ComponentModel.IContainer components = null;

        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround_Circle;

        private VALDENOR.Windows.Controls.ucIconButton btnBack = null;
        private VALDENOR.Windows.Controls.ucIconButton btnOK = null;

        /// <summary>
        /// packages must be non-empty because its first entry becomes the default selection; Main
        /// only opens this form with two or more.
        /// </summary>
        public PackSelectForm(FileSystemInfo[] packages)
        {
            InitializeComponent();

            SuspendLayout();

            Image = _background;
            titleBar.Title = Resources.GetString("Upate_Pacakge");

            btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            btnBack.Location = new Point(0, 800 - 136);
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = VALDENOR.Resources.ImagesManager.General.Back;
            btnBack.BackgroundImage = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnBack.Parent = this;
            btnBack.Tapped += new EventHandler(btnBack_Tapped);

            btnOK = new VALDENOR.Windows.Controls.ucIconButton();
            btnOK.Location = new Point(405, 800 - 136);
            btnOK.Size = new Size(395, 136);
            btnOK.TransParent = false;
            btnOK.Image = VALDENOR.Resources.ImagesManager.General.Ok;
            btnOK.BackgroundImage = VALDENOR.Resources.ImagesManager.General.RightButtonBackGround;
            btnOK.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.RightButtonBackGroundActive;
            btnOK.IsUseLocationDrawBackbmp = false;
            btnOK.ImageRec = new Rectangle(65, 35, 40, 40);
            btnOK.Parent = this;
            btnOK.Tapped += new EventHandler(btnOK_Tapped);

            pnl.BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;

            for (int i = 0; i < packages.Length; i++)
            {
                VALDENOR.Windows.Controls.ucRadioButton radioButton = new VALDENOR.Windows.Controls.ucRadioButton();
                radioButton.Size = new Size(500, 75);
                // Rows are 75 px high on an 80 px pitch, so the third package sits at y=160; the
                // panel scrolls once rows pass its 500 px height.
                radioButton.Location = new Point(0, 80 * i);
                // Tag keeps the full path that SelectedItem returns, while the label shows only
                // the file name without extension.
                radioButton.Tag = packages[i].FullName;
                radioButton.Text = Path.GetFileNameWithoutExtension(packages[i].FullName);
                radioButton.Parent = pnl;

                // The first row starts checked to match the default selectedItem set below.
                radioButton.Checked = i == 0;

                radioButton.Tapped += new EventHandler(rbtn_Tapped);
            }

            selectedItem = packages[0].FullName;

            ResumeLayout(false);
        }

        void rbtn_Tapped(object sender, EventArgs e)
        {
            VALDENOR.Windows.Controls.ucRadioButton rbtn = (VALDENOR.Windows.Controls.ucRadioButton)sender;
            rbtn.Checked = true;
            // The selection follows the last tapped row.
            selectedItem = (string)rbtn.Tag;
        }

        //确认
        private void btnOK_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        //取消
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
    #endregion

    #region FileOptionHelper
    /// <summary>
    /// Applies the file operations listed in a package's update options.
    /// </summary>
    public class FileOptionHelper
    {
        /// <summary>
        /// 执行升级包中的文件操作列表
        /// </summary>
        /// <param name="updateOptions"></param>
        public static void UpdateFileOptions(string userdataPath, UpdateOptions updateOptions, string servicePath)
        {
            List<FileOption> fileOptions = updateOptions.FileOptions;
            // With no operations it returns before logging, showing a message or reading the
            // profile.
            if (fileOptions == null || fileOptions.Count == 0)
                return;
            Log.WriteLine("Program", "Copy Directory Start.");

            Entity.ShowMessage(Resources.GetString("Update_CopyFiles"));
            // The host profile under userdataPath supplies the serial number, or "?" when the key
            // is missing; it is read once and filters every operation.
            iProfile appHostProfile = new iProfile(string.Format("{0}\\{1}", userdataPath, FilePathHelper.AppHostProfile));
            //序列号
            string appSerialNumber = appHostProfile.GetValue("Host", "SerialNumber", "?").Trim();

            //拷贝文件操作
            foreach (FileOption fileOption in fileOptions)
            {
                // An entry with no path is skipped before its serial-number check.
                if (string.IsNullOrEmpty(fileOption.Path))
                    continue;

                //判断是否符合条件
                if (UpdateEntity.MatchSerialNumber(updateOptions.SNLists, fileOption.SNListName, appSerialNumber) == 0)
                    continue;

                // Operations whose serial-number match result is exactly 0 were skipped above;
                // modes not listed here fall through the switch and are ignored.
                switch (fileOption.Mode)
                {
                    case FileOptionMode.CopyDirectory: //拷贝文件夹
                        // Copy paths are split on ';' or ',': the first part is the source and the
                        // second the target, further parts are ignored, and a single part skips
                        // the operation. Example: "A\b.dll;B\b.dll" copies A\b.dll to B\b.dll.
                        string[] copyParams = fileOption.Path.Split(';', ',');
                        if (copyParams.Length > 1)
                            CopyDirectory(copyParams[0], copyParams[1]);
                        break;
                    case FileOptionMode.CopyFile: //拷贝文件
                        string[] copyFileParams = fileOption.Path.Split(';', ',');
                        if (copyFileParams.Length > 1)
                            CopyFile(copyFileParams[0], copyFileParams[1]);
                        break;
                    case FileOptionMode.DeleteDirectory: //删除文件夹
                        DeleteDirectory(fileOption.Path);
                        break;
                    case FileOptionMode.DeleteFile: //删除文件
                        DeleteFile(fileOption.Path);
                        break;
                    case FileOptionMode.CopyFileRelativePath://拷贝服务包文件
                        // The source is servicePath and the first part joined with no separator
                        // added, so that part must start with a backslash: "\bin\a.dll" under
                        // servicePath X gives X\bin\a.dll.
                        string[] copyFileRelativePathParams = fileOption.Path.Split(';', ',');
                        if (copyFileRelativePathParams.Length > 1)
                            CopyFile(string.Format("{0}{1}", servicePath, copyFileRelativePathParams[0]), copyFileRelativePathParams[1]);
                        break;
                    case FileOptionMode.CopyDirectoryRelativePath://拷贝服务包文件夹
                        string[] copyDirectoryRelativePathParams = fileOption.Path.Split(';', ',');
                        if (copyDirectoryRelativePathParams.Length > 1)
                            CopyDirectory(string.Format("{0}{1}", servicePath, copyDirectoryRelativePathParams[0]), copyDirectoryRelativePathParams[1]);
                        break;
                }
            }
        }

        //拷贝文件夹
        private static void CopyDirectory(string soureDir, string targetDir)
        {
            // A missing source directory is skipped silently.
            if (Directory.Exists(soureDir))
            {
                Log.WriteLine("Program", "Copy Directory: from" + soureDir + " to " + targetDir);

                DirectoryEx.Copy(soureDir, targetDir);

                Log.WriteLine("Program", "Copy Directory  Commpleted.");
            }
        }

        //拷贝文件
        private static void CopyFile(string soureFileName, string targetFileName)
        {
            if (File.Exists(soureFileName))
            {
                Log.WriteLine("Program", "Copy File: from " + soureFileName + " to " + targetFileName);

                try
                {
                    // The target's folder is created first, and a read-only target loses that
                    // flag, because File.Copy with overwrite fails on a read-only destination.
                    FileInfo fi = new FileInfo(targetFileName);
                    //判断目标文件所在的目录是否存在
                    if (!Directory.Exists(fi.DirectoryName))
                    {
                        //如果目标文件所在的目录不存在，则创建目录；
                        Directory.CreateDirectory(fi.DirectoryName);
                    }
                    FileInfo fi1 = new FileInfo(targetFileName);
                    if (fi1.Exists && (fi1.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        fi1.Attributes = fi1.Attributes & ~FileAttributes.ReadOnly;
                    }
                    //拷贝文件
                    File.Copy(soureFileName, targetFileName, true);
                }
                catch (Exception ex)
                {
                    // Copy errors are logged and rethrown to the caller, unlike the delete
                    // helpers, which log and carry on.
                    Log.WriteLine("Program", "Copy File Exception:" + ex.Message);
                    throw;
                }

                Log.WriteLine("Program", "Copy File.");
            }
        }

        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="soureDir"></param>
        private static void DeleteDirectory(string soureDir)
        {
            try
            {
                if (!Directory.Exists(soureDir))
                {
                    return;
                }
                Log.WriteLine("Program", "Copy Directory:" + soureDir);

                // Deletes recursively; any failure is logged and swallowed.
                Directory.Delete(soureDir, true);

            }
            catch (Exception ex)
            {
                Log.WriteLine("Program", "Delete Directory Exception:" + ex.Message);

            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="soureFileName"></param>
        private static void DeleteFile(string soureFileName)
        {
            try
            {
                if (!File.Exists(soureFileName))
                {
                    return;
                }
                Log.WriteLine("Program", "Copy File:" + soureFileName);

                // A missing file is ignored, and a failed delete is logged, not thrown.
                File.Delete(soureFileName);
            }
            catch (Exception ex)
            {
                Log.WriteLine("Program", "Delete File Exception:" + ex.Message);
            }
        }
    }
    #endregion

}

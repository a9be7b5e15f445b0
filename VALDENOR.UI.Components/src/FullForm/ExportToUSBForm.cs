/*
 * Copies a list of files and folders to the first USB disk volume on a worker thread and shows
 * progress on a full-screen form. The constructor flattens every source into paired source and
 * destination lists and sums their size in 100 KB units. It then starts the export at once if a
 * USB disk is attached; otherwise the device-monitor handler starts it when one appears. Export
 * walks the pairs through CopyFile and CopyBigFile, advancing CopyProgress in the same units. The
 * flags _isCopying and isStopExport are shared between the UI thread and the worker, and OnClosing
 * reports the result, unsubscribes and stops the thread.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Core;
using SelreFen.OS;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Components.FullForm
{

    public class ExportToUSBForm : ucThreadForm
    {

        /// <summary>
        /// Files larger than this (102400 bytes) are copied in chunks of this size, and this is
        /// also the progress unit: a 250 KB file counts ceil(256000 / 102400) = 3 units.
        /// </summary>
        private const long Max_File_Length = 100 * 1024; //100k
        private const int Max_Files = 5;

        #region fields

        private Image _background;
        private ucMainMenuBar _menuBar;
        private Thread exportThread = null;
        private int copyProgress = 0;
        /// <summary>
        /// Units handled so far, on the same scale as lenTotal; it is written on the worker thread
        /// and read by the progress updates queued with BeginInvoke.
        /// </summary>
        public int CopyProgress
        {
            get { return copyProgress; }
            set { copyProgress = value; }
        }
        //源路径列表
        List<string> _sourcePaths = null;
        //目标路径列表
        List<string> _destinationPaths = null;
        //子目录是否也要复制
        bool _isCopyChildFloders = false;
        //是否覆盖
        bool? _isOverWrite = true;
        //是否正在拷贝
        bool _isCopying = false;
        //总文件大小
        float lenTotal = 0;
        //U盘的路径
        string USBPath = string.Empty;
        //是否停止文件导出
        bool isStopExport = false;
        //是否显示文件导出结果
        bool showExportResult = true;
        #endregion

        #region 构造器


        /// <summary>
        /// 导出文件到USB的窗体
        /// </summary>
        /// <param name="destPaths">目标路径</param>
        /// <param name="sourcePaths">源路径</param>
        public ExportToUSBForm(List<string> destPaths, List<string> sourcePaths,bool isCopyChildFloders)
        {
            // The background is loaded first because OnPaint draws it over the whole client area.
            _background = ImagesManager.MainScreen.BackGround;
            InitializeComponent();
            this.SuspendLayout();
            titleBar.Title = StringsManager.GetString("ExportData");
            titleBar.Style = TitleBarStyle.ControlCenter;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            // The menu bar's back button goes to btnMenu, which asks before abandoning a running
            // copy.
            _menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(btnMenu);
            this._menuBar.Parent = this;
            this.lblMSG.BackColor = this.lblProgress.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this._isCopyChildFloders = isCopyChildFloders;
            this._destinationPaths = new List<string>();
            this._sourcePaths = new List<string>();
            SelreFen.OS.UIHelper.UIThreadSafe(
                this,new SelreFen.OS.UIThreadDelegate(()=>{
                    //计算获得源路径中所有文件的完整路径集合和总的长度
                    for (int i = 0; i < sourcePaths.Count; i++)
                    {
                        // destPaths is indexed by the sourcePaths count, so it needs at least as
                        // many entries; each pair may expand into many entries in the flat lists.
                        GetFilePaths(destPaths[i], sourcePaths[i]);
                    }
                    // lenTotal is fixed here before any export starts, so files added to a source
                    // folder later are neither copied nor counted.
                    for (int i = 0; i < this._sourcePaths.Count; i++)
                    {
                        var _sourcePath = this._sourcePaths[i];
                        lenTotal += GetFileLength(_sourcePath);
                    }
                    this.lblProgress.Visible = false;
                    this.progressBar.Visible = false;
                    this.lblMSG.Visible = true;
                    if (SelreFen.Application.Core.DeviceMonitor.IsUsbDiskAttached)
                    {
                        this.BeginInvoke(new Action(() => { this.lblMSG.Text = StringsManager.GetString("Exporting"); }));
                        // Calling the USB handler directly with attached = true starts the export
                        // thread now, since Load only subscribes to later notifications.
                        this.DeviceMonitor_OnUSBDetectNotificaton(this, "", true);
                    }
                    else
                        this.BeginInvoke(new Action(() => { this.lblMSG.Text = StringsManager.GetString("USBNotFound"); }));

                }));
            this.ResumeLayout(false);
        }

        /// <summary>
        /// With isCopyChildFloders false, a folder source adds no entries at all; only file sources
        /// are copied.
        /// </summary>
        public ExportToUSBForm(List<string> destPaths, List<string> sourcePaths)
            : this(destPaths, sourcePaths,false)
        {

        }

        /// <summary>
        /// Single-pair form; for a file source destPath names the destination folder, since
        /// CopyFile appends the file name.
        /// </summary>
        public ExportToUSBForm(string destPath, string sourcePath, bool isCopyChildFloders)
            : this(new List<string> { destPath }, new List<string> { sourcePath }, isCopyChildFloders)
        {
        }
        #endregion
        #region 窗体事件
        private void ExportToUSBForm_Load(object sender, EventArgs e)
        {
            // The subscription made here is removed in OnClosing.
            SelreFen.Application.Core.DeviceMonitor.OnUSBDetectNotificaton += DeviceMonitor_OnUSBDetectNotificaton;
        }
        private void DeviceMonitor_OnUSBDetectNotificaton(object sender, string diskName, bool bAttached)
        {
            SelreFen.OS.UIHelper.UIThreadSafe(this, new SelreFen.OS.UIThreadDelegate(() =>
            {
                if (bAttached)
                {
                    // An attach while a copy is running is ignored; an attach after a copy ends
                    // starts the whole list again from the first entry.
                    if (!_isCopying)
                    {
                        exportThread = new Thread(Export);
                        exportThread.Start();
                        lblMSG.LocalizableTextKeyword = "Exporting";
                        lblMSG.Visible = true;
                        progressBar.Visible = false;
                        lblProgress.Visible = false;
                    }
                }
                else
                {
                    lblMSG.LocalizableTextKeyword = "USBRemoved";
                    lblMSG.Visible = true;
                    progressBar.Visible = false;
                    lblProgress.Visible = false;
                    // Only raises the stop flag; Export checks it between entries and CopyBigFile
                    // between chunks, and OnClosing then reports failure.
                    if (_isCopying)
                    {
                        isStopExport = true;
                    }
                }
            })
            );
        }
        #endregion
        #region 文件拷贝代码
        /// <summary>
        /// 导出文件
        /// </summary>
        private void Export()
        {
            _isCopying = true;
            // Clearing the stop flag here discards a removal seen before this run started.
            isStopExport = false;
            int tick = Environment.TickCount;
            // FilePath.UDisk is polled every 500 ms for up to 10 s, about 20 polls, to wait for
            // the volume to appear after the attach notification.
            while (!Directory.Exists(FilePath.UDisk))
            {
                if (isStopExport)
                {
                    _isCopying = false;
                    return;
                }
                if (Environment.TickCount - tick > 10000)
                {
                    // showExportResult is cleared so OnClosing does not add a second popup after
                    // this one.
                    showExportResult = false;
                    isStopExport = true;
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("USBNotRecognized"), StringsManager.GetString("ExportData"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.BeginInvoke(new Action(() => { DialogResult = DialogResult.OK; }));
                    return;
                }
                System.Threading.Thread.Sleep(500);
            }

            // An unequal count closes the form with a failure message and copies nothing.
            if (this._destinationPaths.Count != this._sourcePaths.Count)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("ExportFailed"), StringsManager.GetString("ExportData"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.BeginInvoke(new Action(() => { DialogResult = DialogResult.OK; }));
                return;
            }
            try
            {
                // Only the first USB volume is used; its path becomes the prefix of every
                // destination in CopyFile.
                string[] volumes = SelreFen.OS.Native.GetUsbDiskVolumes();
                if (volumes.Length == 0)
                {
                    isStopExport = true;
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("USBNotFound"), StringsManager.GetString("ExportData"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Returns from inside try, so the finally block still clears _isCopying and
                    // may close the form, and isStopExport makes OnClosing report failure.
                    return;
                }
                USBPath = volumes[0];
                if (!Directory.Exists(USBPath))
                {
                    isStopExport = true;
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("USBNotFound"), StringsManager.GetString("ExportData"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                CopyProgress = 0;
                this.progressBar.BeginInvoke(new Action(() =>
                    {
                        this.progressBar.Value = CopyProgress;
                    }));
                this.progressBar.Maximum = lenTotal;
                // For totals of 5 units or fewer the message label stays up instead of the bar;
                // for example, three small files give lenTotal = 3.
                if (lenTotal > 5)
                {
                    this.BeginInvoke(new Action(() =>
                    {
                        lblMSG.Visible = false;
                        lblProgress.Visible = true;
                        this.progressBar.Visible = true;
                    }));
                }
                for (int i = 0; i < this._sourcePaths.Count; i++)
                {
                    //文件导出被终止
                    if (isStopExport)
                    {
                        break;
                    }
                    string _sourcePath = this._sourcePaths[i];
                    string _destinationPath = this._destinationPaths[i];
                    // Each entry is a folder or a file; CopyFile handles both but advances
                    // progress only for files.
                    CopyFile(_destinationPath, _sourcePath);
                }
            }
            catch (Exception)
            {
                // Any failure ends the loop and marks the run failed for the result popup.
                isStopExport = true;
            }
            finally
            {
                _isCopying = false;
                // The form closes itself only when it is not disposed and
                // GlobalPopupManager.NoPopup is true; otherwise it stays open after the run.
                if (!IsDisposed && GlobalPopupManager.NoPopup)
                {
                    this.BeginInvoke(new Action(
                    () =>
                    {
                        this.DialogResult = DialogResult.OK;
                    }));
                }
            }
        }
        #region 计算文件大小
        /// <summary>
        /// 获取某一特定路径中的所有文件的完整路径和总大小
        /// 参数  源路径、目标路径或源文件名、目标文件名
        /// </summary>
        private void GetFilePaths(string destPath, string sourcePath)
        {
            //如果传入的是源文件
            if (File.Exists(sourcePath))
            {
                // A file source yields one pair, with destPath treated as its folder.
                this._sourcePaths.Add(sourcePath);
                this._destinationPaths.Add(destPath);
            }
            //如果传入的是源文件夹，则还要复制文件夹里的文件
            if (Directory.Exists(sourcePath))
            {
                if (_isCopyChildFloders)
                {
                    // The folder itself is added as well, so CopyFile creates it on the disk even
                    // when it holds no files.
                    this._sourcePaths.Add(sourcePath);
                    this._destinationPaths.Add(destPath);
                    string[] files = Directory.GetFiles(sourcePath);
                    string[] directorys = Directory.GetDirectories(sourcePath);
                    for (int i = 0; i < files.Length; i++)
                    {
                        FileInfo _file = new FileInfo(files[i]);
                        this._sourcePaths.Add(files[i]);
                        // Files in this folder share the folder's destination; CopyFile adds each
                        // file name.
                        this._destinationPaths.Add(destPath);
                    }
                    for (int j = 0; j < directorys.Length; j++)
                    {
                        DirectoryInfo _fd = new DirectoryInfo(directorys[j]);
                        // Subfolders recurse with the subfolder name appended, so the tree is
                        // mirrored depth-first: a folder's own files come before its subfolders'
                        // entries.
                        GetFilePaths(destPath + @"\" + _fd.Name, directorys[j]);
                    }
                }
            }
        }
        /// <summary>
        /// 获取文件的大小
        /// </summary>
        /// <param name="_sourcePath"></param>
        /// <returns></returns>
        private float GetFileLength(string _sourcePath)
        {
            // Folders and missing paths count 0; a file up to 100 KB, empty included, counts 1; a
            // larger one counts ceil(length / 102400), so 300000 bytes gives 3.
            float fileLength = 0;
            if (File.Exists(_sourcePath))
            {
                FileInfo _file = new FileInfo(_sourcePath);
                if (_file.Length > Max_File_Length)
                    fileLength += (int)Math.Ceiling(_file.Length / 102400.0);
                else
                    fileLength += 1;
            }
            return fileLength;
        }
        #endregion
        #region 文件拷贝
        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="_destinationPath">目标文件或目标文件夹</param>
        /// <param name="_sourcePath">源文件或源文件夹</param>
        private void CopyFile(string _destinationPath, string _sourcePath)
        {
            //如果传入的是源文件夹
            if (Directory.Exists(_sourcePath))
            {
                // Folder entries are placed at USBPath, a backslash, then the destination.
                _destinationPath = string.Format(@"{0}\{1}", USBPath, _destinationPath);
                if (!Directory.Exists(_destinationPath))
                    Directory.CreateDirectory(_destinationPath);
            }
            //如果传入的是源文件
            else if (File.Exists(_sourcePath))
            {
                // File entries use USBPath directly followed by the destination, then a backslash
                // and the source file name, so here the destination string itself must supply any
                // separator after the volume path.
                _destinationPath = string.Format(@"{0}{1}\{2}", USBPath, _destinationPath, (Path.GetFileName(_sourcePath)));
                if (!Directory.Exists(Path.GetDirectoryName(_destinationPath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(_destinationPath));
                //如果目标路径已存在 要忽略复制还是覆盖

                if (File.Exists(_destinationPath))
                {
                    // With null the user is asked once, and the stored answer then applies to
                    // every later existing file in this run.
                    if (!_isOverWrite.HasValue)
                    {
                        if (GlobalPopupManager.ShowMessagePopup(
                            StringsManager.GetString("Export_IsOverWrite"),
                            StringsManager.GetString("ExportData"),
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                            _isOverWrite = true;
                        else
                            _isOverWrite = false;

                    }
                    // Skipped files still add their units, matching GetFileLength, so the bar
                    // keeps its scale: an empty file adds 1, others ceil(length / 102400).
                    if(!_isOverWrite??false)
                    {
                        FileInfo _file = new FileInfo(_sourcePath);
                        if (_file.Length == 0)
                            copyProgress++;
                        else
                            CopyProgress += (int)Math.Ceiling(_file.Length / 102400.0);
                        
                        this.progressBar.BeginInvoke(new Action(() =>
                            {
                                this.progressBar.Value = CopyProgress;
                                // Percentage with one decimal; for example, 7 of 12 units gives
                                // 58.3%.
                                this.lblProgress.Text = Math.Round((double)CopyProgress / (double)lenTotal * 100, 1) + "%";
                            }));
                        return;
                    }
                }
                FileInfo fileInfo = new FileInfo(_sourcePath);
                // The size test uses the same threshold as GetFileLength, so a small file adds
                // exactly the 1 unit counted there.
                if (fileInfo.Length > Max_File_Length)
                    CopyBigFile(_sourcePath, _destinationPath);
                else
                {
                    File.Copy(_sourcePath, _destinationPath, true);//true代表可以覆盖同名文件
                    CopyProgress += 1;
                    this.progressBar.BeginInvoke(new Action(() =>
                    {
                        this.progressBar.Value = CopyProgress;
                        this.lblProgress.Text = Math.Round((double)CopyProgress / (double)lenTotal * 100, 1) + "%";
                    }));
                }
            }
        }
        /// <summary>
        /// 复制大型文件
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        private void CopyBigFile(string sourcePath, string destPath)
        {
            // FileMode.Create replaces any existing destination, so the overwrite decision must
            // already have been made in CopyFile.
            using (var sourceStream = new FileStream(sourcePath, FileMode.Open))
            {
                using (var destStream = new FileStream(destPath, FileMode.Create))
                {
                    
                    byte[] buffer = new byte[Max_File_Length];
                    // The stop flag is checked before each 100 KB chunk, so a removal or cancel
                    // ends the copy within one chunk and leaves the destination partly written.
                    while (!isStopExport)
                    {
                        var _length = sourceStream.Read(buffer, 0, buffer.Length);
                        destStream.Write(buffer, 0, _length);

                        CopyProgress += 1;
                        this.progressBar.BeginInvoke(new Action(() =>
                        {
                            this.progressBar.Value = CopyProgress;
                            this.lblProgress.Text = Math.Round((double)CopyProgress / (double)lenTotal * 100, 1) + "%";
                        }));
                        // A short read marks the end: a 256000-byte file reads 102400, 102400 and
                        // 51200 bytes and adds 3 units, matching GetFileLength.
                        if (_length < buffer.Length)
                            break;
                    }

                    sourceStream.Close();
                    destStream.Close();
                    if (isStopExport)
                        return;
                }
            }
        }
        #endregion
        #endregion
        #region UI事件

        private void btnMenu()
        {
            // While copying, the user must confirm; OK stops the worker, suppresses the result
            // popup and closes.
            if (_isCopying)
            {
                if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Export_IsStopExporting"), StringsManager.GetString("ExportData"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    isStopExport = true;
                    showExportResult = false;
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    // After Cancel the form still closes if the copy finished while the question
                    // was open.
                    if (!_isCopying)
                    {
                        this.DialogResult = DialogResult.OK;
                    } 
                }
            }
            else
            {
                // Leaving when no copy is running shows no result popup.
                showExportResult = false;
                this.DialogResult = DialogResult.OK;
            }
        }
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Hands the form to the static control-center callback when one is set.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }
        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            // The result is shown here unless the run or the user cleared showExportResult;
            // isStopExport selects the failure message over the success one.
            if (showExportResult)
            {
                if (isStopExport)
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("ExportFailed"), StringsManager.GetString("ExportData"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("ExportSuccess"), StringsManager.GetString("ExportData"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // After this the device monitor no longer calls into this form.
            SelreFen.Application.Core.DeviceMonitor.OnUSBDetectNotificaton -= DeviceMonitor_OnUSBDetectNotificaton;
            if (exportThread != null)
            {
                try
                {
                    // The worker gets 200 ms before it is aborted, then up to 200 ms more to end;
                    // any exception here is ignored and the field is cleared in every case.
                    System.Threading.Thread.Sleep(200);
                    exportThread.Abort();
                    exportThread.Join(200);
                }
                catch { }
                finally
                {
                    exportThread = null;
                }
            }
            base.OnClosing(e);
        }

        
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws the background over the whole client area with black as the color key.
            e.Graphics.DrawImageWithDefaultColorKey(_background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer components before the base form disposes the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Designer
        private System.ComponentModel.IContainer components = null;
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucLabel lblMSG;
        private VALDENOR.Windows.Controls.ucProgressBar progressBar;
        private VALDENOR.Windows.Controls.ucLabel lblProgress;

        /// <summary>
        /// Builds the fixed 800 by 800 layout with the message label above the progress bar and the
        /// percentage label under it, and wires Load to the handler that subscribes to USB
        /// notifications.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.lblMSG = new VALDENOR.Windows.Controls.ucLabel();
            this.progressBar = new VALDENOR.Windows.Controls.ucProgressBar();
            this.lblProgress = new VALDENOR.Windows.Controls.ucLabel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // lblMSG
            // 
            this.lblMSG.DashBorder = false;
            this.lblMSG.Location = new System.Drawing.Point(150, 280);
            this.lblMSG.Name = "lblMSG";
            this.lblMSG.Size = new System.Drawing.Size(500, 150);
            this.lblMSG.TabIndex = 1;
            this.lblMSG.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Default;
            this.lblMSG.Transparent = false;
            // 
            // progressBar
            // 
            this.progressBar.DisplayFormat = VALDENOR.Windows.Controls.DisplayFormat.Percentage;
            this.progressBar.Location = new System.Drawing.Point(150, 450);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(500, 50);
            this.progressBar.TabIndex = 2;
            this.progressBar.Text = "ucProgressBar1";
            // 
            // lblProgress
            // 
            this.lblProgress.DashBorder = false;
            this.lblProgress.Location = new System.Drawing.Point(350, 505);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(100, 50);
            this.lblProgress.TabIndex = 3;
            this.lblProgress.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Default;
            this.lblProgress.Transparent = false;
            // 
            // ExportToUSBForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblMSG);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ExportToUSBForm";
            this.Text = "ExportToUSBForm";
            this.Load += new System.EventHandler(this.ExportToUSBForm_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

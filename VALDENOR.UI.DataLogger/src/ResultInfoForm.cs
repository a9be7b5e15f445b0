/*
 * Shows the stored details of one data-logger result and offers actions on it. The constructor
 * reads the result's JSON header file, keeps the parsed header in _header and fills five list rows
 * with its values. The menu button opens a shared pop-up menu whose selected code runs ViewImage,
 * ViewDetailData, Export or Delete, all of which locate their files from the same base name and
 * the loaded header. Back closes the form with Cancel, and Delete closes it with No once the user
 * confirms.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

#endregion

namespace VALDENOR.UI.DataLogger
{
    public class ResultInfoForm : ucForm
    {
        #region Form Designer

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lays out an 800x800 borderless screen: title bar at the top, a 675x500 scrolling panel
        /// for the rows, and two 395x136 buttons side by side along the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.pnl = new VALDENOR.Windows.Controls.ucPanel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 13;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 12;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // pnl
            // 
            this.pnl.AutoScroll = true;
            this.pnl.IsArcScrollBar = false;
            this.pnl.Location = new System.Drawing.Point(125, 150);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(675, 500);
            // 
            // ResultInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.pnl);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ResultInfoForm";
            this.Text = "ResultInfoForm";
            this.ResumeLayout(false);
        }

        #endregion

        #region Fields
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;
        private ucPanel pnl;
        /// <summary>
        /// The five list rows are created in the constructor, not by the designer, and are parented
        /// to pnl there.
        /// </summary>
        private ucListItem liName = null;
        private ucListItem liOperator = null;
        private ucListItem liInterval = null;
        private ucListItem liRealCount = null;
        private ucListItem liEType = null;
        /// <summary>
        /// Base name of the result; each method appends its own folder and extension (.header,
        /// .csv, .png).
        /// </summary>
        private string _name;//no .csv
        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Set once in the constructor and read later by ViewDetailData and Export, so those
        /// actions rely on the header having loaded.
        /// </summary>
        private LoggerHeader _header = null;
        #endregion

        #region Constructor
        /// <summary>
        /// The header file must exist and parse, because the row values are read from _header
        /// straight after deserialization.
        /// </summary>
        public ResultInfoForm(string fileName)
        {
            InitializeComponent();
            _name = fileName;
            SuspendLayout();
            //For TitleBar
            titleBar.Title = StringsManager.GetString("DataLogger");
            titleBar.Style = TitleBarStyle.Modal;
            titleBar.Tapped += titleBar_Tapped;
            pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;
            pnl.Image = ImagesManager.MainScreen.TaskNewPanelBack;
            pnl.IsArcScrollBar = true;
            //For LeftButton
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // ImageRec places the icon inside the button; the back icon sits toward the right edge
            // (x 290) and the menu icon toward the left (x 65), so both face the middle of the
            // bar.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            //For RightButton
            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            //For ListItem
            liName = new ucListItem();
            liName.ItemStyle = ListItemStyle.Standard;
            liName.Size = new Size(550, 80);
            liName.Location = new Point(0, 0);
            liName.HeadText = StringsManager.GetString("Name");
            liName.Parent = pnl;
            liOperator = new ucListItem();
            liOperator.ItemStyle = ListItemStyle.Standard;
            liOperator.Size = new Size(550, 80);
            liOperator.Location = new Point(0, 80);
            liOperator.LocalizableHeadTextKeyword = "Operator";
            liOperator.Parent = pnl;
            liInterval = new ucListItem();
            liInterval.ItemStyle = ListItemStyle.Standard;
            liInterval.Size = new Size(550, 80);
            liInterval.Location = new Point(0, 160);
            liInterval.LocalizableHeadTextKeyword = "Interval";
            liInterval.Parent = pnl;
            liRealCount = new ucListItem();
            liRealCount.ItemStyle = ListItemStyle.Standard;
            liRealCount.Size = new Size(550, 80);
            liRealCount.Location = new Point(0, 240);
            liRealCount.LocalizableHeadTextKeyword = "Samples";
            liRealCount.Parent = pnl;
            liEType = new ucListItem();
            liEType.ItemStyle = ListItemStyle.Standard;
            liEType.Size = new Size(550, 80);
            liEType.Location = new Point(0, 320);
            liEType.LocalizableHeadTextKeyword = "DataLogger_EMeasure";
            liEType.Parent = pnl;
            //Load Header
            string filename = string.Format("{0}\\{1}.header", LoggerResultsMgrForm.LoggerHeaderPath, _name);
            StreamReader sr = new StreamReader(filename, System.Text.Encoding.UTF8);
            string logHeader = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            _header = JsonConvert.DeserializeObject(logHeader, typeof(LoggerHeader)) as LoggerHeader;
            liName.TailText = _header.Name;
            liOperator.TailText = _header.Operator;
            // Converts milliseconds to seconds in floating point, so an interval of 1500 is shown
            // as "1.5s".
            liInterval.TailText = string.Format("{0}s", _header.IntervalMilliSeconds / 1000d);
            liRealCount.TailText = _header.ActualCount.ToString();
            // A function type of -1 marks a header with no measurement type, and in that case the
            // row is hidden rather than left with an empty value.
            if (_header.EFuncType == (ChannelFunctionType)(-1))
                liEType.Visible = false;
            else
                liEType.TailText = GetFuncTypeName(_header.EFuncType);

            ResumeLayout(false);

        }
        #endregion

        #region Function
        /// <summary>
        /// Maps the measurement type to its display text: ranges for current and voltage, a
        /// localized label for relay, and "HART" for HART. Any other value returns an empty string.
        /// </summary>
        private string GetFuncTypeName(ChannelFunctionType funcType)
        {
            string name = string.Empty;
            switch (funcType)
            {
                case ChannelFunctionType.Current:
                    name = "(-30~30)mA";
                    break;
                case ChannelFunctionType.Voltage:
                    name = "(-30~30)V";
                    break;
                case ChannelFunctionType.Relay:
                    name = StringsManager.GetString("RunningInfo_EMSwitch");
                    break;
                case ChannelFunctionType.HART:
                    name = "HART";
                    break;
            }
            return name;
        }

        #endregion

        #region EventHandler
        /// <summary>
        /// Each PopMenuItem carries a function code (0 to 3), and the result callback dispatches on
        /// that code when the menu reports a positive result.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> items = new List<PopMenuItem>();
            items.Add(new PopMenuItem("Menu_ViewImage", ImagesManager.Control.Menu.ViewImage, 0));
            items.Add(new PopMenuItem("Menu_ViewDetailData", ImagesManager.Control.Menu.DetailData, 1));
            items.Add(new PopMenuItem("Menu_Export", ImagesManager.Control.Menu.Export, 2));
            items.Add(new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 3));
            MenuForm.Entity.Initial(items);
            // The menu form is one shared instance, so this assignment replaces whatever result
            // handler an earlier tap or another screen had installed.
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0:
                            ViewImage();
                            break;
                        case 1:
                            ViewDetailData();
                            break;
                        case 2:
                            Export();
                            break;
                        case 3:
                            Delete();
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        /// <summary>
        /// Loads "&lt;LoggerImagePath&gt;\&lt;name&gt;.png" and shows it modally. Any exception,
        /// including a missing image, is caught here and nothing is shown.
        /// </summary>
        private void ViewImage()
        {
            try
            {
                // The bitmap is disposed as soon as the dialog closes, so the dialog must use it
                // only while it is open.
                using (Bitmap bmp = new Bitmap(string.Format("{0}\\{1}.png", LoggerResultsMgrForm.LoggerImagePath, _name)))
                {
                    using (var imgDlg = new ResultImageForm(bmp))
                    {
                        imgDlg.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes the decimal symbol index and the sample count from the header so the detail view
        /// can read and format the CSV rows.
        /// </summary>
        private void ViewDetailData()
        {
            using (var detailDlg = new ResultDetailForm(_name, _header.DecimalSymbolIndex, _header.ActualCount))
            {
                detailDlg.ShowDialog();
            }

        }

        /// <summary>
        /// Only confirms the deletion here; the form closes with DialogResult.No, and acting on
        /// that result is left to whoever opened this form.
        /// </summary>
        private void Delete()
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                DialogResult = DialogResult.No;
            }
        }

        /// <summary>
        /// Stages two files in a temporary folder, hands them to the USB export dialog, then
        /// removes the temporary folder after the dialog closes.
        /// </summary>
        private void Export()
        {
            // Create export folder.
            string exportFolder = FilePath.ExportTemp;
            if (!Directory.Exists(exportFolder))
                Directory.CreateDirectory(exportFolder);

            // 導出的文件為兩個，思路是組合兩個文件的路徑
            //data<id>
            string dataFilePath = string.Format("{0}\\{1}.csv", LoggerResultsMgrForm.LoggerDataPath, _name);
            //group<id> 
            string headerFilePath = string.Format("{0}\\{1}.header", LoggerResultsMgrForm.LoggerHeaderPath, _name);
            //create new file path
            string exportDataPath = string.Format("{0}\\data.csv", exportFolder);
            // The header is written out as CSV through TransformToCSVFile instead of being copied,
            // so the exported header is in a different format from the stored JSON file.
            string exportHeaderPath = string.Format("{0}\\header.csv", exportFolder);
            //copy file
            File.Copy(dataFilePath, exportDataPath, true);
            _header.TransformToCSVFile(exportHeaderPath);

            // The target folder is "\DataLogger\<header name>_<start time as
            // yyyy_MM_dd_HH_mm_ss>", so each logging run exports into its own folder.
            string folder = string.Format("\\DataLogger\\{0}", string.Format("{0}_{1}", _header.Name, _header.StartTime.ToString("yyyy_MM_dd_HH_mm_ss")));
            List<string> sources = new List<string>()
            { 
                exportDataPath,
                exportHeaderPath,
            };
            // Holds one destination for each source, in the same order; both files go into the
            // same run folder.
            List<string> destinations = new List<string>()
            {
                folder, folder,
            };
            using (Components.FullForm.ExportToUSBForm dlg = new Components.FullForm.ExportToUSBForm(destinations, sources, true))
            {
                dlg.ShowDialog();
            }

            // Remove Folder
            if (Directory.Exists(exportFolder))
                Directory.Delete(exportFolder, true);

        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Cancel tells the caller to close this screen without taking any action on the
            // result.
            DialogResult = DialogResult.Cancel;
        }

        #endregion



        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The control-center callback is static and optional; tapping the title bar does
            // nothing when no callback has been registered.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background image captured at construction across the whole client area,
            // passing black as the color key, and then calls ArcForm.Entity.DrawAllBmp.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, base.ClientRectangle, base.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}

/*
 * Shows one saved leak-test result full-screen. The constructor reads "<HeaderPath>\<name>.header"
 * as JSON into a LeakTestHeader, puts the timing and unit into labels, and fills a four-column
 * table with start, minimum, maximum and end readings plus the derived leakage and rates. The menu
 * button opens the shared MenuForm, whose callback dispatches to viewing the chart image, viewing
 * the detail data, exporting or deleting. Export copies the data CSV and writes the header CSV
 * into a temporary folder, passes both to the USB export form, then removes the folder. The form
 * itself closes only through DialogResult: Cancel for back, No for a confirmed delete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using System.IO;
using Newtonsoft.Json;
using VALDENOR.Windows.Helper;
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components; 
using VALDENOR.UI.DataLogger;

namespace VALDENOR.App.LeakTest
{
    public class ResultInfoForm : ucForm
    {
        private string _name;
        /// <summary>
        /// Painted under everything in OnPaint, using black as the transparent colour key.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;
        private readonly Color P_COLOR = Color.FromArgb(0, 102, 255);
        /// <summary>
        /// Set once by the constructor; ViewDetailData and Export read it after the form is shown.
        /// </summary>
        private LeakTestHeader _header = null;
        private ucTable _detailDataTable = null;

        /// <summary>
        /// fileName is a base name without extension. The same value selects the ".header", ".csv"
        /// and ".png" files under ResultsMgrForm's folders.
        /// </summary>
        public ResultInfoForm(string fileName)
        {
            InitializeComponent();
            _name = fileName;

            //先暂停绘制
            this.SuspendLayout();

            titleBar.Title = StringsManager.GetString("LeakTest");
            titleBar.Style = TitleBarStyle.Default;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new System.Drawing.Rectangle(290, 35, 40, 40);

            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new System.Drawing.Rectangle(65, 35, 40, 40);

            lblPUnit.ForeColor = P_COLOR;
            lblPUnit.BackColor = ThemesManager.Theme.MainScreenBackColor;           
            lblPUnit.Alignment = Windows.Helper.Alignment.MiddleLeft;
   
                // A name of "T1" reads "<HeaderPath>\T1.header". There is no try/catch here, so a
                // missing or unreadable file makes the constructor throw.
                string path = string.Format("{0}\\{1}.header", ResultsMgrForm.HeaderPath, _name);

                StreamReader sr = new StreamReader(path, Encoding.UTF8);

                string json = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                _header = JsonConvert.DeserializeObject(json, typeof(LeakTestHeader)) as LeakTestHeader;

                lblWaitTime.Text = VALDENOR.Core.Helper.GetTimeStr(_header.WaitTimeSeconds);
                lblTestTime.Text = VALDENOR.Core.Helper.GetTimeStr(_header.TestTimeSeconds);

                // The enum cast prints the PressureType member name, or the bare number when no
                // member has that value, after the unit name and a dot.
                lblPUnit.Text = string.Format("{0}.{1}", SelreFen.Application.Core.Units.GetUnitById(_header.UnitID).Name, (SelreFen.Application.Core.PressureType)_header.PType);

                // Same leakage and rate arithmetic as LeakTestHeader.TransformToCSVFile, so the
                // screen and the exported CSV show the same figures for the same header.
                double leakage = _header.EndP - _header.StartP;
                double perSecond = leakage / _header.ActualCount;
                double perMinute = perSecond * 60;

                //Table 范围 x 80， y 265， w 640， h 360 建议不需要修改此范围

                _detailDataTable = new ucTable();
                _detailDataTable.Location = new Point(80, 265);
                _detailDataTable.Size = new Size(640, 360);
                _detailDataTable.Parent = this;

                _detailDataTable.PaddingTop = 0;
                // With no column head, the first column of each row serves as its label.
                _detailDataTable.ColumnHeadHeight = 0;
                _detailDataTable.ColumnHeadAlwaysVisible = false;

                _detailDataTable.AddColumn(string.Empty, 200);
                _detailDataTable.AddColumn(string.Empty, 200);
                _detailDataTable.AddColumn(string.Empty, 160);
                _detailDataTable.AddColumn(string.Empty, 200);
                
                
                // The as-cast yields null when the id is unknown or belongs to a non-temperature
                // unit, and then the temperature cells carry no unit name.
                SelreFen.Application.Core.TemperatureUnit temperatureUnit = SelreFen.Application.Core.Units.GetUnitById(_header.TUnitId) as SelreFen.Application.Core.TemperatureUnit;
                
                string tUnitName = (temperatureUnit != null ? temperatureUnit.Name : string.Empty);

                // Each reading row is label, pressure, temperature with unit, and time of day
                // only. The CSV export writes the long date-time instead.
                _detailDataTable.AddRow(new string[] {
                StringsManager.GetString("LeakTest_StartPressure"),
                SelreFen.Conversion.TextConverter.Format(_header.StartP, _header.Decimals),
                string.Format("{0} {1}", SelreFen.Conversion.TextConverter.Format(_header.StartT, _header.TDecimals), tUnitName),
                SelreFen.Application.Core.DateTimeEx.ToLongTimeString(_header.StartPTime)
                });

                _detailDataTable.AddRow(new string[] {
                StringsManager.GetString("LeakTest_MinPressure"),
                SelreFen.Conversion.TextConverter.Format(_header.MinP, _header.Decimals),
                string.Format("{0} {1}", SelreFen.Conversion.TextConverter.Format(_header.MinT, _header.TDecimals), tUnitName),
                SelreFen.Application.Core.DateTimeEx.ToLongTimeString(_header.MinPTime)
                });

                _detailDataTable.AddRow(new string[] {
                StringsManager.GetString("LeakTest_MaxPressure"),
                SelreFen.Conversion.TextConverter.Format(_header.MaxP, _header.Decimals),
                string.Format("{0} {1}", SelreFen.Conversion.TextConverter.Format(_header.MaxT, _header.TDecimals), tUnitName),
                SelreFen.Application.Core.DateTimeEx.ToLongTimeString(_header.MaxPTime)
                });


                _detailDataTable.AddRow(new string[] {
                StringsManager.GetString("LeakTest_EndPressure"),
                SelreFen.Conversion.TextConverter.Format(_header.EndP, _header.Decimals),
                string.Format("{0} {1}", SelreFen.Conversion.TextConverter.Format(_header.EndT, _header.TDecimals), tUnitName),
                SelreFen.Application.Core.DateTimeEx.ToLongTimeString(_header.EndPTime)
                });
             

                // Derived rows fill three cells with "----" in the temperature column and leave
                // the fourth cell empty.
                _detailDataTable.AddRow(new string[] {                
                StringsManager.GetString("LeakTest_Leakage"),                 
                SelreFen.Conversion.TextConverter.Format(leakage, _header.Decimals),
                "----"                           
                });

                _detailDataTable.AddRow(new string[] {                
                string.Format("{0}/s", StringsManager.GetString("LeakTest_LeakRate")),                 
                SelreFen.Conversion.TextConverter.Format(perSecond, _header.Decimals),
                "----"                           
                });

                _detailDataTable.AddRow(new string[] {                
                string.Format("{0}/min", StringsManager.GetString("LeakTest_LeakRate")),                 
                SelreFen.Conversion.TextConverter.Format(perMinute, _header.Decimals),
                "----"                          
                });
                        
    

            //恢复绘制
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Setting DialogResult closes the modal form; Cancel tells the caller the user just went
        /// back.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            //按下返回键，返回到测试数据查看界面
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// MenuForm.Entity is a shared instance: the items and the result callback are replaced on
        /// every tap before Show. The callback runs only after the menu closes, so the chosen
        /// action happens then.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> menuItems = new List<PopMenuItem>();

            menuItems.Add(new PopMenuItem("Menu_ViewImage", ImagesManager.Control.Menu.ViewImage, (int)MenusForCheckResult.ViewChart));
            menuItems.Add(new PopMenuItem("Menu_ViewDetailData", ImagesManager.Control.Menu.DetailData, (int)MenusForCheckResult.ViewDetailData));
            menuItems.Add(new PopMenuItem("Menu_Export", ImagesManager.Control.Menu.Export, (int)MenusForCheckResult.Export));
            menuItems.Add(new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, (int)MenusForCheckResult.Delete));

            MenuForm.Entity.Initial(menuItems);

            MenuForm.Entity.ModalessFormResult = new ModalessFormResultDelegate((o, result) =>
            {
                // A false result means the menu was dismissed without a choice.
                if (!result)
                {
                    return;
                }

                switch ((o as MenuForm).FuncCode)
                {
                    case (int)MenusForCheckResult.ViewChart:
                        this.ViewImage();
                        break;
                    case (int)MenusForCheckResult.ViewDetailData:
                        this.ViewDetailData();
                        break;
                    case (int)MenusForCheckResult.Export:
                        this.Export();
                        break;
                    case (int)MenusForCheckResult.Delete:
                        this.Delete();
                        break;
                }
            });

            MenuForm.Entity.Show();
        }


        /// <summary>
        /// Loads "&lt;ImagePath&gt;\&lt;name&gt;.png" and shows it in a dialog. Any exception, such
        /// as a missing image, is swallowed and nothing is shown. The bitmap is disposed only after
        /// the dialog closes.
        /// </summary>
        private void ViewImage()
        {
            try
            {
                using (Bitmap bmp = new Bitmap(string.Format("{0}\\{1}.png", ResultsMgrForm.ImagePath, _name)))
                {
                    using (ResultImageForm viewTestImgFrm = new ResultImageForm(bmp))
                    {
                        viewTestImgFrm.ShowDialog();
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void ViewDetailData()
        {
            // The detail form gets the decimal symbol index and point count saved in the header.
            using (ResultDetailForm detailForm = new ResultDetailForm(_name, _header.DecimalSymbolIndex, _header.ActualCount))
            {
                detailForm.ShowDialog();
            }
        }

        /// <summary>
        /// No files are deleted here: on OK the form closes with DialogResult.No, which differs
        /// from Back's Cancel.
        /// </summary>
        private void Delete()
        {
            if (UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("LeakTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.DialogResult = DialogResult.No;
            }
        }

        private void Export()
        {
            string tempFolder = FilePath.ExportTemp;

            // The temporary folder holds fixed names, data.csv and header.csv, so an earlier
            // export's files are overwritten.
            if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);

            string dataFilePath = string.Format("{0}\\{1}.csv", ResultsMgrForm.DataPath, _name);
            string headerFilePath = string.Format("{0}\\{1}.header", ResultsMgrForm.HeaderPath, _name);

            string dataTargetFilePath = string.Format("{0}\\data.csv", tempFolder);
            string headerTargetFilePath = string.Format("{0}\\header.csv", tempFolder);

            // Overwrite is true, so a leftover data.csv from an earlier run does not stop the
            // copy.
            File.Copy(dataFilePath, dataTargetFilePath, true);
            _header.TransformToCSVFile(headerTargetFilePath);

            // Target folder is "\LeakTest\<Name>_<start time as yyyy_MM_dd_HH_mm_ss>", so results
            // with the same name but different start times go to separate folders.
            string path = string.Format("\\LeakTest\\{0}", string.Format("{0}_{1}", _header.Name, _header.StartPTime.ToString("yyyy_MM_dd_HH_mm_ss")));

            List<string> files = new List<string>() { dataTargetFilePath, headerTargetFilePath };
            // paths pairs with files by index, sending both files to the same folder.
            List<string> paths = new List<string>() { path, path };

            using (VALDENOR.UI.Components.FullForm.ExportToUSBForm exportForm = new UI.Components.FullForm.ExportToUSBForm(paths, files, true))
            {
                exportForm.ShowDialog();
            }

            // Runs after the export dialog closes, deleting the temporary folder and its contents
            // recursively.
            if (Directory.Exists(tempFolder)) Directory.Delete(tempFolder, true);
        }

        /// <summary>
        /// Opens the control center through the static hook on ucTitleBar, and does nothing when no
        /// hook is set.
        /// </summary>
        void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }


        /// <summary>
        /// Draws the whole client area from the background image, then has ArcForm.Entity draw its
        /// bitmaps on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Background image
            GraphicsHelper.DrawImageWithDefaultColorKey(
                e.Graphics,
                _background,
                this.ClientRectangle,
                this.ClientRectangle,
                Color.Black);

            // Draw the ArcForm
            ArcForm.Entity.DrawAllBmp();
        }

        #region 界面组件相关代码
        private UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;
        private VALDENOR.Windows.Controls.ucLabel lblTestTime;
        private VALDENOR.Windows.Controls.ucLabel lblWaitTime;
        private VALDENOR.Windows.Controls.ucLabel lblPUnit;
        #endregion
        #region 构造函数和析构函数
        /// <summary>
        /// Container for designer components; Dispose releases it when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        #endregion

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.lblTestTime = new VALDENOR.Windows.Controls.ucLabel();
            this.lblWaitTime = new VALDENOR.Windows.Controls.ucLabel();
            this.lblPUnit = new VALDENOR.Windows.Controls.ucLabel();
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
            this.btnMenu.IsMute = false;
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 15;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.IsMute = false;
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 14;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // lblTestTime
            // 
            this.lblTestTime.Alignment = VALDENOR.Windows.Helper.Alignment.MiddleRight;
            this.lblTestTime.DashBorder = false;
            this.lblTestTime.Location = new System.Drawing.Point(440, 220);
            this.lblTestTime.Name = "lblTestTime";
            this.lblTestTime.Size = new System.Drawing.Size(280, 40);
            this.lblTestTime.TabIndex = 19;
            this.lblTestTime.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TextAloneWithoutImage;
            this.lblTestTime.Transparent = false;
            // 
            // lblWaitTime
            // 
            this.lblWaitTime.Alignment = VALDENOR.Windows.Helper.Alignment.MiddleRight;
            this.lblWaitTime.DashBorder = false;
            this.lblWaitTime.Location = new System.Drawing.Point(440, 180);
            this.lblWaitTime.Name = "lblWaitTime";
            this.lblWaitTime.Size = new System.Drawing.Size(280, 40);
            this.lblWaitTime.TabIndex = 18;
            this.lblWaitTime.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TextAloneWithoutImage;
            this.lblWaitTime.Transparent = false;
            // 
            // lblPUnit
            // 
            this.lblPUnit.Alignment = VALDENOR.Windows.Helper.Alignment.MiddleLeft;
            this.lblPUnit.DashBorder = false;
            this.lblPUnit.Location = new System.Drawing.Point(80, 180);
            this.lblPUnit.Name = "lblPUnit";
            this.lblPUnit.Size = new System.Drawing.Size(280, 80);
            this.lblPUnit.TabIndex = 17;
            this.lblPUnit.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TextAloneWithoutImage;
            this.lblPUnit.Transparent = false;
            // 
            // ResultInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lblTestTime);
            this.Controls.Add(this.lblWaitTime);
            this.Controls.Add(this.lblPUnit);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultInfoForm";
            this.Text = "ResultInfoForm";
            this.ResumeLayout(false);

        }


    }
}

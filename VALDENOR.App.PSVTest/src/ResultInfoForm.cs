/*
 * Shows one stored test result, identified by a base file name. The constructor reads
 * <name>.header as JSON into a PSVTestHeader, loads <name>.png, and fills the run time, unit and
 * maximum-pressure labels and the picture. The menu button offers three actions by function code
 * (detail view, export to USB and delete), and the header loaded here supplies the values each of
 * them needs. Delete and back only report a DialogResult (No or Cancel) to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALDENOR.Windows.Forms;
using System.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.FullForm;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using System.Drawing;
using SelreFen.Conversion;
using VALDENOR.Module.Pressure;
using System.IO;
using Newtonsoft.Json;
using SelreFen.Application.Core;
using VALDENOR.Core;
using VALDENOR.UI.Components.PopupForms;

namespace VALDENOR.App.PSVTest
{
    public partial class ResultInfoForm : ucForm
    {
        private Image _background = ImagesManager.MainScreen.BackGround;
        private Color P_COLOR = Color.FromArgb(0, 102, 255);
        /// <summary>
        /// Colour of the large maximum-pressure figure.
        /// </summary>
        private Color MAX_COLOR = Color.White;

        /// <summary>
        /// Filled once in the constructor, then read by the labels, ViewDetailData and Export.
        /// </summary>
        private PSVTestHeader _header = null;
        /// <summary>
        /// Base file name shared by this result's .header, .png and .csv files.
        /// </summary>
        private string _name;
        public ResultInfoForm(string fileName)
        {
            InitializeComponent();
            _name = fileName;

            this.SuspendLayout();

            //TitleBar
            this.titleBar.Title = StringsManager.GetString("PSVTest");
            this.titleBar.Style = TitleBarStyle.Back;
            this.titleBar.Tapped += new EventHandler(titleBar_Tapped);

            //btnBack
            this.btnBack.Image = ImagesManager.General.Back;
            this.btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            this.btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            this.btnBack.IsUseLocationDrawBackbmp = false;
            this.btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            //btnMenu
            this.btnMenu.Image = ImagesManager.General.More;
            this.btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            this.btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            this.btnMenu.IsUseLocationDrawBackbmp = false;
            this.btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            //lblMaxValue
            this.lblMaxValue.ForeColor = MAX_COLOR;
            this.lblMaxValue.Font = new Font("Arial Narrow", 50, FontStyle.Bold);
            // All three labels take the main-screen theme colour as their background.
            this.lblTestTime.BackColor = this.lblUnit.BackColor = this.lblMaxValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblMaxValue.Alignment = Alignment.CenterRight;


            // The path is built as <HeaderPath>\<name>.header; for example, the name run1 gives
            // <HeaderPath>\run1.header. The file is read as UTF-8 in one go and the reader closed
            // before deserializing.
            String filePath = string.Format("{0}\\{1}.header", ResultMgrForm.HeaderPath, _name);
            StreamReader sr = new StreamReader(filePath, Encoding.UTF8);
            string json = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();

            _header = JsonConvert.DeserializeObject(json, typeof(PSVTestHeader)) as PSVTestHeader;

            lblTestTime.Text = Helper.GetTimeStr(_header.TestTimeSeconds);
            // The unit label joins the unit's Name and the pressure-type enum name with a dot, for
            // example <unit name>.Gauge when PType casts to Gauge.
            lblUnit.Text = string.Format("{0}.{1}", Units.GetUnitById(_header.UnitID).Name, (PressureType)_header.PType);
            // Maximum pressure is formatted with the decimal count stored in the header.
            lblMaxValue.Text = TextConverter.Format(_header.MaxP, _header.Decimals);

            pictureBox.ImageDrawingMode = ImageDrawingMode.Automatic;
            // The .png bytes are read into memory first, so the Bitmap is built from a
            // MemoryStream rather than the file path. The Disposed handler below releases the
            // image together with the form.
            pictureBox.Image = new Bitmap(new MemoryStream(File.ReadAllBytes(string.Format("{0}\\{1}.png", ResultMgrForm.ImagePath, _name))));
            this.Disposed += delegate { if (pictureBox.Image != null) pictureBox.Image.Dispose(); };

            this.ResumeLayout(false);
        }


        private void btnBack_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Function codes 1, 2 and 3 in these items are the values the switch below dispatches
            // on.
            List<PopMenuItem> itemList = new List<PopMenuItem>()
            {
                new PopMenuItem("Menu_ViewDetailData",ImagesManager.Control.Menu.DetailData,1),
                new PopMenuItem("Menu_Export",ImagesManager.Control.Menu.Export,2),
                new PopMenuItem("Menu_Delete",ImagesManager.Control.Menu.OK,3)
            };
            MenuForm.Entity.Initial(itemList);
            // The callback acts only on a confirmed choice, and a FuncCode outside 1..3 matches no
            // case and does nothing.
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 1://View Detail Data
                            ViewDetailData();
                            break;
                        case 2://Export
                            Export();
                            break;
                        case 3://Delete
                            Delete();
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        private void ViewDetailData()
        {
            // The detail form gets the name plus the header's DecimalSymbolIndex and ActualCount,
            // and is shown modally and disposed afterwards.
            using (ResultDetailForm frm = new ResultDetailForm(_name,_header.DecimalSymbolIndex,_header.ActualCount))
            {
                frm.ShowDialog();
            }
        }

        private void Delete()
        {
            // No file is removed here; once the user confirms, the form only sets DialogResult.No
            // for its caller.
            DialogResult dr = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("PSVTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dr == DialogResult.OK)
            {
                this.DialogResult = DialogResult.No;
            }
        }

        private void Export()
        {
            // Export stages files in a temporary folder, created if needed, and removes the whole
            // folder recursively once the USB dialog closes.
            string exportPath = FilePath.ExportTemp;
            if (!Directory.Exists(exportPath))
                Directory.CreateDirectory(exportPath);

            //从文件夹复制到 export
            string filePath = string.Format("{0}\\{1}.csv",ResultMgrForm.DataPath,_name);
            string headerFilePath = string.Format("{0}\\{1}.header", ResultMgrForm.HeaderPath, _name);

            string exportDataFile = string.Format("{0}\\data.csv", exportPath);
            string exportHeaderFile = string.Format("{0}\\header.csv", exportPath);

            // The data CSV is copied with overwrite on, so a leftover data.csv is replaced. The
            // header CSV is written from the in-memory header rather than copied from the .header
            // file.
            File.Copy(filePath, exportDataFile,true);
            _header.TransformToCSVFile(exportHeaderFile);

            // The USB target folder is \PSVTest\<header Name>_<start time formatted
            // yyyy_MM_dd_HH_mm_ss>.
            string foldPath = string.Format(@"\PSVTest\{0}",string.Format("{0}_{1}", _header.Name, _header.StartPTime.ToString("yyyy_MM_dd_HH_mm_ss")));
            List<string> files = new List<string>()
            {
                exportDataFile,exportHeaderFile
            };
            // This list runs parallel to files: entry i is the destination folder of files[i], so
            // both files go to the same folder.
            List<string> filesToUsbPath = new List<string>()
            {
                foldPath,foldPath
            };
            //Export File To USB
            using (ExportToUSBForm frm = new ExportToUSBForm(filesToUsbPath, files, true))
            {
                frm.ShowDialog();
            }


            //delete
            if (Directory.Exists(exportPath))
                Directory.Delete(exportPath, true);
        }

        /// <summary>
        /// Calls the static control-centre hook with this form, only when one is registered, as
        /// ConfigrationForm does.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
            {
                ucTitleBar.OnCallControlCenter(this);
            }
        }

        /// <summary>
        /// Same painting as ConfigrationForm: the colour-keyed background first, then the ArcForm
        /// bitmaps.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}

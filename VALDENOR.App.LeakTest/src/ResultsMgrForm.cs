/*
 * Lists saved leak-test results as tiles in a grid of five rows and two columns, ordered by the
 * header file's creation time, newest first. _fileInfos is the shared state. GetAllInfos fills it,
 * the grid's GetPageData slices pages from it, and RefreshList reloads it and redraws the current
 * page after a delete or a finished test. Each tile parses its .header file when drawn and shows
 * the result's name and start time. A tap opens ResultInfoForm for that result. The menu path
 * checks disk space and the result count before it opens LeakTestConfigForm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALDENOR.App.LeakTest
{
    /// <summary>
    /// Saved leak-test results, newest first, one .header, .csv and .png per result under
    /// FilePath.LeakTest. Tapping a result opens ResultInfoForm; a No from it deletes the result.
    /// Opened from the app (dataView false) the menu also starts a new test.
    /// </summary>
    public class ResultsMgrForm : ucForm
    {
        /// <summary>
        /// Execute refuses to start a new test once this many results are listed.
        /// </summary>
        public static readonly int Item_Max = 500;
        public static readonly string HeaderPath = string.Format("{0}\\Header", FilePath.LeakTest);
        public static readonly string DataPath = string.Format("{0}\\Data", FilePath.LeakTest);
        public static readonly string ImagePath = string.Format("{0}\\Image", FilePath.LeakTest);

        /// <summary>
        /// Runs before the class is first used, after the static path fields are set. This makes
        /// sure the three folders exist before GetAllInfos lists the header folder and before the
        /// other forms read from these paths.
        /// </summary>
        static ResultsMgrForm()
        {
            if (!Directory.Exists(HeaderPath))
                Directory.CreateDirectory(HeaderPath);
            if (!Directory.Exists(DataPath))
                Directory.CreateDirectory(DataPath);
            if (!Directory.Exists(ImagePath))
                Directory.CreateDirectory(ImagePath);
        }

        private Image _background = ImagesManager.MainScreen.BackGround;
        private bool _dataView = false;
        private ucPageGrid<FileInfo> _pageList = null;
        private List<FileInfo> _fileInfos = new List<FileInfo>();

        private ucTitleBar titleBar;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;
        private ucIconButton btnNextPage;
        private ucIconButton btnPrevPage;
        private ucLabel lblPage;

        public ResultsMgrForm(bool dataView)
        {
            InitializeComponent();
            SuspendLayout();
            _dataView = dataView;

            titleBar.Title = StringsManager.GetString("LeakTest");
            titleBar.Style = TitleBarStyle.TitleOnly;
            titleBar.Tapped += titleBar_Tapped;

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            btnPrevPage.Image = ImagesManager.General.LeftArrow;
            btnPrevPage.BackgroundImage = _background;
            btnNextPage.Image = ImagesManager.General.RightArrow;
            btnNextPage.BackgroundImage = _background;

            lblPage.Transparent = false;
            lblPage.BackColor = ThemesManager.Theme.MainScreenBackColor;

            GetAllInfos();
            InitialPageList();
            ResumeLayout(false);
        }

        private void GetAllInfos()
        {
            // Every file in the header folder counts as a result, whatever its extension. The
            // order is by file creation time, not by test start time.
            _fileInfos = new DirectoryInfo(HeaderPath).GetFiles().OrderByDescending(x => x.CreationTime).ToList();
        }

        private void RefreshList()
        {
            GetAllInfos();
            // The count is set before UpdateCurrentPage so that the page slicing uses the reloaded
            // list.
            _pageList.TotalItemCount = _fileInfos.Count;
            _pageList.UpdateCurrentPage();
        }

        private void InitialPageList()
        {
            _pageList = new ucPageGrid<FileInfo>();
            _pageList.Location = new Point(125, 150);
            _pageList.Size = new Size(550, 420);
            _pageList.RowCount = 5;
            _pageList.ColumnCount = 2;
            _pageList.TopMargin = 0;
            _pageList.BottomMargin = 0;
            _pageList.LeftMargin = 0;
            _pageList.RightMargin = 0;
            _pageList.HorizonGap = 10;
            _pageList.VerticalGap = 10;
            _pageList.ItemBorder = false;
            _pageList.IsRoundItem = true;
            _pageList.OnItemClicked = item_Click;
            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;
            _pageList.TotalItemCount = _fileInfos.Count;
            _pageList.Parent = this;
            // Called by hand once so the page label has text from the start.
            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int halfHeight = itemRect.Height / 2;
            LeakTestHeader header;
            // The header is read and parsed on every draw of the tile; nothing is cached.
            using (StreamReader sr = new StreamReader(obj.FullName, Encoding.UTF8))
                header = JsonConvert.DeserializeObject(sr.ReadToEnd(), typeof(LeakTestHeader)) as LeakTestHeader;

            // The larger name font is created for each draw and disposed right after it.
            using (Font faceFont = new Font("Arial", 18, FontStyle.Regular))
                g.DrawString(header.Name, faceFont, textBrush, new Rectangle(itemRect.Left + 10, itemRect.Top, itemRect.Width - 20, halfHeight), ucGenericPageList<string, string>.MiddleLeftFormat);
            // The lower half of the tile shows the test's start date and time.
            g.DrawString(string.Format("{0} {1}", DateTimeEx.ToDateString(header.StartPTime), DateTimeEx.ToTimeString(header.StartPTime)), textFont, textBrush,
                new Rectangle(itemRect.Left + 10, itemRect.Top + halfHeight, itemRect.Width - 20, halfHeight), ucGenericPageList<string, string>.MiddleLeftFormat);
        }

        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int offset = pageIndex * _pageList.ItemsPerPage;
            int left = _fileInfos.Count - offset;
            // Slices at most ItemsPerPage files. For example, with 23 files and 10 per page, page
            // 2 gives offset 20 and left 3, so it returns files 20 to 22.
            return _fileInfos.GetRange(offset, left < 0 ? 0 : (left < _pageList.ItemsPerPage ? left : _pageList.ItemsPerPage));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        private void item_Click(FileInfo info)
        {
            // The name without its extension is the key shared by the .header, .csv and .png files
            // of one result.
            string fileName = Path.GetFileNameWithoutExtension(info.FullName);
            using (ResultInfoForm frm = new ResultInfoForm(fileName))
            {
                // ResultInfoForm closes with No when the user confirmed deleting this result.
                if (frm.ShowDialog() == DialogResult.No)
                {
                    // Each file is deleted only if present, so a result that lacks its image or
                    // data is still removed.
                    foreach (string path in new string[] { DataPath + "\\" + fileName + ".csv", HeaderPath + "\\" + fileName + ".header", ImagePath + "\\" + fileName + ".png" })
                        if (File.Exists(path))
                            File.Delete(path);
                    // Reloads from disk, so the deleted result's tile disappears.
                    RefreshList();
                }
            }
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Cancel ends the dialog that opened this list.
            DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Starting a test is offered only when the form is not opened as a data view.
            if (_dataView)
                return;
            // The single item has code 0, and the callback does not check the code: any positive
            // result starts a test.
            MenuForm.Entity.Initial(new List<PopMenuItem> { new PopMenuItem("Menu_Start", ImagesManager.Control.Menu.Execute, 0) });
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                    Execute();
            };
            MenuForm.Entity.Show();
        }

        private void Execute()
        {
            ulong avaliable = 0, total = 0, free = 0;
            // Fills the three sizes for the SD card; the check below uses only the third one.
            Native.GetDiskFreeSpaceExCE(FilePath.SDCard, ref avaliable, ref total, ref free);
            // Bytes are turned into whole megabytes by integer division. A card with 104,857,600
            // free bytes gives exactly 100 and is refused, as is a list already holding Item_Max
            // results.
            if (free / 1024 / 1024 <= 100 || _fileInfos.Count >= Item_Max)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_ReachedLimit"), StringsManager.GetString("LeakTest"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            using (LeakTestConfigForm frm = new LeakTestConfigForm())
            {
                // The list is reloaded only when the config form returns OK.
                if (frm.ShowDialog() == DialogResult.OK)
                    RefreshList();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws the background image over the whole client area, with black as the colour key.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            btnMenu = new ucIconButton();
            btnBack = new ucIconButton();
            btnNextPage = new ucIconButton();
            btnPrevPage = new ucIconButton();
            lblPage = new ucLabel();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            btnMenu.Location = new Point(405, 664);
            btnMenu.Size = new Size(395, 136);
            btnMenu.TransParent = false;
            btnMenu.Tapped += btnMenu_Tapped;
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Tapped += btnBack_Tapped;
            btnNextPage.Location = new Point(675, 150);
            btnNextPage.Size = new Size(125, 500);
            btnNextPage.TransParent = false;
            btnNextPage.Tapped += btnNextPage_Tapped;
            btnPrevPage.Location = new Point(0, 150);
            btnPrevPage.Size = new Size(125, 500);
            btnPrevPage.TransParent = false;
            btnPrevPage.Tapped += btnPrevPage_Tapped;
            lblPage.DashBorder = false;
            lblPage.Location = new Point(300, 624);
            lblPage.Size = new Size(200, 40);
            ClientSize = new Size(800, 800);
            ControlBox = false;
            Controls.Add(btnNextPage);
            Controls.Add(btnPrevPage);
            Controls.Add(lblPage);
            Controls.Add(btnMenu);
            Controls.Add(btnBack);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ResultsMgrForm";
            ResumeLayout(false);
        }
    }
}

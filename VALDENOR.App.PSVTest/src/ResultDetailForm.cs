/*
 * Shows one saved result's CSV rows as a paged table under a fixed header row. The constructor
 * opens DataPath\name.csv and chooses the encoding from the decimal symbol: UTF-8 with comma
 * separators when the symbol is the dot, UTF-16 with tab separators otherwise. Record 0 becomes
 * the header row liTitle, and records 1 through count are fetched one page at a time by _pageList
 * through pnlList_GetListPageData. Both draw routines split a line on the same separator and lay
 * out columns 180 px wide first, then 185 px (370 px when there are at most two fields). The arrow
 * and menu buttons change the page, and closing disposes the reader.
 */
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SelreFen.Application.Core;

namespace VALDENOR.App.PSVTest
{
    public partial class ResultDetailForm : ucForm
    {
        private Image _background = ImagesManager.MainScreen.BackGround;
        private ucPageList<string> _pageList = null;
        private ucListItem liTitle = null;
        /// <summary>
        /// Stays open for the whole life of the form because pages are read on demand; it is
        /// disposed in OnClosing.
        /// </summary>
        private CSVReader _csvReader;
        private string _fileName;
        /// <summary>
        /// Number of data records, not counting the header record; it comes from the caller and
        /// sets the page count.
        /// </summary>
        private int _totalCount;
        /// <summary>
        /// Compared with iSymbolInfo.SIDot.AsciiIndex both here and in each draw routine, so the
        /// encoding and the separator always change together.
        /// </summary>
        private int _decimalSymbolIndex;

        public ResultDetailForm(string name, int decimalSymbolIndex, int count)
        {
            InitializeComponent();
            _fileName = name;
            _totalCount = count;
            _decimalSymbolIndex = decimalSymbolIndex;
            // With a dot decimal the comma is free to separate fields; otherwise the comma can be
            // the decimal mark, so fields are tab-separated and the file is read as UTF-16. The
            // UTF-8 branch passes SystemSettings.CSVWithBOM into the encoding.
            if (_decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex)
                _csvReader = new CSVReader(new FileStream(String.Format("{0}\\{1}.csv", ResultMgrForm.DataPath, _fileName), FileMode.Open, FileAccess.Read), new UTF8Encoding(VALDENOR.Core.Settings.SystemSettings.CSVWithBOM));
            else
                _csvReader = new CSVReader(new FileStream(String.Format("{0}\\{1}.csv", ResultMgrForm.DataPath, _fileName), FileMode.Open, FileAccess.Read), new UnicodeEncoding());

            // Paired with ResumeLayout at the end, so the controls added below are laid out once.
            this.SuspendLayout();
            //titleBar
            titleBar.Title = StringsManager.GetString("PSVTest");
            titleBar.Style = TitleBarStyle.StatusOnly;
            titleBar.Tapped += titleBar_Tapped;

            lblPage.Transparent = false;
            lblPage.BackColor = ThemesManager.Theme.MainScreenBackColor;
            //leftButtons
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

            btnPrev.Image = ImagesManager.General.LeftArrow;
            btnPrev.BackgroundImage = _background;
            btnNext.Image = ImagesManager.General.RightArrow;
            btnNext.BackgroundImage = _background;


            liTitle = new ucListItem();
            liTitle.ItemStyle = ListItemStyle.Normal;
            liTitle.Size = new System.Drawing.Size(550, 60);
            liTitle.Border = false;
            liTitle.Location = new System.Drawing.Point(125, 150);
            liTitle.OnDrawItem = liTitle_OnDrawItem;
            liTitle.Parent = this;
            // Record 0 holds the column names, which is why the page query adds 1 to reach the
            // data records.
            liTitle.HeadText = _csvReader.GetRecords(0, 1)[0];

            InitialPageList();
            this.ResumeLayout(false);


        }

        /// <summary>
        /// Draws the header row with the same column layout as the data rows. With three fields the
        /// columns are 180 + 185 + 185 = 550 px; with two they are 180 + 370. Both fill the 550 px
        /// item exactly.
        /// </summary>
        void liTitle_OnDrawItem(ucListItem listItem, Graphics g)
        {
            string text = listItem.HeadText;
            Rectangle rect = listItem.ClientRectangle;
            if (!string.IsNullOrEmpty(text))
            {
                Font tfont = new System.Drawing.Font("Lucida Sans Unicode", 16, FontStyle.Bold);
                Brush tBrush = new SolidBrush(ThemesManager.Theme.GPageLstForeClr);
                char Separatorc = _decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                string[] items = text.Split(new char[] { Separatorc });
                int firstSpliter = 180;
                int secondSpliter = 185;
                if (items.Length <= 2)
                    secondSpliter = 370;
                Pen sPen = new Pen(ThemesManager.Theme.FullScreenBackColor);
                g.DrawString(items[0], tfont, tBrush, new System.Drawing.Rectangle(rect.Left, rect.Top, firstSpliter, rect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
                g.DrawLine(sPen, firstSpliter, rect.Top, firstSpliter, rect.Bottom);

                // Column j starts at 180 + (j-1)*secondSpliter. For example, with three fields the
                // third column starts at 365. A divider follows every column except the last.
                for (int j = 1; j < items.Length; j++)
                {
                    g.DrawString(items[j], tfont, tBrush, new System.Drawing.Rectangle(rect.Left + firstSpliter + (j - 1) * secondSpliter, rect.Top, secondSpliter, rect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
                    if (j < (items.Length - 1))
                        g.DrawLine(sPen, firstSpliter + j * secondSpliter, rect.Top, firstSpliter + j * secondSpliter, rect.Bottom);
                }
            }
        }

        /// <summary>
        /// Eight 50 px rows fit the 410 px list placed at y 210, directly below the 60 px header
        /// that starts at y 150. The final call fills the page label once, before any page change
        /// has raised the callback.
        /// </summary>
        private void InitialPageList()
        {
            if (_pageList == null)
                _pageList = new ucPageList<string>();
            _pageList.BackColor = ThemesManager.Theme.MainScreenBackColor;
            _pageList.FirstBorder = true;
            _pageList.RowHeight = 50;
            _pageList.RowsPerPage = 8;
            _pageList.Location = new Point(125, 210);
            _pageList.Size = new System.Drawing.Size(550, 410);
            _pageList.ItemStyle = ListItemStyle.Normal;
            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;
            _pageList.TotalItemCount = _totalCount;
            _pageList.Parent = this;

            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        /// <summary>
        /// Lays out columns like liTitle_OnDrawItem, but splits the first field at its first space
        /// into two half-height lines: "A B C" draws "A" above "B C". With no space, the lower line
        /// is empty.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, string obj, System.Drawing.Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Font secondtextFont, System.Drawing.Brush textBrush)
        {
            int itemSep = itemRect.Height / 2;
            char Separatorc = _decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
            string[] items = obj.Split(new char[] { Separatorc });
            int firstSpliter = 180;
            int secondSpliter = 185;
            if (items.Length <= 2)
                secondSpliter = 370;
            Pen sPen = new Pen(ThemesManager.Theme.FullScreenBackColor);
            // Trimming first keeps a leading space from producing an empty upper line.
            string title = items[0].Trim();
            string tstr1 = title;
            int fsepInx = title.IndexOf(' ');
            string tstr2 = string.Empty;
            if (fsepInx >= 0)
            {
                tstr1 = title.Substring(0, fsepInx);
                tstr2 = title.Substring(fsepInx + 1);
            }
            g.DrawString(tstr1, secondtextFont, textBrush, new System.Drawing.Rectangle(itemRect.Left, itemRect.Top, firstSpliter, itemSep), ucGenericPageList<string, string>.MiddleCenterFormat);
            g.DrawString(tstr2, secondtextFont, textBrush, new System.Drawing.Rectangle(itemRect.Left, itemRect.Top + itemSep, firstSpliter, itemSep), ucGenericPageList<string, string>.MiddleCenterFormat);

            g.DrawLine(sPen, firstSpliter, itemRect.Top, firstSpliter, itemRect.Bottom);
            for (int j = 1; j < items.Length; j++)
            {
                g.DrawString(items[j], textFont, textBrush, new System.Drawing.Rectangle(itemRect.Left + firstSpliter + (j - 1) * secondSpliter, itemRect.Top, secondSpliter, itemRect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
                if (j < (items.Length - 1))
                    g.DrawLine(sPen, firstSpliter + j * secondSpliter, itemRect.Top, firstSpliter + j * secondSpliter, itemRect.Bottom);
            }
        }


        /// <summary>
        /// Converts a zero-based page into record positions after the header and clamps the count
        /// to the records left. Example: with 8 rows and 20 records, page 0 reads 8 records from 1,
        /// and page 2 starts at 17 with surplus 4, so it reads records 17 to 20.
        /// </summary>
        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            int startIndex = pageIndex * _pageList.RowsPerPage + 1;
            int surplusCount = _totalCount + 1 - startIndex;
            return _csvReader.GetRecords(startIndex, surplusCount < 0 ? 0 : (surplusCount < _pageList.RowsPerPage ? surplusCount : _pageList.RowsPerPage));
        }

        void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Shows the page as 1-based, and a zero page count as 1 so an empty list reads "1/1".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        void btnNext_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        void btnPrev_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Asks for a 1-based page between 1 and TotalPageCount, starting at the current page.
            // The box is shown modelessly, so the result arrives later in ModalessFormResult.
            var numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pageList.TotalPageCount;
            numericBox.Style = VALDENOR.Windows.Helper.TextStyle.Integer;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pageList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = (package, result) =>
            {
                if (result)
                {
                    // Changing the page reads records from the file, so a splash popup stays up
                    // until SetCurrentPage returns; the entered value is converted back to
                    // zero-based.
                    Guid waiting = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("ReadingFile"), StringsManager.GetString("PSVTest"));
                    int index = (int)numericBox.Value;
                    _pageList.SetCurrentPage(index - 1);
                    GlobalPopupManager.CloseSplashingPopup(waiting);
                }
            };

            numericBox.Show();
        }

        void btnBack_Tapped(object sender, EventArgs e)
        {
            // Reports Cancel to whatever opened this form; nothing is saved.
            DialogResult = DialogResult.Cancel;
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // The control-center hook is static and may be unset, so it is called only when
            // present.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background image using black as the color key, over the whole client
            // area.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Releases the reader and the CSV file it was built on before normal closing
            // continues.
            _csvReader.Dispose();
            base.OnClosing(e);
        }
    }
}

/*
 * Shows one saved result's data rows in a paged list, nine rows per page, with the header record
 * listed first. The constructor opens a CSVReader on the result's .csv and builds a ucPageList.
 * The list then calls back into GetPageData to fetch each page from the reader, and into DrawItem
 * to split each row into fields. The prev and next buttons move the page, and OnPageIndexChanged
 * keeps the "n/m" label in step. The reader holds the file until OnClosing disposes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;

namespace VALDENOR.App.LeakTest
{
    /// <summary>
    /// The rows of one result's data .csv, a page at a time. Record 0 of the file is the column
    /// header; count is the number of data rows after it. A dot decimal symbol means a UTF-8 file
    /// with comma-separated fields, any other a UTF-16 file with tab-separated fields.
    /// </summary>
    public class ResultDetailForm : ucForm
    {
        private Image _background = ImagesManager.MainScreen.BackGround;
        private ucPageList<string> _pageList = null;
        private CSVReader _csvReader;
        private int _totalCount;
        private char _separator;

        private ucTitleBar titleBar;
        private ucIconButton btnBack;
        private ucIconButton btnPrev;
        private ucIconButton btnNext;
        private ucLabel lblPage;

        public ResultDetailForm(string name, int decimalSymbolIndex, int count)
        {
            InitializeComponent();
            _totalCount = count;
            // Only the dot symbol picks comma and UTF-8; every other index, known or not, falls to
            // tab and UTF-16.
            bool dot = decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex;
            _separator = dot ? ',' : '\t';
            // The reader holds the file open for the life of the form and is disposed in OnClosing.
            _csvReader = new CSVReader(new FileStream(string.Format("{0}\\{1}.csv", ResultsMgrForm.DataPath, name), FileMode.Open, FileAccess.Read),
                dot ? (Encoding)new UTF8Encoding(VALDENOR.Core.Settings.SystemSettings.CSVWithBOM) : new UnicodeEncoding());

            SuspendLayout();
            titleBar.Title = StringsManager.GetString("LeakTest");
            titleBar.Style = TitleBarStyle.StatusOnly;
            titleBar.Tapped += titleBar_Tapped;

            lblPage.Transparent = false;
            lblPage.BackColor = ThemesManager.Theme.MainScreenBackColor;
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnPrev.Image = ImagesManager.General.LeftArrow;
            btnPrev.BackgroundImage = _background;
            btnNext.Image = ImagesManager.General.RightArrow;
            btnNext.BackgroundImage = _background;

            _pageList = new ucPageList<string>();
            _pageList.BackColor = ThemesManager.Theme.MainScreenBackColor;
            _pageList.FirstBorder = true;
            _pageList.RowHeight = 50;
            _pageList.RowsPerPage = 9;
            _pageList.Location = new Point(125, 150);
            _pageList.Size = new Size(550, 470);
            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;
            // One more than count because the header record is a list item too. With count 20
            // there are 21 records, on pages holding records 0–8, 9–17 and 18–20.
            _pageList.TotalItemCount = _totalCount + 1;
            _pageList.Parent = this;
            // Called by hand once so the page label has text before the first page change.
            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
            ResumeLayout(false);
        }

        private void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {
            // The fields share the row width equally.
            string[] items = obj.Split(_separator);
            // Integer division, so leftover pixels stay blank at the right edge. Split always
            // returns at least one field, so the divisor is never zero; a row without separators
            // takes the full width.
            int width = itemRect.Width / items.Length;
            for (int j = 0; j < items.Length; j++)
                g.DrawString(items[j].Trim(), textFont, textBrush, new Rectangle(itemRect.Left + j * width, itemRect.Top, width, itemRect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
        }

        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            // The header record is listed first, so the pages run over records 0 to count.
            int startIndex = pageIndex * _pageList.RowsPerPage;
            int left = _totalCount + 1 - startIndex;
            // Asks for at most RowsPerPage records and never a negative count. With count 20 on
            // page 2, start is 18 and left is 21 − 18 = 3, so three records are read.
            return _csvReader.GetRecords(startIndex, left < 0 ? 0 : (left < _pageList.RowsPerPage ? left : _pageList.RowsPerPage));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // A count of 0 is shown as 1, so an empty list reads "1/1" rather than "1/0".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        private void btnNext_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        private void btnPrev_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Cancel ends the ShowDialog that opened this form.
            DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Releases the data file opened in the constructor as soon as the form closes.
            _csvReader.Dispose();
            base.OnClosing(e);
        }

        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            btnBack = new ucIconButton();
            btnPrev = new ucIconButton();
            btnNext = new ucIconButton();
            lblPage = new ucLabel();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(800, 136);
            btnBack.TransParent = false;
            btnBack.Tapped += btnBack_Tapped;
            btnPrev.Location = new Point(0, 150);
            btnPrev.Size = new Size(125, 500);
            btnPrev.TransParent = false;
            btnPrev.Tapped += btnPrev_Tapped;
            btnNext.Location = new Point(675, 150);
            btnNext.Size = new Size(125, 500);
            btnNext.TransParent = false;
            btnNext.Tapped += btnNext_Tapped;
            lblPage.DashBorder = false;
            lblPage.Location = new Point(300, 624);
            lblPage.Size = new Size(200, 40);
            ClientSize = new Size(800, 800);
            Controls.Add(lblPage);
            Controls.Add(btnPrev);
            Controls.Add(btnNext);
            Controls.Add(btnBack);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ResultDetailForm";
            ResumeLayout(false);
        }
    }
}

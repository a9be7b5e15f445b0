/*
 * Shows one data-logger CSV file as a paged table: a fixed header row above a list of data rows
 * read from the file as each page is shown. The constructor opens `LoggerDataPath\<name>.csv` and
 * reads record 0 as the header. It then builds the page list, whose data callback reads record
 * ranges from the same reader for each page. The decimal-symbol index picks both the file encoding
 * and the field separator, and both draw handlers use that separator. A header containing "ATM"
 * makes both handlers drop the last field. The reader stays open while the form lives and is
 * disposed when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Windows.Controls;
using System.Drawing;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components;
using System.ComponentModel;
using System.IO;
using VALDENOR.UI.Components.PopupForms;
using SelreFen.Application.Core;

namespace VALDENOR.UI.DataLogger
{
    public class ResultDetailForm : ucForm
    {
        /// <summary>
        /// Shared by the header read in the constructor and by `pnlList_GetListPageData`; disposed
        /// in `OnClosing`.
        /// </summary>
        CSVReader _csvReader;
        Image _background = ImagesManager.MainScreen.BackGround;
        VALDENOR.Windows.Controls.ucPageList<string> _pageList = null;
        VALDENOR.Windows.Controls.ucListItem liTitle = null;
        String _fileName;
        /// <summary>
        /// When equal to `iSymbolInfo.SIDot.AsciiIndex`, the file is read as UTF-8 with ',' as
        /// separator; any other value means a Unicode encoding with tab as separator.
        /// </summary>
        int _decimalSymbolIndex;
        /// <summary>
        /// Number of data rows, not counting the header at record 0; it becomes the page list's
        /// `TotalItemCount` and bounds the last page's read.
        /// </summary>
        int _totalCount;
        /// <summary>
        /// Set from the header text; when true, both draw handlers cut each line at its last
        /// separator before splitting it into columns.
        /// </summary>
        bool hasAtm = false;

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;
        private ucLabel lblPage;
        private ucIconButton btnPrev;
        private ucIconButton btnNext;

        public ResultDetailForm(String name, int decimalSymbolIndex, int count)
        {
            InitializeComponent();
            _fileName = name;
            _totalCount = count;
            _decimalSymbolIndex = decimalSymbolIndex;

            // The `FileMode.Open` stream throws if the file is absent, so the form cannot be built
            // for a missing result file.
            if (_decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex)
                _csvReader = new CSVReader(new FileStream(String.Format("{0}\\{1}.csv", LoggerResultsMgrForm.LoggerDataPath, _fileName), FileMode.Open, FileAccess.Read),
                       new System.Text.UTF8Encoding( VALDENOR.Core.Settings.SystemSettings.CSVWithBOM));
            else
                _csvReader = new CSVReader(new FileStream(String.Format("{0}\\{1}.csv", LoggerResultsMgrForm.LoggerDataPath, _fileName), FileMode.Open, FileAccess.Read),
              new System.Text.UnicodeEncoding());

            SuspendLayout();

            titleBar.Title = StringsManager.GetString("DataLogger");
            titleBar.Style = VALDENOR.UI.Components.TitleBarStyle.TimeAndInfomationIcon;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            lblPage.Transparent = false;
            lblPage.BackColor = ThemesManager.Theme.MainScreenBackColor;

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
            liTitle.ItemStyle = ListItemStyle.Custom;
            liTitle.Size = new System.Drawing.Size(550, 60);
            liTitle.Border = false;
            liTitle.Location = new System.Drawing.Point(125, 150);

            liTitle.OnDrawItem = new ucListItem.OnDrawItemHandler(liTitle_OnDrawItem);
            liTitle.Parent = this;

            // Record 0 is the column header; indexing `[0]` requires the file to hold at least one
            // record.
            liTitle.HeadText = _csvReader.GetRecords(0, 1)[0];
            if (liTitle.HeadText.Contains("ATM"))
            {
                hasAtm = true;
            }

            // Runs after `hasAtm` is known, so every row drawn later uses the same column cut as
            // the header.
            InitialPageList();

            ResumeLayout(false);
        }

        /// <summary>
        /// Draws the header as columns: the first field gets 150 px, and the rest share 400 px
        /// equally. With 5 fields, each of the other 4 gets 100 px, with divider lines at x = 250,
        /// 350 and 450.
        /// </summary>
        void liTitle_OnDrawItem(ucListItem listItem, Graphics g)
        {
            String Record2 = listItem.HeadText;
            Rectangle itemRect = listItem.ClientRectangle;
           if(hasAtm)
           {
              // This cuts at the last field separator.
              Record2 = listItem.HeadText.Substring(0,listItem.HeadText.LastIndexOf(_decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t'));
           }
            if (!String.IsNullOrEmpty(Record2))
            {
                Font TextFont = new Font("Lucida Sans Unicode", 16.0F, FontStyle.Bold);
                Brush TextBrush = new SolidBrush(ThemesManager.Theme.GPageLstForeClr);

                char separatorChar = _decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                string[] fields = Record2.Split(separatorChar);
                int firstWidth = 150;
                // The width is the integer share of 400 px. Example: 3 remaining fields give 133
                // px each, leaving 1 px unused.
                int width = 400 / (fields.Length - 1);

                Pen p = new Pen(ThemesManager.Theme.FullScreenBackColor);

                StringFormat SF = new StringFormat();
                Rectangle rec = new Rectangle(itemRect.Left, itemRect.Top, firstWidth, itemRect.Height);
                g.DrawString(fields[0], TextFont, TextBrush, rec, ucGenericPageList<String, String>.MiddleCenterFormat);
                g.DrawLine(p, firstWidth, itemRect.Top, firstWidth, itemRect.Bottom);
                for (int i = 1; i < fields.Length; i++)
                {
                    SF = new StringFormat();
                    SF.FormatFlags = StringFormatFlags.NoClip;
                    SF.Alignment = StringAlignment.Center;
                    SF.LineAlignment = StringAlignment.Near;

                    Font f = TextFont;
                    // The text is split at ')' and the greatest piece by default string comparison
                    // is measured. That piece alone decides how far the font shrinks, while the
                    // whole field is still drawn.
                    string s = fields[i].Split(')').Max();
                    SizeF sizeF = g.MeasureString(s, f);
                    // Lowers the font by 1 point until the measured piece fits the column width;
                    // for example, 16 pt text measuring 120 px in a 100 px column steps to 15, 14,
                    // ... until it fits.
                    while (sizeF.Width > width)
                    {
                        f = new Font(f.Name, f.Size - 1, f.Style);
                        sizeF = g.MeasureString(s, f);
                    }

                    // The column left edge is the item left plus 150 plus (i − 1) × width, which
                    // matches the divider lines drawn at 150 + i × width.
                    rec = new Rectangle(itemRect.Left + (i - 1) * width + firstWidth, itemRect.Top, width, itemRect.Height);
                    g.DrawString(fields[i], f, TextBrush, rec, SF);
                    if (i < fields.Length - 1)
                        g.DrawLine(p, firstWidth + i * width, itemRect.Top, firstWidth + i * width, itemRect.Bottom);
                }
            }
        }

        /// <summary>
        /// Places 8 rows of 50 px at y = 210, directly under the 60 px header item at y = 150 (150
        /// + 60). Rows are fetched and drawn only through the three callbacks wired below.
        /// </summary>
        private void InitialPageList()
        {
            if (_pageList == null)
                _pageList = new ucPageList<string>();

            _pageList.BackColor = ThemesManager.Theme.MainScreenBackColor;

            _pageList.FirstBorder = true;
            _pageList.RowHeight = 50;
            _pageList.RowsPerPage = 8;
           
            _pageList.Location = new System.Drawing.Point(125, 210);
            _pageList.Size = new System.Drawing.Size(550, 410);

            _pageList.ItemStyle = ListItemStyle.Custom;
            _pageList.OnPageIndexChanged = new ucGenericPageList<String, String>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pageList.GetPageData = new ucGenericPageList<String, String>.GetDataHandler(pnlList_GetListPageData);
            _pageList.OnDrawItem = new ucGenericPageList<String, String>.OnDrawItemHandler(pnlList_DrawItem);

            _pageList.TotalItemCount = _totalCount;
            _pageList.Parent = this;
            // Called once directly so the page label is filled before the user changes page.
            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        /// <summary>
        /// Draws one data row. The first field is split at its first space into two lines of half
        /// the row height (25 px for 50 px rows). The remaining fields use the same 150 + 400 px
        /// column layout as the header, with the default fonts and no shrinking.
        /// </summary>
        void pnlList_DrawItem(Graphics g, String obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {
            if (hasAtm)
            {
                obj = obj.Substring(0,obj.LastIndexOf(_decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t'));
            }

            int rectH = itemRect.Height / 2;

            char separatorChar = _decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
            string[] fields = obj.Split(separatorChar);
            int firstWidth = 150;
            int width = 400 / (fields.Length - 1);

            Pen p = new Pen(ThemesManager.Theme.FullScreenBackColor);

            string str = fields[0].Trim();
            int splitIndex = str.IndexOf(' ');
            string str1 = str;
            string str2 = string.Empty;
            // With no space, the whole first field goes on the top line and the bottom line is
            // empty; "A B C" gives "A" on top and "B C" below.
            if (splitIndex >= 0)
            {
                str1 = str.Substring(0, splitIndex);
                str2 = str.Substring(splitIndex + 1);
            }

            g.DrawString(str1, secondtextFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, firstWidth, rectH), ucGenericPageList<String, String>.MiddleCenterFormat);
            g.DrawString(str2, secondtextFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top + rectH, firstWidth, rectH), ucGenericPageList<String, String>.MiddleCenterFormat);

            g.DrawLine(p, firstWidth, itemRect.Top, firstWidth, itemRect.Bottom);
            for (int i = 1; i < fields.Length; i++)
            {
                g.DrawString(fields[i], textFont, textBrush,
                    new Rectangle(itemRect.Left + firstWidth + (i - 1) * width, itemRect.Top, width, itemRect.Height),
                    ucGenericPageList<String, String>.MiddleCenterFormat);
                if (i < fields.Length - 1)
                    g.DrawLine(p, firstWidth + i * width, itemRect.Top, firstWidth + i * width, itemRect.Bottom);
            }
        }

        private List<String> pnlList_GetListPageData(int pageIndex)
        {
            // The +1 skips the header record. Example: page index 2 with 8 rows per page starts at
            // record 17; with `_totalCount` 20, count = 21 − 17 = 4, so records 17–20 are read.
            int startIndex = pageIndex * _pageList.RowsPerPage + 1;
            int count = _totalCount+1 - startIndex;
            // The count is clamped to 0..RowsPerPage, so a page past the end requests zero records
            // and a full page requests 8.
            return _csvReader.GetRecords(startIndex, count < 0 ? 0 : (count < _pageList.RowsPerPage ? count : _pageList.RowsPerPage));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // The page index is shown 1-based, and a total of 0 pages is shown as 1, so an empty
            // file reads "1/1".
            lblPage.Text = String.Format("{0}/{1}", currentPage + 1, count == 0 ? 1: count);
        }

        private void btnNext_Tapped(object sender, EventArgs e)
        {
            // The index is passed on without checking it against `TotalPageCount`.
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        private void btnPrev_Tapped(Object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Asks for a 1-based page number limited to 1..TotalPageCount and preset to the
            // current page. On confirmation, a splash popup stays up while `SetCurrentPage`
            // switches pages, and it is closed afterwards.
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit =1;
            numericBox.HighLimit =_pageList.TotalPageCount;
            numericBox.Style = TextStyle.HalfSizeText;
            numericBox.Message = String.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = (double)_pageList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = new ModalessFormResultDelegate(delegate(object box, bool result)
            {
                if (result)
                {
                    Guid popId = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("ReadingFile"), StringsManager.GetString("DataLogger"));
                    // The value is truncated to int and converted from 1-based to the page list's
                    // 0-based index.
                    int num = (int)numericBox.Value;
                    this._pageList.SetCurrentPage(num - 1);
                    GlobalPopupManager.CloseSplashingPopup(popId);
                }
            });
            numericBox.Show();
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Setting `DialogResult` is the form's only exit path here; for a form shown with
            // `ShowDialog`, this closes it.
            this.DialogResult = DialogResult.Cancel;
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // The static hook is optional, so it is invoked only when something has assigned it.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the shared background with black as the colour key, then calls
            // `ArcForm.Entity.DrawAllBmp`.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Releases the reader opened in the constructor before closing proceeds;
            // `Dispose(bool)` below does not touch it.
            _csvReader.Dispose();
            base.OnClosing(e);
        }

        private System.ComponentModel.IContainer components = null;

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
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.lblPage = new VALDENOR.Windows.Controls.ucLabel();
            this.btnPrev = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnNext = new VALDENOR.Windows.Controls.ucIconButton();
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
            this.btnMenu.TabIndex = 15;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 14;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // lblPage
            // 
            this.lblPage.DashBorder = false;
            this.lblPage.Location = new System.Drawing.Point(300, 624);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(200, 40);
            this.lblPage.TabIndex = 18;
            this.lblPage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Default;
            this.lblPage.Transparent = false;
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(0, 150);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(125, 500);
            this.btnPrev.TabIndex = 17;
            this.btnPrev.TransParent = false;
            this.btnPrev.Tapped += new System.EventHandler(this.btnPrev_Tapped);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(675, 150);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(125, 500);
            this.btnNext.TabIndex = 16;
            this.btnNext.TransParent = false;
            this.btnNext.Tapped += new System.EventHandler(this.btnNext_Tapped);
            // 
            // ResultDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultDetailForm";
            this.Text = "ResultDetailForm";
            this.ResumeLayout(false);

        }
    }
}

/*
 * Shows a full-screen picker for choosing a destination group from a paged two-column grid. The
 * grid pulls each page on demand through pnlList_GetListPageData, which puts TGroup.RootGroup
 * first on page 0 and then loads stored groups from GroupTableManager. Tapping an entry stores it
 * for SelectedGroup and closes with OK, and Back closes with Cancel. The side strips step pages,
 * the bottom-right button opens a page-number box, and pnlList_PageIndexChanged keeps the
 * "current/total" label in step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using System.Drawing;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components;
using VALDENOR.UI.Documenting.Helper;
using SelreFen.Application.Core;
using VALDENOR.Documenting;

namespace VALDENOR.UI.Documenting.Creation
{
    /// <summary>
    /// 目的文件夹选择窗体
    /// </summary>
    public class DestGroupSelectForm : ucForm
    {
        /// <summary>
        /// Stays null until an entry is tapped, so after a Cancel the caller reads null.
        /// </summary>
        public TGroup SelectedGroup
        {
            get { return _group; }
        }

        private string _parentID;
        private ucTitleBar titleBar;
        private ucIconButton btnNextPage;
        private ucIconButton btnPrevPage;
        private ucLabel lblPage;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;
        /// <summary>
        /// One image drawn as the form background in OnPaint and also used as the backdrop of both
        /// page-step strips, so they blend with the form.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;
        private ucPageGrid<TGroup> _pnlList = null;
        /// <summary>
        /// Number of stored groups, not counting the root entry; it is read once in InitialPageList
        /// and not refreshed while the form is open.
        /// </summary>
        private int _totalCount = 0;
        private TGroup _group = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parentID"></param>
        public DestGroupSelectForm(Guid parentID)
        {
            // Must run first: InitialPageList writes lblPage.Text, and lblPage only exists after
            // InitializeComponent.
            InitializeComponent();
            _parentID = parentID.ToString();

            this.SuspendLayout();

            //titleBar
            titleBar.Title = StringsManager.GetString("TargetFolder");
            titleBar.Style = TitleBarStyle.TitleBarCustomStyleShowTime;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            //btnBack
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // Places the 40x40 icon inside the 395x136 button; btnMenu uses its own offset for the
            // mirrored right half.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            //btnMenu
            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            //btnPrevPage
            btnPrevPage.Image = ImagesManager.General.LeftArrow;
            btnPrevPage.BackgroundImage = _background;

            //btnNextPage
            btnNextPage.Image = ImagesManager.General.RightArrow;
            btnNextPage.BackgroundImage = _background;

            //lblPage
            lblPage.Transparent = false;
            lblPage.BackColor = Resources.ThemesManager.Theme.MainScreenBackColor;

            InitialPageList();
            this.ResumeLayout(false);
        }



        #region Methods

        private void InitialPageList()
        {
            if (_pnlList == null) _pnlList = new ucPageGrid<TGroup>();
            _pnlList.Location = new Point(125, 144);
            _pnlList.Size = new Size(550, 480);
            _pnlList.RowCount = 5;
            _pnlList.ColumnCount = 2;
            _pnlList.TopMargin = 6;
            _pnlList.BottomMargin = 0;
            _pnlList.LeftMargin = 0;
            _pnlList.RightMargin = 0;
            _pnlList.HorizonGap = 4;
            _pnlList.VerticalGap = 6;
            _pnlList.ItemBorder = false;
            _pnlList.IsRoundItem = true;
            _pnlList.OnItemClicked = item_Click;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;
            _pnlList.OnDrawItem = pnlList_DrawItem;

            // The grid is sized from this one count, so groups added later do not appear until a
            // new form is built.
            _totalCount = VALDENOR.Documenting.DataAccess.GroupTableManager.GetGroupCount();

            // One extra slot for the root entry that page 0 inserts ahead of the stored groups.
            _pnlList.TotalItemCount = _totalCount + 1;
            _pnlList.Parent = this;
            // The grid is not relied on to raise this for the first page, so the label is set by
            // hand here.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// Lays out one entry: category icon in the left 40px, name in the top half, creation time
        /// in the bottom half, then child-group and child-task counts at +205 and +235. The fonts
        /// and brushes are made for each item and disposed at the end.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, TGroup obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int halfHeight = itemRect.Height / 2;
            Font boldFont = new Font("Arial", 18, FontStyle.Regular);
            Font lightFont = new Font("Arial", 14, FontStyle.Regular);
            Brush boldBrush = new SolidBrush(Color.Orange);
            Brush lightBrush = new SolidBrush(Resources.ThemesManager.Theme.ArcFormCircleNormalClr);
            Brush lighterBrush = new SolidBrush(Resources.ThemesManager.Theme.LabelBoxActivedBackColor);

            Image bmp = DocumentHelper.GetInstrumentSmallImageByCategory(obj.ItemCategory);
            if (bmp != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g,
                    bmp, new Rectangle(itemRect.Left, itemRect.Top + 2, 40, bmp.Height),
                    Alignment.MiddleLeft);

            g.DrawString(obj.ItemName, boldFont,
                boldBrush, new Rectangle(itemRect.Left + 45, itemRect.Top, itemRect.Width - 45, halfHeight),
               ucGenericPageList<string, string>.MiddleLeftFormat);

            g.DrawString(DateTimeEx.ToDateTimeString(obj.ItemCreationTime, " "), textFont,
                lighterBrush, new Rectangle(itemRect.Left + 45, itemRect.Top + halfHeight, 170, halfHeight),
               ucGenericPageList<string, string>.MiddleLeftFormat);

            g.DrawString(obj.ItemChildGroupCount.ToString(), lightFont,
                boldBrush, new Rectangle(itemRect.Left + 205, itemRect.Top + halfHeight, 30, halfHeight),
               ucGenericPageList<string, string>.MiddleLeftFormat);

            g.DrawString(obj.ItemChildTaskCount.ToString(), lightFont,
                lightBrush, new Rectangle(itemRect.Left + 235, itemRect.Top + halfHeight, 35, halfHeight),
               ucGenericPageList<string, string>.MiddleLeftFormat);

            boldFont.Dispose();
            lightFont.Dispose();
            boldBrush.Dispose();
            lightBrush.Dispose();
            lighterBrush.Dispose();
        }

        /// <summary>
        /// The root entry takes one slot on page 0, so stored groups are shifted by one on later
        /// pages. With ItemsPerPage 10 and 25 groups: page 0 is root plus groups 0–8, page 1 starts
        /// at 1*10-1 = 9 and loads 10, page 2 starts at 19 and loads the remaining 6.
        /// </summary>
        private List<TGroup> pnlList_GetListPageData(int pageIndex)
        {
            List<TGroup> currentList = new List<TGroup>();
            int index;
            int count;

            if (pageIndex == 0)
            {
                index = 0;
                count = _totalCount - index;
                currentList.Add(TGroup.RootGroup);
                // Loads at most ItemsPerPage-1 rows, leaving room for the root; a negative
                // remainder is clamped to 0.
                currentList.AddRange(VALDENOR.Documenting.DataAccess.GroupTableManager.LoadGroups(
                    index,
                    count < 0 ? 0 : count < _pnlList.ItemsPerPage - 1 ?
                        count : _pnlList.ItemsPerPage - 1));
            }
            else
            {
                index = pageIndex * _pnlList.ItemsPerPage - 1;
                count = _totalCount - index;
                currentList.AddRange(VALDENOR.Documenting.DataAccess.GroupTableManager.LoadGroups(
                    index,
                    count < 0 ? 0 : count < _pnlList.ItemsPerPage ?
                        count : _pnlList.ItemsPerPage));
            }

            return currentList;
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Page index is 0-based, so one is added; a page count of 0 still shows "1/1".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        private void item_Click(TGroup info)
        {
            _group = info;
            // Setting DialogResult closes the form when it was opened with ShowDialog, handing
            // control back to the caller.
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region Events

        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            // The neighbouring index is passed as is; any range limit is up to SetCurrentPage.
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // The box works in 1-based page numbers from 1 to TotalPageCount, matching the label;
            // the choice is turned back into a 0-based index in the callback.
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pnlList.TotalPageCount;
            numericBox.Style = TextStyle.Normal;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pnlList.CurrentPageIndex + 1;
            // The box is shown modeless, so the page only changes when this callback reports a
            // confirmed value.
            numericBox.ModalessFormResult = delegate(object box, bool result1)
            {
                if (result1)
                {
                    int page = (int)numericBox.Value;
                    _pnlList.SetCurrentPage(page - 1);
                }
            };
            numericBox.Show();
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Forwards the tap only when a handler is registered on the shared static hook.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        #endregion



        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the whole client area from the background image, with black as the colour
            // key.
            GraphicsHelper.DrawImageWithDefaultColorKey(
                e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Lays out an 800x800 form: 125px page-step strips on both sides from y 150, the 550px
        /// grid between them (125 + 550 = 675), and two 395px buttons sharing the bottom row.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnNextPage = new ucIconButton();
            this.btnPrevPage = new ucIconButton();
            this.lblPage = new ucLabel();
            this.btnMenu = new ucIconButton();
            this.btnBack = new ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnNextPage
            // 
            this.btnNextPage.Location = new Point(675, 150);
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.Size = new Size(125, 500);
            this.btnNextPage.TabIndex = 14;
            this.btnNextPage.TransParent = false;
            this.btnNextPage.Tapped += new EventHandler(this.btnNextPage_Tapped);
            // 
            // btnPrevPage
            // 
            this.btnPrevPage.Location = new Point(0, 150);
            this.btnPrevPage.Name = "btnPrevPage";
            this.btnPrevPage.Size = new Size(125, 500);
            this.btnPrevPage.TabIndex = 13;
            this.btnPrevPage.TransParent = false;
            this.btnPrevPage.Tapped += new EventHandler(this.btnPrevPage_Tapped);
            // 
            // lblPage
            // 
            this.lblPage.Location = new Point(300, 624);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new Size(200, 40);
            this.lblPage.TabIndex = 12;
            this.lblPage.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblPage.Transparent = false;
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new Size(395, 136);
            this.btnMenu.TabIndex = 11;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(395, 136);
            this.btnBack.TabIndex = 10;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new EventHandler(this.btnBack_Tapped);
            // 
            // DestGroupSelectForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.btnNextPage);
            this.Controls.Add(this.btnPrevPage);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DestGroupSelectForm";
            this.Text = "DestGroupSelectForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Shows a paged list of over-range pressure records and lets the user jump between pages or clear
 * the records. The constructor styles the designer controls and loads every record once through
 * IPM.Entity.PMCommand.GetOverPItems into _allItems. InitialPageList then builds a ucPageGrid and
 * gives it three callbacks: one slices _allItems into pages, one draws each record, and one
 * updates the page label. The load has to come before InitialPageList, because the grid's
 * TotalItemCount is read from _allItems. The arrow buttons and the page-number box all move the
 * grid through SetCurrentPage, while the menu's delete choice clears the records and closes the
 * form with OK.
 */
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALDENOR.Module.Channels;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public class PMOverRangeForm : ucForm
    {
        /// <summary>
        /// Horizontal inset in pixels: the value line starts this far right of the item's left
        /// edge, and the date line ends this far left of its right edge.
        /// </summary>
        private const int textHeadW = 10;
        private const int textHeadH = 5;
        #region UI Controls

        private UI.Components.ucTitleBar titleBar;
        private ucIconButton btnNextPage;
        private ucIconButton btnPrevPage;
        private ucLabel lblPage;
        private ucIconButton btnBack;
        private ucIconButton btnMenu;
        #endregion
        /// <summary>
        /// Decides which entries the menu offers: the Tuning role gets only the page-number entry,
        /// and every other role also gets delete.
        /// </summary>
        CalibrationRole _role;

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
            this.btnNextPage = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnPrevPage = new VALDENOR.Windows.Controls.ucIconButton();
            this.lblPage = new VALDENOR.Windows.Controls.ucLabel();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnNextPage
            // 
            this.btnNextPage.Location = new System.Drawing.Point(675, 150);
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.Size = new System.Drawing.Size(125, 500);
            this.btnNextPage.TabIndex = 17;
            this.btnNextPage.TransParent = false;
            this.btnNextPage.Tapped += new System.EventHandler(this.btnNextPage_Tapped);
            // 
            // btnPrevPage
            // 
            this.btnPrevPage.Location = new System.Drawing.Point(0, 150);
            this.btnPrevPage.Name = "btnPrevPage";
            this.btnPrevPage.Size = new System.Drawing.Size(125, 500);
            this.btnPrevPage.TabIndex = 16;
            this.btnPrevPage.TransParent = false;
            this.btnPrevPage.Tapped += new System.EventHandler(this.btnPrevPage_Tapped);
            // 
            // lblPage
            // 
            this.lblPage.DashBorder = false;
            this.lblPage.Location = new System.Drawing.Point(300, 624);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(200, 40);
            this.lblPage.TabIndex = 15;
            this.lblPage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            this.lblPage.Transparent = false;
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 18;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 19;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // PMOverRangeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnNextPage);
            this.Controls.Add(this.btnPrevPage);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PMOverRangeForm";
            this.Text = "PMOverRangeForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The role is stored before the menu can be opened, so btnMenu_Tapped always has it when
        /// choosing its entries.
        /// </summary>
        public PMOverRangeForm(CalibrationRole role)
        {
            InitializeComponent();
            _role = role;
            SuspendLayout();
            titleBar.Title = StringsManager.GetString("PModuleOverRangeHistory");
            titleBar.Style = TitleBarStyle.Transparent;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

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

            // Records are read only here, so the grid's contents stay fixed for the life of this
            // form, even after a clear.
            IPM.Entity.PMCommand.GetOverPItems(out _allItems);
            InitialPageList();
            ResumeLayout(false);
        }
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Field initializers run before the constructor body, so this image is already set when
        /// the arrow buttons take it as their background and when OnPaint draws it.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;

        private List<OverPItem> _allItems = new List<OverPItem>();
        /// <summary>
        /// Created on first use in InitialPageList and then reused, so a second call keeps the same
        /// grid instead of adding another.
        /// </summary>
        private ucPageGrid<OverPItem> _pnlList = null;

        private void InitialPageList()
        {
            if (_pnlList == null) _pnlList = new ucPageGrid<OverPItem>();
            _pnlList.Location = new Point(125, 144);
            _pnlList.Size = new Size(550, 480);
            _pnlList.RowCount = 5;
            _pnlList.ColumnCount = 1;
            _pnlList.TopMargin = 6;
            _pnlList.BottomMargin = 0;
            _pnlList.LeftMargin = 0;
            _pnlList.RightMargin = 0;
            _pnlList.HorizonGap = 4;
            _pnlList.VerticalGap = 6;
            _pnlList.ItemBorder = false;
            _pnlList.IsRoundItem = true;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;
            _pnlList.OnDrawItem = pnlList_DrawItem;
            _pnlList.TotalItemCount = _allItems.Count;
            _pnlList.Parent = this;
            // Called directly once so the label shows the starting page as soon as the form opens,
            // not only after the first page change.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }
        private void pnlList_DrawItem(Graphics g, OverPItem obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Each item is split into two halves: the converted pressure goes in the top half,
            // left-aligned, and the timestamp goes in the bottom half, right-aligned.
            int middleH = itemRect.Height / 2;
            Font f1 = new Font("Arial", 18, FontStyle.Regular);
            Brush b1 = new SolidBrush(Color.White);

            // The stored kPa value is converted into the entity's current unit and formatted with
            // its decimal count, then the unit name is appended, with ".a" added when the pressure
            // type is Absolute.
            string value = string.Format("{0} {1}{2}",
                TextConverter.Format(PressureUnit.ConvertFromKPa(obj.Value_kPa, IPM.Entity.PUnit), IPM.Entity.Decimals, false), IPM.Entity.PUnit.Name,
                IPM.Entity.PType == PressureType.Absolute ? ".a" : "");

            g.DrawString(value, f1, b1, new Rectangle(itemRect.Left + textHeadW, itemRect.Top, itemRect.Width, middleH) , ucGenericPageList<string, string>.MiddleLeftFormat);
            g.DrawString(obj.DateTime.ToDateTimeString(" "), f1, b1, new Rectangle(itemRect.Left, itemRect.Top + middleH, itemRect.Width - textHeadW, middleH), ucGenericPageList<string, string>.MiddleRightFormat);
            // A font and brush are made for each item drawn, so they are freed here straight after
            // use.
            f1.Dispose();
            b1.Dispose();
        }
        private List<OverPItem> pnlList_GetListPageData(int pageIndex)
        {
            // Worked example with 12 records and 5 items per page: page 2 gives curIndex 10 and
            // remainItems 2, so GetRange(10, 2) is used; for page 0, remainItems 12 is capped to
            // 5.
            int curIndex = pageIndex * _pnlList.ItemsPerPage;
            int remainItems = _allItems.Count - curIndex;
            return _allItems.GetRange(curIndex, remainItems < 0 ? 0 : remainItems >= _pnlList.ItemsPerPage ? _pnlList.ItemsPerPage : remainItems);
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Page numbers are shown one-based, and an empty list is shown as "1/1" rather than
            // "1/0".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }
        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            // Moves the grid's zero-based page index back by one; the next-page button does the
            // same moving forward.
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Cancel marks that the user left without clearing, unlike the OK set after a
            // confirmed delete.
            DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> menus = null;
            if (_role == CalibrationRole.Tuning)
                menus = new List<PopMenuItem>() {
                    new PopMenuItem("Menu_EditPageNumber",  ImagesManager.Control.Menu.EditPageNum, 0),
                };
            else
                menus = new List<PopMenuItem>() {
                    new PopMenuItem("Menu_EditPageNumber",  ImagesManager.Control.Menu.EditPageNum, 0),
                    new PopMenuItem("Menu_Delete",  ImagesManager.Control.Menu.DeleteMode, 1),
                };
            MenuForm.Entity.Initial(menus);
            // The chosen entry arrives later through this callback; FuncCode carries the third
            // PopMenuItem argument, so 0 means edit page number and 1 means delete.
            MenuForm.Entity.ModalessFormResult = delegate (object entity, bool result)
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0:
                            SetPageNum();
                            break;
                        case 1:
                            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDelete"), StringsManager.GetString("PModuleOverRangeHistory"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                            {
                                // Records are cleared only after the user confirms with OK, and
                                // the form then closes with OK instead of reloading the now-stale
                                // list.
                                IPM.Entity.PMCommand.ClearOverPItems();
                                DialogResult = DialogResult.OK;
                            }
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        private void SetPageNum()
        {
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            // The user enters a one-based page number between 1 and the grid's page count.
            numericBox.HighLimit = _pnlList.TotalPageCount;
            numericBox.Style = TextStyle.Integer;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pnlList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = delegate (object box, bool result1)
            {
                if (result1)
                {
                    // The one-based entry is changed back to the grid's zero-based index, so
                    // entering 3 selects page index 2.
                    int record = (int)numericBox.Value;
                    _pnlList.SetCurrentPage(record - 1);
                }
            };
            numericBox.Show();

        }
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The static handler is called only when one has been assigned, with this form as its
            // argument.
            if (UI.Components.ucTitleBar.OnCallControlCenter != null) UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        #region override method
        protected override void OnPaint(PaintEventArgs e)
        {
            // The whole client area is painted with the shared background image before
            // ArcForm.Entity.DrawAllBmp runs.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        #endregion
    }
}

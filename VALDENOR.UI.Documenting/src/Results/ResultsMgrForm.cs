/*
 * Lists the results of one task in a paged grid of 5 rows by 2 columns and lets the user open,
 * page through and delete them. The grid asks for each page through GetPageData, and
 * pnlList_GetListPageData answers by reloading all the task's results and slicing out that page. A
 * tapped item either opens a result dialog or, in delete mode, toggles its check. The menu button
 * shows a shared pop-up menu whose codes 0, 1 and 2 lead to page entry, delete mode and deleting
 * the checked results. _totalCount is read once at start-up and lowered after each delete, and it
 * bounds both the grid and the page slices.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.DataInterface.Base;

using SelreFen.Application.Core;

namespace VALDENOR.UI.Documenting.Results
{
    /// <summary>
    /// Paged list of one task's results: tapping opens a result, and delete mode lets several be
    /// checked and removed together.
    /// </summary>
    public class ResultsMgrForm : VALDENOR.Windows.Forms.ucForm
    {
        #region 成员变量

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Painted as the whole form background and also set on both page arrows, so the arrows
        /// blend into the form.
        /// </summary>
        private System.Drawing.Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Created in InitialPageList and null before that call, which is why the DeleteMode setter
        /// checks it.
        /// </summary>
        private ucPageGrid<DITRsultInfoHeader> _pnlList = null;
        /// <summary>
        /// Results checked while in delete mode, matched by ID. Every assignment to DeleteMode
        /// empties this list.
        /// </summary>
        private List<DITRsultInfoHeader> _selectedInfos = new List<DITRsultInfoHeader>();
        /// <summary>
        /// Its ID keys the count, the page loads and the deletes, and its Instrument is passed to
        /// the result dialog.
        /// </summary>
        private TTask _task = null;
        /// <summary>
        /// Kept in step with the grid's TotalItemCount and used to clamp page slices. It is lowered
        /// after deletes rather than counted again.
        /// </summary>
        private int _totalCount = 0;
        private bool _deleteMode = false;

        VALDENOR.UI.Components.ucTitleBar titleBar;
        ucIconButton btnNextPage;
        ucIconButton btnPrevPage;
        ucLabel lblPage;
        ucIconButton btnMenu;
        ucIconButton btnBack;

        #endregion

        #region 成员函数

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out an 800x800 client area: 125 px arrow columns at both sides, the page label
        /// under the grid, and Back and Menu buttons across the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnNextPage = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnPrevPage = new VALDENOR.Windows.Controls.ucIconButton();
            this.lblPage = new VALDENOR.Windows.Controls.ucLabel();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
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
            this.btnNextPage.TabIndex = 14;
            this.btnNextPage.TransParent = false;
            this.btnNextPage.Tapped += new System.EventHandler(this.btnNextPage_Tapped);
            // 
            // btnPrevPage
            // 
            this.btnPrevPage.Location = new System.Drawing.Point(0, 150);
            this.btnPrevPage.Name = "btnPrevPage";
            this.btnPrevPage.Size = new System.Drawing.Size(125, 500);
            this.btnPrevPage.TabIndex = 13;
            this.btnPrevPage.TransParent = false;
            this.btnPrevPage.Tapped += new System.EventHandler(this.btnPrevPage_Tapped);
            // 
            // lblPage
            // 
            this.lblPage.DashBorder = false;
            this.lblPage.Location = new System.Drawing.Point(300, 624);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(200, 40);
            this.lblPage.TabIndex = 12;
            this.lblPage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            this.lblPage.Transparent = false;
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 11;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 10;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // ResultsMgrForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnNextPage);
            this.Controls.Add(this.btnPrevPage);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultsMgrForm";
            this.Text = "ResultsMgrForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The task must not be null, because InitialPageList reads _task.ID during construction.
        /// </summary>
        public ResultsMgrForm(TTask task)
        {
            InitializeComponent();

            _task = task;

            SuspendLayout();

            titleBar.Title = StringsManager.GetString("Results");
            titleBar.Style = VALDENOR.UI.Components.TitleBarStyle.NoConnectionBar;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // The icon rectangle is relative to the 395x136 button. Back's icon at x 290 and
            // Menu's at x 65 put both icons toward the screen's centre line.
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
            // The label is opaque, so it takes the main-screen theme colour to match the painted
            // background.
            lblPage.BackColor = Resources.ThemesManager.Theme.MainScreenBackColor;

            InitialPageList();

            // Runs after InitialPageList so that _pnlList exists and gets the Normal item style
            // and a refresh.
            DeleteMode = false;

            ResumeLayout(false);
        }

        /// <summary>
        /// Counts the results before configuring the grid, so TotalItemCount is known before any
        /// page data is requested.
        /// </summary>
        private void InitialPageList()
        {
            _totalCount = ResultTableManager.GetResultCountByInstrument(_task.ID);

            // An existing grid is reused, and its layout and callbacks are assigned again.
            if (_pnlList == null)
                _pnlList = new ucPageGrid<DITRsultInfoHeader>();
            // 550 px wide at x 125, the grid fills the space between the two 125 px arrow columns.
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

            // The four callbacks handle clicks, page-label updates, page data and item drawing.
            _pnlList.OnItemClicked = new ucGenericPageGrid<DITRsultInfoHeader, DITRsultInfoHeader>.OnItemClickedHandler(item_Click);
            _pnlList.OnPageIndexChanged = new ucGenericPageGrid<DITRsultInfoHeader, DITRsultInfoHeader>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pnlList.GetPageData = new ucGenericPageGrid<DITRsultInfoHeader, DITRsultInfoHeader>.GetPageDataHandler(pnlList_GetListPageData);
            _pnlList.OnDrawItem = new ucGenericPageGrid<DITRsultInfoHeader, DITRsultInfoHeader>.OnDrawItemHandler(pnlList_DrawItem);
            _pnlList.TotalItemCount = _totalCount;
            // Setting Parent puts the grid into this form's controls.
            _pnlList.Parent = this;

            // Fills the page label once at start-up, before any page change has raised the
            // handler.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// Called by the grid for each visible item. It receives the grid's text font and brush,
        /// which are used for the time line.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, DITRsultInfoHeader obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The upper half holds the As Found/As Left label and the lower half holds the
            // execution time, both inset 45 px from the left.
            int h1 = itemRect.Height / 2;

            Font font18 = new Font("Arial", 18, FontStyle.Regular);
            Brush brush1 = new SolidBrush(Color.White);

            Brush brush2 = new SolidBrush(Color.White);

            // Any result type other than AsFound is labelled As Left.
            string typeString = obj.ResultType == ResultType.AsFound ? StringsManager.GetString("AsFound") : StringsManager.GetString("AsLeft");
            g.DrawString(typeString, font18, brush1, new Rectangle(itemRect.Left + 45, itemRect.Top, itemRect.Width - 45, h1), ucGenericPageList<string, string>.MiddleLeftFormat);
            // The time text is confined to a fixed 170 px wide box.
            g.DrawString(obj.ExecuteDateTime.ToDateTimeString(" "), textFont, brush2, new Rectangle(itemRect.Left + 45, itemRect.Top + h1, 170, h1), ucGenericPageList<string, string>.MiddleLeftFormat);

            // The font and brushes are created for every item drawn, so they are disposed here
            // each time.
            font18.Dispose();
            brush1.Dispose();
            brush2.Dispose();
        }

        /// <summary>
        /// currentPage is 0-based and count is the number of pages, so index 0 of 3 pages reads
        /// "1/3".
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // An empty list still reads "1/1" rather than "1/0".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        /// <summary>
        /// Called by the grid with a 0-based page index. It returns the headers to show on that
        /// page.
        /// </summary>
        private List<DITRsultInfoHeader> pnlList_GetListPageData(int pageIndex)
        {
            int startIndex = pageIndex * _pnlList.ItemsPerPage;
            int leftItems = _totalCount - startIndex;
            // Clamps to what is left. With 10 per page and 23 results, page 2 starts at 20 and
            // takes 3; a start past the end takes 0.
            int itemCount = leftItems < 0 ? 0 : leftItems < _pnlList.ItemsPerPage ? leftItems : _pnlList.ItemsPerPage;
            // Loads every result of the task and slices it. The slice relies on this list holding
            // at least the _totalCount items counted in InitialPageList.
            List<DITRsultInfoHeader> infos = ResultTableManager.LoadResultsByTaskID(_task.ID);
            return infos.GetRange(startIndex, itemCount);
        }

        /// <summary>
        /// Besides storing the flag, the setter switches the grid between check and normal item
        /// styles and redraws the current page.
        /// </summary>
        private bool DeleteMode
        {
            get
            {
                return _deleteMode;
            }
            set
            {
                _deleteMode = value;
                if (_deleteMode)
                {
                    // The selection is cleared both on entering and on leaving delete mode, so
                    // checks never carry over.
                    _selectedInfos.Clear();
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Check;
                        _pnlList.UpdateCurrentPage();
                    }
                }
                else
                {
                    _selectedInfos.Clear();
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Normal;
                        _pnlList.UpdateCurrentPage();
                    }

                }
            }
        }

        /// <summary>
        /// Called by the grid with the tapped header. Delete mode only edits the selection, while
        /// normal mode opens the result.
        /// </summary>
        private void item_Click(DITRsultInfoHeader info)
        {
            if (DeleteMode)
            {
                // Matches by ID, not by reference, because each page fetch yields new header
                // objects. A result checked earlier must still toggle off.
                if (_selectedInfos.Exists(x => x.ID == info.ID))
                    _selectedInfos.RemoveAll(x => x.ID == info.ID);
                else
                    _selectedInfos.Add(info);
            }
            else
            {
                // The full result is loaded by ID. The dialog opens only when the load returns an
                // object.
                TResultInfo resultInfo = (TResultInfo)ResultTableManager.Load(info.ID);

                if (resultInfo != null)
                {
                    // Shown modally with the task's instrument. The dialog is disposed once its
                    // result has been read.
                    ResultInfoForm dlg = new ResultInfoForm(_task.Instrument, resultInfo);
                    DialogResult result = dlg.ShowDialog();
                    dlg.Dispose();
                    // OK from the result dialog means delete this result. The count drops by one
                    // and the current page is redrawn.
                    if (result == DialogResult.OK)
                    {
                        // This path deletes by the loaded object, while DeleteSelected deletes by
                        // ID.
                        ResultTableManager.Delete(resultInfo);
                        _totalCount--;

                        _pnlList.TotalItemCount = _totalCount;
                        _pnlList.UpdateCurrentPage();
                    }
                }


            }
        }

        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            // Steps the 0-based index back by one. Handling of a step past the first page is left
            // to SetCurrentPage.
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            // Steps the 0-based index forward by one.
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // In delete mode, Back only leaves that mode and drops the selection; otherwise it
            // closes the form.
            if (DeleteMode)
            {
                // Layout is suspended while the mode change restyles and updates the grid.
                SuspendLayout();
                DeleteMode = false;
                _pnlList.Update();
                ResumeLayout();
            }
            else
            {
                // Setting DialogResult closes the modal form.
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Builds the menu for the current mode. Both modes offer page entry (code 0), normal mode
        /// adds Delete Mode (1), and delete mode adds Delete (2).
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<VALDENOR.UI.Components.PopMenuItem> menus = null;

            if (DeleteMode)
            {
                menus = new List<VALDENOR.UI.Components.PopMenuItem>()
                { 
                    new VALDENOR.UI.Components.PopMenuItem("Menu_EditPageNumber", VALDENOR.Resources.ImagesManager.Control.Menu.EditPageNum, 0),
                    new VALDENOR.UI.Components.PopMenuItem("Menu_Delete", VALDENOR.Resources.ImagesManager.Control.Menu.OK, 2)
                };
            }
            else
            {
                menus = new List<VALDENOR.UI.Components.PopMenuItem>()
                { 
                    new VALDENOR.UI.Components.PopMenuItem("Menu_EditPageNumber", VALDENOR.Resources.ImagesManager.Control.Menu.EditPageNum, 0),
                    new VALDENOR.UI.Components.PopMenuItem("Menu_DeleteMode", VALDENOR.Resources.ImagesManager.Control.Menu.DeleteMode, 1)
                };
            }

            // The shared menu is loaded with these items before its result handler is set and it
            // is shown.
            VALDENOR.UI.Components.MenuForm.Entity.Initial(menus);

            // Assigned with "=", so the shared menu keeps only the handler from the latest tap.
            VALDENOR.UI.Components.MenuForm.Entity.ModalessFormResult =
                delegate(object entity, bool result)
                {
                    if (result)
                    {
                        // These codes are the third argument of the menu items built above.
                        int funcCode = (entity as VALDENOR.UI.Components.MenuForm).FuncCode;
                        switch (funcCode)
                        {
                            case 0:
                                SetPageNum();
                                break;
                            case 1:
                                    // Delete mode is entered only when there is at least one
                                    // result.
                                    if (_totalCount > 0)
                                        DeleteMode = true;
                                break;
                            case 2:
                                DeleteSelected();
                                break;
                        }
                    }
                };

            // The menu is modeless, so the choice is handled later in the delegate above, not
            // here.
            VALDENOR.UI.Components.MenuForm.Entity.Show();
        }

        /// <summary>
        /// Asks for a page number bounded by 1 and the grid's page count. With 4 pages the hint
        /// reads "(1~4)".
        /// </summary>
        private void SetPageNum()
        {
            VALDENOR.UI.Components.NumericBox numericBox = new VALDENOR.UI.Components.NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pnlList.TotalPageCount;
            numericBox.Style = TextStyle.Integer;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            // The box shows 1-based page numbers, while the grid index is 0-based.
            numericBox.Value = _pnlList.CurrentPageIndex + 1;

            // Runs when the modeless box closes. result1 is false when the entry was not accepted,
            // and the page then stays as it is.
            numericBox.ModalessFormResult = delegate(object box, bool result1)
            {
                if (result1)
                {
                    // The value is truncated to an int before use.
                    int newPageIndex = (int)numericBox.Value;
                    // An entered page 3 becomes index 2.
                    _pnlList.SetCurrentPage(newPageIndex - 1);
                }
            };

            numericBox.Show();
        }

        /// <summary>
        /// Reached only from menu code 2, which is offered only in delete mode. With no checked
        /// results it does nothing.
        /// </summary>
        private void DeleteSelected()
        {
            if (_selectedInfos.Count > 0)
            {
                // Nothing is deleted unless the user confirms with OK.
                if (VALDENOR.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALDENOR.Resources.StringsManager.GetString("AskToDeleteSelectedItems"), VALDENOR.Resources.StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Each checked result is deleted one at a time by its ID.
                    for (int i = 0; i < _selectedInfos.Count; i++)
                        ResultTableManager.Delete(_selectedInfos[i].ID);

                    // Must run before DeleteMode is set to false below, because that clears
                    // _selectedInfos and the count would drop to zero.
                    _totalCount -= _selectedInfos.Count;

                    // With 10 results and 3 checked, the count becomes 7 and the grid's total
                    // follows.
                    _pnlList.TotalItemCount = _totalCount;

                    _pnlList.Update();

                    // The DeleteMode setter also calls UpdateCurrentPage, which redraws the page
                    // in normal style with the reduced total.
                    DeleteMode = false;
                }
            }
        }

        /// <summary>
        /// Passes this form to the static control-centre hook, and only if a handler is assigned.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        #endregion

        #region WinForm Routines

        /// <summary>
        /// Paints the stored background image over the whole client rectangle, then asks the shared
        /// ArcForm instance to draw.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Black in the background image is drawn as transparent.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background,
                ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        #endregion
    }
}

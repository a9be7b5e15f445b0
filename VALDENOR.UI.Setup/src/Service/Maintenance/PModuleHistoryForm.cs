/*
 * Shows the saved PModuleHistoryInfo records as a paged, owner-drawn list, with previous/next
 * buttons, a page label and a pop-up menu. The constructor styles the designer-created controls,
 * loads the profile into _historyConfig and then builds the page grid. The grid fetches each
 * page's records through pnlList_GetListPageData, paints each record with pnlList_DrawItem and
 * reports page moves to pnlList_PageIndexChanged, which updates the label. The menu can jump to a
 * typed page number; for any role other than Factory it can also clear the whole history, save the
 * emptied profile and set DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Windows;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;

using VALDENOR.Resources;
using VALDENOR.Module;
using VALDENOR.Module.Pressure;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;

using DateTimeEx = SelreFen.Application.Core.DateTimeEx;
using CalibrationRole = SelreFen.Application.Core.CalibrationRole;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public partial class PModuleHistoryForm : ucForm
    {
        /// <summary>
        /// Painted behind the whole form in OnPaint and also used as the background of both
        /// page-arrow buttons.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// Filled by LoadProfile in the constructor; InitialPageList, the page-data callback and
        /// the delete action all read its History list.
        /// </summary>
        private PModuleHistoryConfig _historyConfig = null;

        /// <summary>
        /// Created in InitialPageList only if it does not exist yet, so repeated calls reuse the
        /// same grid.
        /// </summary>
        private ucPageGrid<PModuleHistoryInfo> _pnlList = null;

        /// <summary>
        /// Decides which menu items btnMenu offers; only a Factory role is denied the delete item.
        /// </summary>
        private CalibrationRole _role;

        /// <summary>
        /// Left inset in pixels for the first column's text; it is also subtracted from the width
        /// of both columns.
        /// </summary>
        private const int textHeadW = 10;
        private const int textHeadH = 5;

        public PModuleHistoryForm(CalibrationRole role)
        {
            InitializeComponent();
            _role = role;

            this.SuspendLayout();

            titleBar.Title = StringsManager.GetString("PModuleHistory");
            titleBar.Style = TitleBarStyle.HasNavigationBar;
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

            // Must run before InitialPageList, which reads _historyConfig.History.Count to set the
            // grid's total item count.
            PModuleHistoryConfig.LoadProfile(out _historyConfig);

            InitialPageList();

            this.ResumeLayout(false);
        }

        private void InitialPageList()
        {
            if (_pnlList == null)
                _pnlList = new ucPageGrid<PModuleHistoryInfo>();

            // Fits the grid between the arrow buttons and above the label: x runs 125 to 675,
            // where btnNextPage starts, and y runs 144 to 624, where lblPage starts.
            this._pnlList.Location = new System.Drawing.Point(125, 144);
            this._pnlList.Size = new System.Drawing.Size(550, 480);

            this._pnlList.RowCount = 5;
            this._pnlList.ColumnCount = 1;
            this._pnlList.TopMargin = 6;
            this._pnlList.BottomMargin = 0;
            this._pnlList.LeftMargin = 0;
            this._pnlList.RightMargin = 0;
            this._pnlList.HorizonGap = 4;
            this._pnlList.VerticalGap = 6;
            this._pnlList.ItemBorder = false;
            this._pnlList.IsRoundItem = true;

            this._pnlList.OnPageIndexChanged = new ucGenericPageGrid<PModuleHistoryInfo, PModuleHistoryInfo>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            this._pnlList.GetPageData = new ucGenericPageGrid<PModuleHistoryInfo, PModuleHistoryInfo>.GetPageDataHandler(pnlList_GetListPageData);
            this._pnlList.OnDrawItem = new ucGenericPageGrid<PModuleHistoryInfo, PModuleHistoryInfo>.OnDrawItemHandler(pnlList_DrawItem);

            // The grid's item count is set once here from the loaded history.
            this._pnlList.TotalItemCount = _historyConfig.History.Count;

            this._pnlList.Parent = this;
            // Called directly so the page label shows the starting position as soon as the grid is
            // attached.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        private void pnlList_DrawItem(Graphics g, PModuleHistoryInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Splits each item into a 2x2 layout: serial number and range on the left,
            // left-aligned; firmware version and online time on the right, right-aligned. For a
            // 550x90 item, w=275 and h=45, so the left text boxes start 10 px in and are 265 px
            // wide.
            int h = itemRect.Height / 2;
            int w = itemRect.Width / 2;

            // A new font and brush are created for each drawn item and disposed at the end of the
            // method.
            Font f = new Font("Arial", 18, FontStyle.Regular);
            Brush b = new SolidBrush(Color.White);

            //first collum
            g.DrawString(obj.SN, f, b, new Rectangle(itemRect.Left + textHeadW, itemRect.Top, w - textHeadW, h), ucGenericPageList<string, string>.MiddleLeftFormat);
            g.DrawString(obj.RangeText, f, b, new Rectangle(itemRect.Left + textHeadW, itemRect.Top + h, w - textHeadW, h), ucGenericPageList<string, string>.MiddleLeftFormat);

            //second collum
            g.DrawString(obj.FirmwareVersion, f, b, new Rectangle(itemRect.Left + w, itemRect.Top, w - textHeadW, h), ucGenericPageList<string, string>.MiddleRightFormat);
            g.DrawString(DateTimeEx.ToDateTimeString(obj.OnlineTime, " "), f, b, new Rectangle(itemRect.Left + w, itemRect.Top + h, w - textHeadW, h), ucGenericPageList<string, string>.MiddleRightFormat);

            f.Dispose();
            b.Dispose();
        }

        private List<PModuleHistoryInfo> pnlList_GetListPageData(int pageIndex)
        {
            // Example: with 5 items per page, page 2 and 12 records, startIndex is 10 and
            // countsCanTake is 2, so GetRange(10, 2) returns the last two. A full page is capped
            // at ItemsPerPage, and a negative remainder becomes 0.
            int startIndex = pageIndex * _pnlList.ItemsPerPage;
            int countsCanTake = (_historyConfig.History.Count - startIndex);

            return _historyConfig.History.GetRange(startIndex, countsCanTake < 0 ? 0 : (countsCanTake < _pnlList.ItemsPerPage ? countsCanTake : _pnlList.ItemsPerPage));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Shows the zero-based page as one-based. An empty list (count 0) still reads "1/1".
            this.lblPage.Text = string.Format("{0}/{1}", (currentPage + 1), count == 0 ? 1 : count);
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            // Asks the grid for the page just before the current one.
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            // Asks the grid for the page just after the current one.
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Leaving with Back gives Cancel, so only a confirmed delete ends the form with OK.
            DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> items = null;

            // The FuncCode given to each item (0 or 1) is what the switch in the result callback
            // below dispatches on.
            if (_role == CalibrationRole.Factory)
            {
                items = new List<PopMenuItem>()
                {
                    new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 0)
                };
            }
            else
            {
                items = new List<PopMenuItem>()
                {
                    new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 0),
                    new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.DeleteMode, 1),
                };
            }

            MenuForm.Entity.Initial(items);
            // Runs when the menu closes; result is false when nothing was chosen, and then nothing
            // happens.
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0://SetPageNum
                            {
                                SetPageNum();
                                break;
                            }
                        case 1:
                            {
                                // The history is cleared only after the user confirms with OK. It
                                // is emptied in memory, the empty profile is written back, and
                                // DialogResult is set to OK.
                                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDelete"), StringsManager.GetString("PModuleHistory"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                {
                                    _historyConfig.History.Clear();
                                    PModuleHistoryConfig.SaveProfile(_historyConfig);

                                    DialogResult = DialogResult.OK;
                                }
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }
                }
            };

            MenuForm.Entity.Show();
        }

        /// <summary>
        /// Opens a number box limited to 1..TotalPageCount and preset to the current page. Numbers
        /// there are one-based: with 4 pages the hint reads "(1~4)", and entering 3 calls
        /// SetCurrentPage(2).
        /// </summary>
        private void SetPageNum()
        {
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pnlList.TotalPageCount;
            numericBox.Style = TextStyle.IsFraction;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);

            numericBox.Value = _pnlList.CurrentPageIndex + 1;

            numericBox.ModalessFormResult = delegate(object box, bool result1)
            {
                if (result1)
                {
                    int pageNo = (int)numericBox.Value;
                    _pnlList.SetCurrentPage(pageNo - 1);
                }
            };

            numericBox.Show();
        }

        #region Paint Method - Realized by owner drawn
        protected override void OnPaint(PaintEventArgs e)
        {
            // Black pixels in the background image are treated as the colour key during drawing.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        #endregion
    }
}

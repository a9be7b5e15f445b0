/*
 * Lists the stored repair records in a paged, touch-driven list and lets the user add records,
 * jump to a page or delete records. GetAllInfos reads every profile file in the record folder into
 * _allRepairInfos, and the page list pulls its rows, drawing and page-label updates from this form
 * through delegates. The Menu button builds a popup whose result callback runs the chosen action.
 * Any change to the files must be followed by reloading the records, resetting TotalItemCount and
 * calling Update, or the list keeps showing the old count. DeleteMode switches the list between
 * plain rows and checkable rows, and every switch empties the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.Resources;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public partial class RepairRecordMgrForm : ucForm
    {
        /// <summary>
        /// Serves as the form's painted backdrop and as the background of both page-arrow buttons,
        /// so all three draw from the same image.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// FOLDER and FILENAME are passed together to Add and Delete with PeriodType.Year, and
        /// GetAllInfos reads every file found in FOLDER.
        /// </summary>
        private string FOLDER = FilePath.RepairHistory;
        private string FILENAME = "Maintenance";
        private ucPageList<RepairInfo> _pageList = null;

        /// <summary>
        /// Holds every record from all files, in the order the files were loaded; _selectedInfos
        /// holds only the records checked while in delete mode.
        /// </summary>
        private List<RepairInfo> _allRepairInfos = new List<RepairInfo>();
        private List<RepairInfo> _selectedInfos = new List<RepairInfo>();

        private CalibrationRole _role;

        private bool _deleteMode = false;
        /// <summary>
        /// Both branches empty the selection, so entering or leaving delete mode never carries old
        /// checks over. They then switch the row style and redraw the current page. The null check
        /// lets the setter run before the page list exists.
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
                    _selectedInfos.Clear();
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.Checked;
                        _pageList.UpdateCurrentPage();
                    }
                }
                else
                {
                    _selectedInfos.Clear();
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.Normal;
                        _pageList.UpdateCurrentPage();
                    }
                }
            }
        }

        public RepairRecordMgrForm(CalibrationRole role)
        {
            InitializeComponent();
            // Records are loaded before the page list is set up because InitialPageList copies the
            // record count into TotalItemCount. DeleteMode is set last, once _pageList exists, so
            // the list starts in the Normal style.
            SuspendLayout();

            titleBar.Title = StringsManager.GetString("Maintenance_Record");
            titleBar.Style = TitleBarStyle.Custom;
            titleBar.Tapped += titleBar_Tapped;

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // ImageRec places the icon inside the 395×136 button; btnMenu uses the mirrored
            // position.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            btnPagePrev.BackgroundImage = _background;
            btnPagePrev.IsUseLocationDrawBackbmp = true;
            btnPagePrev.Image = ImagesManager.General.LeftArrow;

            btnPageNext.BackgroundImage = _background;
            btnPageNext.IsUseLocationDrawBackbmp = true;
            btnPageNext.Image = ImagesManager.General.RightArrow;
            lblPage.Transparent = false;

            lblPage.BackColor = ThemesManager.Theme.MainScreenBackColor;

            this._role = role;
            GetAllInfos();
            InitialPageList();
            this.DeleteMode = false;

            ResumeLayout(false);
        }


        /// <summary>
        /// If the folder is missing it is created and the list stays empty. Otherwise file names
        /// are sorted so records load in file-name order. A file that LoadProfile rejects adds
        /// nothing, and the remaining files still load.
        /// </summary>
        private void GetAllInfos()
        {
            _allRepairInfos.Clear();
            string[] filenames = new string[0];
            if (!System.IO.Directory.Exists(FOLDER))
                System.IO.Directory.CreateDirectory(FOLDER);
            else
                filenames = System.IO.Directory.GetFiles(FOLDER);

            List<string> listFiles = new List<string>(filenames);
            listFiles.Sort();

            for (int i = 0; i < listFiles.Count; i++)
            {
                TimeSpanJsonProfile<RepairInfo> profile = new TimeSpanJsonProfile<RepairInfo>();
                if (TimeSpanJsonProfile<RepairInfo>.LoadProfile(listFiles[i], out profile))
                    _allRepairInfos.AddRange(profile.Data);
            }
        }

        /// <summary>
        /// The list sits between the two 125-pixel arrow buttons: x 125 to 675, y 144 to 624. Six
        /// rows of 80 pixels fill its 480-pixel height. The final call fills the page label right
        /// away, before any page change is raised.
        /// </summary>
        private void InitialPageList()
        {
            if (_pageList == null)
                _pageList = new ucPageList<RepairInfo>();

            _pageList.BackColor = ThemesManager.Theme.MainScreenBackColor;
            _pageList.FirstBorder = true;
            _pageList.RowHeight = 80;
            _pageList.RowsPerPage = 6;
            _pageList.ItemStyle = ListItemStyle.Normal;
            _pageList.Location = new Point(125, 144);
            _pageList.Size = new Size(550, 480);
            _pageList.OnItemClicked = item_Click;
            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;
            _pageList.TotalItemCount = _allRepairInfos.Count;
            _pageList.Parent = this;

            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        /// <summary>
        /// The top half of the row shows the brief info in green. The bottom half shows the
        /// operator on the left and the date on the right as yyyy-MM-dd. The font and brushes are
        /// created for each row and disposed at the end.
        /// </summary>
        void pnlList_DrawItem(Graphics g, RepairInfo obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {
            int textRectHeight = itemRect.Height / 2;
            Font BROrderFont = new Font("Arial", 14, FontStyle.Regular);
            Brush beforeBrush = new SolidBrush(Color.Green);
            Brush afterBrush = new SolidBrush(ThemesManager.Theme.TitleBarForeClr);

            g.DrawString(obj.BriefInfo, BROrderFont, beforeBrush, new Rectangle(itemRect.Left, itemRect.Top, itemRect.Width, textRectHeight), ucGenericPageList<string, string>.MiddleLeftFormat);
            g.DrawString(obj.Operator, BROrderFont, afterBrush, new Rectangle(itemRect.Left, itemRect.Top + textRectHeight, itemRect.Width / 2, textRectHeight), ucGenericPageList<string, string>.MiddleLeftFormat);
            g.DrawString(obj.RepairDate.ToString("yyyy-MM-dd"), textFont, afterBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top + textRectHeight, itemRect.Width / 2, textRectHeight), ucGenericPageList<string, string>.MiddleRightFormat);

            BROrderFont.Dispose();
            beforeBrush.Dispose();
            afterBrush.Dispose();
        }

        /// <summary>
        /// Returns the records from the first row of the page to the end of the list. For example,
        /// with 14 records, pageIndex 1 and 6 rows per page, start is 6 and count is 8.
        /// </summary>
        List<RepairInfo> pnlList_GetListPageData(int pageIndex)
        {
            int start = pageIndex * _pageList.RowsPerPage;
            int count = _allRepairInfos.Count - start;
            return _allRepairInfos.GetRange(start, count);
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Shows a 1-based page number. Index 2 of 5 pages shows "3/5", and an empty list with
            // zero pages shows "1/1".
            this.lblPage.Text = string.Format("{0}/{1}", (currentPage + 1), count == 0 ? 1 : count);
        }

        private void item_Click(RepairInfo info)
        {
            // In delete mode a tap adds or removes the record from the selection, matching by Id.
            // Otherwise it opens the record read-only in a modal RepairInfoForm.
            if (DeleteMode)
            {
                if (_selectedInfos.Exists(x => x.Id == info.Id))
                    _selectedInfos.Remove(info);
                else
                    _selectedInfos.Add(info);
            }
            else
            {
                using (RepairInfoForm infoForm = new RepairInfoForm(info))
                    infoForm.ShowDialog();
            }
        }


        private void btnPagePrev_Tapped(object sender, EventArgs e)
        {
            // Both arrows pass the adjacent index straight to SetCurrentPage without range checks
            // here.
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnPageNext_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> subMenuItems = null;
            // The number in each PopMenuItem becomes MenuForm.FuncCode and picks a case in the
            // callback below. In delete mode only code 1 (jump to page) and code 3 (delete) are
            // offered. A Technician gets no code 2, so that role cannot enter delete mode.
            if (DeleteMode)
            {
                subMenuItems = new List<PopMenuItem>()
                {
                    new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 1),
                    new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 3)
                };
            }
            else
            {
                if (_role == CalibrationRole.Technician)
                {
                    subMenuItems = new List<PopMenuItem>()
                    {
                        new PopMenuItem("New", ImagesManager.Control.Menu.Increase, 0),
                        new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 1)
                    };
                }
                else
                {
                    subMenuItems = new List<PopMenuItem>()
                    {
                        new PopMenuItem("New", ImagesManager.Control.Menu.Increase, 0),
                        new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 1),
                        new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, 2)
                    };
                }
            }

            MenuForm.Entity.Initial(subMenuItems);
            // MenuForm.Entity is shared, so the callback is reassigned on every tap before Show.
            // It acts only when the menu result is true.
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0:
                            using (RepairInfoForm infoForm = new RepairInfoForm(null))
                            {
                                if (infoForm.ShowDialog() == DialogResult.OK)
                                {
                                    // A new record is appended to the yearly file chosen by its
                                    // RepairDate. All files are then read again, so the list
                                    // reflects what is stored.
                                    TimeSpanJsonProfile<RepairInfo>.Add(infoForm.Info, FOLDER, FILENAME, PeriodType.Year, infoForm.Info.RepairDate);

                                    GetAllInfos();
                                    _pageList.TotalItemCount = _allRepairInfos.Count;
                                    _pageList.Update();
                                }
                            }
                            break;
                        case 1:
                            NumericBox numericBox = new NumericBox();
                            numericBox.Title = StringsManager.GetString("PageNumber");
                            // The box accepts 1 to TotalPageCount and starts at the current
                            // 1-based page. Entering 4 calls SetCurrentPage(3).
                            numericBox.LowLimit = 1;
                            numericBox.HighLimit = _pageList.TotalPageCount;
                            numericBox.Style = TextStyle.INT;
                            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
                            numericBox.Value = _pageList.CurrentPageIndex + 1;
                            numericBox.ModalessFormResult = (box, result1) =>
                            {
                                if (result1)
                                {
                                    int pageNumber = (int)numericBox.Value;
                                    _pageList.SetCurrentPage(pageNumber - 1);
                                }
                            };
                            numericBox.Show();
                            break;
                        case 2:
                            DeleteMode = true;
                            break;
                        case 3:
                            // Nothing happens with an empty selection or if the user cancels the
                            // confirmation. Each selected record is removed from the yearly file
                            // given by its own RepairDate.
                            if (_selectedInfos.Count > 0)
                            {
                                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("Services_Maintenance"),
                                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.OK)
                                {
                                    foreach (RepairInfo info in _selectedInfos)
                                    {
                                        TimeSpanJsonProfile<RepairInfo>.Delete(info, FOLDER, FILENAME, PeriodType.Year, info.RepairDate);
                                    }

                                    GetAllInfos();
                                    _pageList.TotalItemCount = _allRepairInfos.Count;
                                    _pageList.Update();

                                    // Leaving delete mode after the reload empties the selection
                                    // and restores normal rows.
                                    DeleteMode = false;
                                }
                            }
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // With delete mode on, the first Back tap only leaves that mode, and a second tap
            // closes the form with Cancel.
            if (DeleteMode)
                DeleteMode = false;
            else
                this.DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Forwards the tap to the shared static handler only when one is assigned.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background over the whole client area, passing Black as the colour key,
            // then asks ArcForm.Entity to draw its bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);

            ArcForm.Entity.DrawAllBmp();
        }
    }
}

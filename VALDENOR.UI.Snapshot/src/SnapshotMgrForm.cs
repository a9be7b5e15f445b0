/*
 * Shows the snapshot files stored in the snapshot folder as a paged grid, newest first, and lets
 * the user open, delete or export them. GetAllInfos reloads the shared _fileInfos list from disk,
 * and the grid pulls each page from that list through the callbacks wired in InitialPageList. The
 * DeleteMode property switches the grid between opening a file on tap and collecting taps in
 * _selectedInfos, which DeleteSelected then removes. The constructor loads the files before it
 * builds the grid so the first item count is right, then subscribes to snapshot state changes so a
 * new snapshot refreshes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Core;
using System.IO;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.Components.FullForm;
using VALDENOR.Core.Snapshot;
using VALDENOR.Windows.Controls;
using SelreFen.OS;
using SelreFen.Application.Core;


namespace VALDENOR.UI.Snapshot
{
    public partial class SnapshotMgrForm : VALDENOR.Windows.Forms.ucForm
    {
        /// <summary>
        /// Releases the designer container when disposing; the page grid and images are not
        /// disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both branches clear the selection, so leaving or entering delete mode never carries
        /// earlier picks over; the null check covers a set made before the grid exists.
        /// </summary>
        private bool DeleteMode
        {
            get { return _deleteMode; }
            set
            {
                _deleteMode = value;
                if (_deleteMode)
                {
                    _selectedInfos.Clear();
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.CheckButton;
                        _pageList.UpdateCurrentPage();
                    }
                }
                else
                {
                    _selectedInfos.Clear();
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.List;
                        _pageList.UpdateCurrentPage();
                    }
                }
            }
        }
        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround;

        private ucPageGrid<FileInfo> _pageList = null;
        private List<FileInfo> _selectedInfos = new List<FileInfo>();
        private List<FileInfo> _fileInfos = new List<FileInfo>();
        private bool _deleteMode = false;

        /// <summary>
        /// Runs through UIHelper.UIThreadInvoke so the grid is touched on the form's thread; only a
        /// successful snapshot triggers the reload and redraw, and the second delegate detaches
        /// this handler.
        /// </summary>
        private void Entity_OnSnapshotStateChanged(bool succeed, string message)
        {
            UIHelper.UIThreadInvoke(this, () =>
            {
                if (succeed)
                {
                    GetAllInfos();
                    _pageList.TotalItemCount = _fileInfos.Count;
                    _pageList.Update();
                }
            }, () =>
            {
                VALDENOR.Core.Snapshot.Entity.OnSnapshotStateChanged -= new OnSnapshotStateChangedEventHandler(Entity_OnSnapshotStateChanged);
            });
        }

        /// <summary>
        /// Replaces _fileInfos with a new list sorted by CreationTime descending, so index 0 is the
        /// newest file; DirectoryInfo.GetFiles throws if the folder is missing.
        /// </summary>
        private void GetAllInfos()
        {
            _fileInfos.Clear();
            DirectoryInfo dicInfo = new DirectoryInfo(FilePath.Snapshots);
            FileInfo[] fileInfos = dicInfo.GetFiles();
            _fileInfos = fileInfos.ToList().OrderByDescending(x => x.CreationTime).ToList();
        }

        /// <summary>
        /// Can be called again after the detail form closes: it reuses the existing grid and
        /// assigns the callbacks with =, so they replace rather than stack.
        /// </summary>
        private void InitialPageList()
        {
            if (_pageList == null) _pageList = new ucPageGrid<FileInfo>();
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

            // Called once by hand so the page label is filled before any page change happens.
            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        /// <summary>
        /// Splits the item into a top half for the name and a bottom half for date and time; with a
        /// 76-pixel-high item, lenY is 38. The icon sits 10 pixels in and is centred vertically,
        /// and text starts 70 pixels in.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int lenY = itemRect.Height / 2;
            Font nameFont = new Font("Arial", 18, FontStyle.Regular);
            Font timeFont = new Font("Arial", 14, FontStyle.Regular);
            SolidBrush nameBrush = new SolidBrush(Color.White);
            SolidBrush timeBrush = new SolidBrush(Color.White);
            Image img = VALDENOR.Resources.ImagesManager.General.Snapshot;
            if (img != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, img, new Rectangle(itemRect.Left + 10, (itemRect.Top + itemRect.Bottom - img.Height) / 2, img.Width, img.Height), Alignment.DefaultEnum); 
            string name, time1;
            // The name and time come from the file name itself, not from file attributes.
            GetItemInfo(obj.Name, out name, out time1);
            g.DrawString(name, nameFont, nameBrush, new Rectangle(itemRect.Left + 70, itemRect.Top + 3, itemRect.Width - 70, lenY), ucGenericPageList<string, string>.MiddleLeftFormat);
            string date = DateTimeEx.ToDateString(DateTime.Parse(time1));
            Rectangle rect = new Rectangle(itemRect.Left + 70, itemRect.Top + lenY, itemRect.Width - 70, lenY);
            g.DrawString(date, textFont, timeBrush, rect, ucGenericPageList<string, string>.MiddleLeftFormat);
            // The date's drawn width is measured so the time can be right-aligned in the space
            // left after it, with a 10-pixel right margin.
            Size size = Native.MeasureString(g, date, rect, textFont);
            g.DrawString(DateTimeEx.ToTimeString(DateTime.Parse(time1)), textFont, timeBrush, new Rectangle(itemRect.Left + 70 + size.Width, itemRect.Top + lenY, itemRect.Width - 70 - size.Width - 10, lenY), ucGenericPageList<string, string>.MiddleRightFormat);
            
            // Fonts and brushes are created on every draw, so they are disposed here to avoid
            // leaking GDI handles.
            nameFont.Dispose();
            timeFont.Dispose();
            nameBrush.Dispose();
            timeBrush.Dispose();
        }

        /// <summary>
        /// Expects a two-digit name length, the name, a two-digit time length, then the time with
        /// '_' for ':'. Example: "05Alpha0812_30_45" gives lenName 5, name "Alpha", lenTime 8 from
        /// "08", and time "12:30:45". A name that does not fit this layout makes int.Parse or
        /// Substring throw.
        /// </summary>
        private void GetItemInfo(string str, out string name, out string time)
        {
            int lenName = int.Parse(str.Substring(0, 2));
            name = str.Substring(2, lenName);
            int lenTime = int.Parse(str.Substring(lenName + 2, 2));
            time = str.Substring(lenName + 4, lenTime).Replace('_', ':');
        }

        /// <summary>
        /// Returns the slice for one page, with the count clamped between 0 and ItemsPerPage.
        /// Example with ItemsPerPage 10 and 23 files: page 2 gives Index 20 and Num 3, so items 20
        /// to 22.
        /// </summary>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int Index = pageIndex * _pageList.ItemsPerPage;
            int Num = _fileInfos.Count - Index;

            List<FileInfo> list = _fileInfos.GetRange(Index, Num < 0 ? 0 : Num < _pageList.ItemsPerPage ? Num : _pageList.ItemsPerPage);
            return list;
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Shown one-based; an empty list gives a page count of 0, which is shown as 1 so the
            // label reads "1/1".
            lblPage.Text = string.Format("{0}/{1}", (currentPage + 1), (count == 0 ? 1 : count));
        }

        private void item_Click(FileInfo info)
        {
            // In delete mode a tap toggles the file in the selection, matched by name; otherwise
            // it opens the detail view.
            if (DeleteMode)
            {
                if (_selectedInfos.Exists(x => (x.Name == info.Name)))
                    _selectedInfos.Remove(info);
                else
                    _selectedInfos.Add(info);
            }
            else
            {      
                // The arc timer is paused while the modal detail form is open and resumed after it
                // closes.
                ArcForm.Entity.SetArcTimer(false);
                // The detail form gets the whole list and the tapped file's position in it.
                int index = _fileInfos.FindIndex(x => x.FullName == info.FullName);
                using (SnapshotDetailForm _detailFm = new SnapshotDetailForm(_fileInfos, index))
                {
                    _detailFm.ShowDialog();
                    // Reloads from disk and rebuilds the grid after the dialog closes, so the grid
                    // shows what is now in the folder.
                    GetAllInfos();
                    InitialPageList();
                }
                ArcForm.Entity.SetArcTimer(true);
            }            
        }

        /// <summary>
        /// The down button sits on the left and steps to the previous page; the up button steps to
        /// the next one.
        /// </summary>
        private void btnDown_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnUp_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // The handler is detached before the mode check, so it happens both when delete mode
            // is left and when the form is closed.
            VALDENOR.Core.Snapshot.Entity.OnSnapshotStateChanged -= new OnSnapshotStateChangedEventHandler(Entity_OnSnapshotStateChanged);
            if (DeleteMode)
                DeleteMode = false;
            else
                DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// FuncCode selects the action: 0 page number, 1 enter delete mode, 2 export, 3 delete
        /// selected. In delete mode only 0 and 3 are offered.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> items = null;
            if (DeleteMode)
            {
                items = new List<PopMenuItem> { 
                    new PopMenuItem("Menu_EditPageNumber", VALDENOR.Resources.ImagesManager.Control.Menu.EditPageNum, 0),
                    new PopMenuItem("Menu_Delete", VALDENOR.Resources.ImagesManager.Control.Menu.OK, 3) 
                };
            }
            else
            {
                items = new List<PopMenuItem> { 
                    new PopMenuItem("Menu_EditPageNumber", VALDENOR.Resources.ImagesManager.Control.Menu.EditPageNum, 0),
                    new PopMenuItem("Menu_DeleteMode", VALDENOR.Resources.ImagesManager.Control.Menu.DeleteMode, 1),
                    new PopMenuItem("Menu_Export", VALDENOR.Resources.ImagesManager.Control.Menu.Export, 2) 
                };
            }

            MenuForm.Entity.Initial(items);
            // The menu is modeless, so the chosen action runs later in this callback, and only
            // when the result is true.
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    MenuForm _menu = entity as MenuForm;
                    switch (_menu.FuncCode)
                    {
                        case 0:
                            {
                                SetPageNum();
                                break;
                            }
                        case 1:
                            {
                                // Delete mode is entered only when there is at least one file to
                                // select.
                                if (_fileInfos.Count > 0)
                                    DeleteMode = true;
                                break;
                            }
                        case 2:
                            {
                                Export();
                                break;
                            }
                        case 3:
                            {
                                DeleteSelected();
                                break;
                            }

                    }
                }
            };
            MenuForm.Entity.Show();
        }
        /// <summary>
        /// The box works one-based while the grid is zero-based: with CurrentPageIndex 2 it shows
        /// 3, and entering 5 calls SetCurrentPage(4). Input is limited to 1 through TotalPageCount.
        /// </summary>
        private void SetPageNum()
        {
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pageList.TotalPageCount;
            numericBox.Style = VALDENOR.Windows.Helper.TextStyle.Int;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pageList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = (box, result1) =>
            {
                if (result1)
                {
                    int pageNum = (int)numericBox.Value;
                    _pageList.SetCurrentPage(pageNum - 1);
                }
            };
            numericBox.Show();
        }
        /// <summary>
        /// Does nothing with an empty selection and asks for confirmation first. After deleting, it
        /// reloads the list, updates the count, and leaves delete mode, which clears the selection.
        /// </summary>
        private void DeleteSelected()
        {
            if (_selectedInfos.Count > 0)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("Snapshot"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    foreach (FileInfo info in _selectedInfos)
                        File.Delete(info.FullName);
                    GetAllInfos();
                    _pageList.TotalItemCount = _fileInfos.Count;
                    _pageList.Update();
                    DeleteMode = false;
                }
            }
        }

        /// <summary>
        /// The export dialog is modal and is disposed once it closes.
        /// </summary>
        private void Export()
        {
            ExportToUSBForm exp = new ExportToUSBForm("\\SnapShots", FilePath.Snapshots, true);
            exp.ShowDialog();
            exp.Dispose();
        }

        /// <summary>
        /// The static callback is optional, so it is invoked only when one is set.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
            {
                ucTitleBar.OnCallControlCenter(this);
            }
        }

        /// <summary>
        /// Paints the background image over the whole client area using black as the colour key.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        /// <summary>
        /// Order matters: the controls must exist before their images are set, and the files must
        /// be loaded before the grid is built. DeleteMode is set after the grid exists so the
        /// setter applies the list style and redraws it.
        /// </summary>
        public SnapshotMgrForm()
        {
            InitializeComponent();
            this.SuspendLayout();

            titleBar.Title = StringsManager.GetString("Snapshot");
            titleBar.Style = TitleBarStyle.BackOnly;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            
            btnDown.Image = ImagesManager.General.LeftArrow;
            btnDown.BackgroundImage = _background;
            btnUp.Image = ImagesManager.General.RightArrow;
            btnUp.BackgroundImage = _background;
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

            lblPage.Transparent = false;
            lblPage.BackColor = ThemesManager.Theme.MainScreenBackColor;
            
            GetAllInfos();
            InitialPageList();

            DeleteMode = false;
            VALDENOR.Core.Snapshot.Entity.OnSnapshotStateChanged += new OnSnapshotStateChangedEventHandler(Entity_OnSnapshotStateChanged);
            this.ResumeLayout(false);
        }

    }
}

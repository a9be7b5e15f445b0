/*
 * Shows the calibration record files in one folder as a paged list on an 800×800 touch form,
 * newest first, and lets the user open or delete them. The constructor loads the folder's file
 * list into a cache, builds the page list from it, and wires callbacks so the page list asks this
 * form for page data, row drawing, clicks and page changes. Each row's name and time are parsed
 * from the file name itself. A delete mode, entered from the bottom-right menu, turns row clicks
 * into selection toggles until the chosen files are deleted or the back button is pressed. The
 * role decides whether that menu offers deletion at all.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using VALDENOR.Resources;

using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;

using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;

using SelreFen.Application.Core;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public class CalibrationRecordsForm : ucForm
    {
        #region Constructor

        public CalibrationRecordsForm(string title, string filesPath, CalibrationRole role)
        {
            InitializeComponent();

            // Layout is suspended while the title bar, buttons and page list are set up, and
            // resumed once at the end.
            SuspendLayout();

            this.titleBar.Title = title;
            this.titleBar.Style = TitleBarStyle.Style5;
            this.titleBar.Tapped += titleBar_Tapped;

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

            btnPagePrev.BackgroundImage = _background;
            btnPagePrev.IsUseLocationDrawBackbmp = true;
            btnPagePrev.Image = ImagesManager.General.LeftArrow;

            btnPageNext.BackgroundImage = _background;
            btnPageNext.IsUseLocationDrawBackbmp = true;
            btnPageNext.Image = ImagesManager.General.RightArrow;

            lblPage.Transparent = false;
            lblPage.BackColor = ThemesManager.Theme.MainScreenBackColor;

            _role = role;
            _filesPath = filesPath;
            // The folder is created when missing so that the later GetFiles call has a directory
            // to read.
            if (!Directory.Exists(_filesPath))
                Directory.CreateDirectory(_filesPath);

            // Get all file infos
            GetAllInfos();
            // This must follow GetAllInfos, because the page list takes its item count from the
            // cached files.
            InitialPageList();

            // Set only after the page list exists, so the setter clears the selection and applies
            // the normal row style.
            DeleteMode = false;

            ResumeLayout(false);
        }

        #endregion // Constructor

        #region Methods

        // Get all infos
        private void GetAllInfos()
        {
            // Reloads only the folder's top-level files and orders them by creation time, newest
            // first; the delete flow calls this again afterwards.
            _fileInfos.Clear();

            var rootDirectoryInfo = new DirectoryInfo(_filesPath);
            var files = rootDirectoryInfo.GetFiles();
            _fileInfos = files.ToList().OrderByDescending(x => x.CreationTime).ToList();
        }

        // Init page list
        private void InitialPageList()
        {
            // Reuses an existing page list if there is one; 6 rows of 80 pixels fill the 480-pixel
            // height, and x 125 plus width 550 ends at 675, where the next-page strip begins.
            if (_pageList == null)
                _pageList = new ucPageList<FileInfo>();
            _pageList.BackColor = ThemesManager.Theme.MainScreenBackColor;
            _pageList.FirstBorder = true;
            _pageList.RowHeight = 80;
            _pageList.RowsPerPage = 6;
            _pageList.ItemStyle = ListItemStyle.Style1;

            _pageList.Location = new Point(125, 144);
            _pageList.Size = new Size(550, 480);
            _pageList.OnItemClicked = item_Click;
            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;
            _pageList.TotalItemCount = _fileInfos.Count;
            _pageList.Parent = this;

            // Called once by hand so the page label has text before any page change is raised.
            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        // Draw item 
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {
            // Splits the row into two halves: the name on the left in the theme's pointer color,
            // the time right-aligned in the given brush; for a 550-wide row halfWidth is 272.
            GetItemInfo(obj.Name, out string name, out string time);
            int halfWidth = (itemRect.Width - 6) / 2;
            int centerY = (itemRect.Height) / 2;

            g.DrawString(name, textFont, new SolidBrush(ThemesManager.Theme.Main3PointerClr),
                new Rectangle(itemRect.Left + 4, itemRect.Top, halfWidth, itemRect.Height), ucGenericPageList<ucListItem, ucListItem>.MiddleLeftFormat);
            g.DrawString(time, textFont, textBrush,
                new Rectangle(itemRect.Left + halfWidth, itemRect.Top, halfWidth, itemRect.Height), ucGenericPageList<ucListItem, ucListItem>.MiddleRightFormat);
        }

        // Get item info
        private void GetItemInfo(string str, out string name, out string time)
        {
            // File names hold two length-prefixed fields: two digits, the name, two digits, the
            // time text with '_' for ':'. For "05Alpha0512_30" nameLength is 5, name is "Alpha",
            // the digits at index 7 give 5, and time is "12_30" read from index 9, shown as
            // "12:30". A name whose first two characters are not digits makes int.Parse throw, and
            // a name shorter than its stated lengths makes Substring throw.
            var nameLegth = int.Parse(str.Substring(0, 2));
            // TestData 10Mpa
            name = str.Substring(2, nameLegth);
            var timeLength = int.Parse(str.Substring(nameLegth + 2, 2));
            // Done 2021-11-11 10:10
            time = str.Substring(nameLegth + 4, timeLength).Replace('_', ':');
        }

        // Get page data
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            // start is the zero-based page index times rows per page; count takes every file from
            // start to the end, so with 14 files and 6 rows page 1 returns files 6 to 13.
            int start = pageIndex * _pageList.RowsPerPage;
            int count = _fileInfos.Count - start;
            var sublist = _fileInfos.GetRange(start, count);

            return sublist;
        }

        // Page index changed
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Pages are zero-based inside the list but shown one-based, and an empty folder still
            // reads "1/1" rather than "1/0".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        // File item click
        private void item_Click(FileInfo info)
        {
            // In delete mode a click toggles the file's selection, matched by name; otherwise the
            // record opens in a modal detail form that is disposed when it closes.
            if (DeleteMode)
            {
                if (_selectedInfos.Exists(x => x.Name == info.Name))
                    _selectedInfos.Remove(info);
                else
                    _selectedInfos.Add(info);
            }
            else
            {
                using (var form = new CalibrationRecordInfoForm(info.FullName))
                {
                    form.ShowDialog();
                }
            }
        }

        private void btnPagePrev_Tapped(object sender, EventArgs e)
        {
            // Moves one page back; the page list receives the new zero-based index.
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnPageNext_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Engineers get only the page-number box and so can never enter delete mode; other
            // roles get a popup menu.
            if (_role == CalibrationRole.Engineer)
            {
                // 只显示输入页数功能
                var numericBox = new NumericBox();
                numericBox.Title = StringsManager.GetString("PageNumber");
                // The box accepts one-based page numbers from 1 to the page count and starts at
                // the current page; the chosen value is reduced by one before it is passed to the
                // page list.
                numericBox.LowLimit = 1;
                numericBox.HighLimit = _pageList.TotalPageCount;
                numericBox.Style = TextStyle.Style2;
                numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
                numericBox.Value = _pageList.CurrentPageIndex + 1;
                numericBox.ModalessFormResult = delegate (object box, bool result1)
                {
                    if (result1)
                    {
                        int currentIndex = (int)numericBox.Value;
                        _pageList.SetCurrentPage(currentIndex - 1);
                    }
                };
                numericBox.Show();
            }
            else
            {
                var menuList = new List<PopMenuItem>();
                // Function codes map menu entries to actions: 0 jumps to a page, 1 enters delete
                // mode, 2 deletes the selection; code 2 is offered only while delete mode is on,
                // code 1 only while it is off.
                if (DeleteMode)
                {
                    menuList.Add(new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 0));
                    menuList.Add(new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 2));
                }
                else
                {
                    menuList.Add(new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 0));
                    menuList.Add(new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, 1));
                }

                MenuForm.Entity.Initial(menuList);
                MenuForm.Entity.ModalessFormResult = delegate (object entity, bool result)
                {
                    // selected
                    if (result)
                    {
                        MenuForm menu = entity as MenuForm;

                        switch (menu.FuncCode)
                        {
                            case 0:
                                var numericBox = new NumericBox();
                                numericBox.Title = StringsManager.GetString("PageNumber");
                                numericBox.LowLimit = 1;
                                numericBox.HighLimit = _pageList.TotalPageCount;
                                numericBox.Style = TextStyle.Style2;
                                numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
                                numericBox.Value = _pageList.CurrentPageIndex + 1;
                                numericBox.ModalessFormResult = delegate (object box, bool result1)
                                {
                                    if (result1)
                                    {
                                        int currentIndex = (int)numericBox.Value;
                                        _pageList.SetCurrentPage(currentIndex - 1);
                                    }
                                };
                                numericBox.Show();
                                break;
                            case 1:
                                DeleteMode = true;
                                break;
                            case 2:
                                // With nothing selected, code 2 does nothing and delete mode stays
                                // on.
                                if (_selectedInfos.Count > 0)
                                {
                                    string caption = StringsManager.GetString("Services_Maintenance");

                                    // Files are deleted only after the user confirms; the cache is
                                    // then reloaded, the page list is given the new count and
                                    // repainted, and leaving delete mode clears the selection.
                                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                    {
                                        // Delete files
                                        foreach (var info in _selectedInfos)
                                            File.Delete(info.FullName);
                                        // refresh all files infos
                                        GetAllInfos();
                                        _pageList.TotalItemCount = _fileInfos.Count;
                                        _pageList.Update();

                                        // return to normal mode
                                        DeleteMode = false;
                                    }
                                }
                                break;
                        }
                    }
                };
                MenuForm.Entity.Show();
            }
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Back first leaves delete mode; only a tap in normal mode sets the dialog result,
            // which closes the form when it was shown with ShowDialog.
            if (DeleteMode)
                DeleteMode = false;
            else
                this.DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The control-center callback is static and optional; when set, it receives this form.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the main-screen background over the whole client area, passing black as the
            // color-key argument.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics,
                                                _background, ClientRectangle,
                                                ClientRectangle, Color.Black);

            ArcForm.Entity.DrawAllBmp();
        }

        #endregion // Methods

        #region Properties

        // Is delete mode
        private bool DeleteMode
        {
            // Both branches clear the selection, so entering or leaving delete mode always starts
            // from an empty selection. Style3 marks selectable rows and Style1 normal rows; the
            // null check lets the setter run before the page list is created.
            get { return _deleteMode; }
            set
            {
                _deleteMode = value;

                if (_deleteMode)
                {
                    _selectedInfos.Clear();
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.Style3;
                        _pageList.UpdateCurrentPage();
                    }
                }
                else
                {
                    _selectedInfos.Clear();
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.Style1;
                        _pageList.UpdateCurrentPage();
                    }
                }
            }
        }

        #endregion // Properties

        #region Fileds

        private IContainer components = null;

        /// <summary>
        /// Shared by the form's own paint and both page-arrow buttons.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;

        private ucPageList<FileInfo> _pageList = null;
        /// <summary>
        /// Newest-first cache of the folder's files; page data, the item count and row clicks all
        /// come from it.
        /// </summary>
        private List<FileInfo> _fileInfos = new List<FileInfo>();
        /// <summary>
        /// Files toggled in delete mode; emptied whenever DeleteMode is assigned.
        /// </summary>
        private List<FileInfo> _selectedInfos = new List<FileInfo>();
        private bool _deleteMode = false;
        private string _filesPath;
        /// <summary>
        /// Decides which bottom-right menu appears.
        /// </summary>
        private CalibrationRole _role;

        #endregion // Fields

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container when disposing; the page list is a child control, so it
        /// is released through Controls in the base Dispose.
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
        /// Lays out the fixed 800×800 borderless form: title bar at the top, 125-pixel page-arrow
        /// strips down both sides, the page label below the list, and back and menu buttons
        /// splitting the bottom 136 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.lblPage = new VALDENOR.Windows.Controls.ucLabel();
            this.btnPageNext = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnPagePrev = new VALDENOR.Windows.Controls.ucIconButton();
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
            // lblPage
            // 
            this.lblPage.DashBorder = false;
            this.lblPage.Location = new System.Drawing.Point(300, 624);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(200, 40);
            this.lblPage.TabIndex = 8;
            this.lblPage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            this.lblPage.Transparent = false;
            // 
            // btnPageNext
            // 
            this.btnPageNext.Location = new System.Drawing.Point(675, 150);
            this.btnPageNext.Name = "btnPageNext";
            this.btnPageNext.Size = new System.Drawing.Size(125, 500);
            this.btnPageNext.TabIndex = 7;
            this.btnPageNext.TransParent = false;
            this.btnPageNext.Tapped += new System.EventHandler(this.btnPageNext_Tapped);
            // 
            // btnPagePrev
            // 
            this.btnPagePrev.Location = new System.Drawing.Point(0, 150);
            this.btnPagePrev.Name = "btnPagePrev";
            this.btnPagePrev.Size = new System.Drawing.Size(125, 500);
            this.btnPagePrev.TabIndex = 6;
            this.btnPagePrev.TransParent = false;
            this.btnPagePrev.Tapped += new System.EventHandler(this.btnPagePrev_Tapped);
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 10;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 9;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // CalibrationRecordsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.btnPageNext);
            this.Controls.Add(this.btnPagePrev);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CalibrationRecordsForm";
            this.Text = "CalibrationRecordsForm";
            this.ResumeLayout(false);

        }

        #endregion // Component Designer generated code

        #region Controls

        private ucTitleBar titleBar;
        private ucLabel lblPage;
        private ucIconButton btnPageNext;
        private ucIconButton btnPagePrev;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;

        #endregion // Controls
    }
}

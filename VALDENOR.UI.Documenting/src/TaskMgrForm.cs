/*
 * Shows the child folders and tasks of one group in a paged grid of 5 rows by 2 columns and lets
 * the user browse, open, add, rename, search and delete them. The grid pulls each page from the
 * tables through pnlList_GetListPageData, sized by _childCount. _childCount is always rebuilt
 * from, or kept in step with, the ChildGroupCount and ChildTaskCount held on _group. Tapping a
 * folder opens another TaskMgrForm modally for that folder, and tapping a task opens a view form;
 * afterwards the counts are adjusted and the grid refreshed. The menu popup and the keypad and
 * number boxes are modeless, so their results arrive later through ModalessFormResult callbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Resources;
using VALDENOR.Resources.Themes;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.Documenting.Creation;
using VALDENOR.UI.Documenting.Helper;
using VALDENOR.UI.Documenting.Search;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Documenting
{
    public partial class TaskMgrForm : ucForm
    {
        /// <summary>
        /// Painted over the whole client area in OnPaint and also used behind the two page-arrow
        /// buttons, so the arrows blend into the screen.
        /// </summary>
        Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Items ticked while in delete mode; entries are matched by ItemID, so tapping the same
        /// item twice removes it again.
        /// </summary>
        List<IDocumentItem> _selectedInfos = new List<IDocumentItem>();
        /// <summary>
        /// Stays null until InitialPageList creates it, which is why the DeleteMode setter checks
        /// for null before touching it.
        /// </summary>
        ucPageGrid<IDocumentItem> _pnlList = null;

        /// <summary>
        /// Title of the form that opened this one; used only by EditFolder to rebuild this form's
        /// Title as "parent ▶ name".
        /// </summary>
        string _parentTitle = string.Empty;
        TGroup _group = null;
        /// <summary>
        /// Total number of grid entries (child groups plus child tasks); it is passed to the grid
        /// as TotalItemCount and bounds the page loads in pnlList_GetListPageData.
        /// </summary>
        int _childCount = 0;

        #region Delete Mode
        bool _deleteMode = false;
        /// <summary>
        /// Both branches clear _selectedInfos, so ticks are discarded whenever the mode is set,
        /// even to the value it already has. Each branch then swaps the item style between check
        /// boxes and normal and redraws the current page.
        /// </summary>
        bool DeleteMode
        {
            get { return _deleteMode; }
            set
            {
                _deleteMode = value;
                if (_deleteMode)
                {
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
        #endregion

        #region Constructor
        /// <summary>
        /// The group's counts must be correct before _childCount is computed, because that value
        /// sizes the grid built in InitialPageList.
        /// </summary>
        public TaskMgrForm(TGroup group, string parentTitle)
        {
            InitializeComponent();

            _group = group;
            _parentTitle = parentTitle;
            if (_group == TGroup.RootGroup)
            {
                // For the root group the child counts are queried from the group and instrument
                // tables. Any other group relies on the counts already carried by the object
                // passed in.
                _group.ChildGroupCount = GroupTableManager.GetGroupCountByParentID(_group.ID);
                _group.ChildTaskCount = InstrumentTableManager.GetInstrumentCountByGroupID(_group.ID);
            }

            _childCount = _group.ChildGroupCount + _group.ChildTaskCount;

            SuspendLayout();

            // A Level 0 group shows the localized task title, and any deeper group shows its own
            // name.
            titleBar.Title = _group.Level == 0 ? StringsManager.GetString("Task_Title") : _group.Name;
            titleBar.Style = TitleBarStyle.PageNumberShow;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // ImageRec places the 40×40 icon inside the 395×136 button. Back draws its icon at x
            // 290 and Menu at x 65, so both icons sit near the gap between the two buttons at x
            // 395–405.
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

            // Must run before DeleteMode is set below, because the setter restyles and redraws the
            // grid only when it exists.
            InitialPageList();

            // Starts in normal mode with no selection and applies the Normal item style to the new
            // grid.
            DeleteMode = false;

            ResumeLayout(false);
        }

        /// <summary>
        /// Places the grid in the space left by the arrow buttons (x 0–125 and 675–800) and above
        /// lblPage at y 624. It wires the click, page-change, data and draw callbacks.
        /// TotalItemCount is set from _childCount before the grid is parented.
        /// </summary>
        void InitialPageList()
        {
            if (_pnlList == null) _pnlList = new ucPageGrid<IDocumentItem>();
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
            _pnlList.OnItemClicked = new ucGenericPageGrid<IDocumentItem, IDocumentItem>.OnItemClickedHandler(item_Click);
            _pnlList.OnPageIndexChanged = new ucGenericPageGrid<IDocumentItem, IDocumentItem>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pnlList.GetPageData = new ucGenericPageGrid<IDocumentItem, IDocumentItem>.GetPageDataHandler(pnlList_GetListPageData);
            _pnlList.OnDrawItem = new ucGenericPageGrid<IDocumentItem, IDocumentItem>.OnDrawItemHandler(pnlList_DrawItem);
            _pnlList.TotalItemCount = _childCount;
            _pnlList.Parent = this;
            // Called directly once so lblPage shows the starting page and page count before any
            // page change is raised by the grid.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// Splits each cell into a top half for the name and a bottom half for the creation time
        /// and counts. The icon goes in a 40 px column, and the text starts at +45. Group names are
        /// drawn in orange and other names in the theme colour. Fonts and brushes are created for
        /// every item and disposed at the end.
        /// </summary>
        void pnlList_DrawItem(Graphics g, IDocumentItem obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int half = itemRect.Height / 2;
            Font font18 = new Font("Arial", 18f, FontStyle.Regular);
            Font font14 = new Font("Arial", 14f, FontStyle.Regular);
            Brush groupBrush = new SolidBrush(Color.Orange);
            Brush taskBrush = new SolidBrush(ThemesManager.Theme.ArcFormCircleNormalClr);
            Brush timeBrush = new SolidBrush(ThemesManager.Theme.LabelBoxActivedBackColor);
            Image smallImage = DocumentHelper.GetInstrumentSmallImageByCategory(obj.ItemCategory);
            // Icon height comes from the image itself, not the cell, and the icon is skipped when
            // no image exists for the item's category.
            if (smallImage != null) GraphicsHelper.DrawImageWithDefaultColorKey(g, smallImage, new Rectangle(itemRect.Left, itemRect.Top + 2, 40, smallImage.Height), Alignment.Left);
            g.DrawString(obj.ItemName, font18, obj.ItemCategory == InstrumentCategory.Group ? groupBrush : taskBrush, new Rectangle(itemRect.Left + 45, itemRect.Top, itemRect.Width - 45, half), ucGenericPageList<string, string>.MiddleLeftFormat);
            g.DrawString(DateTimeEx.ToDateTimeString(obj.ItemCreationTime, " "), textFont, timeBrush, new Rectangle(itemRect.Left + 45, itemRect.Top + half, 180, half), ucGenericPageList<string, string>.MiddleLeftFormat);
            // Groups show their child-group count at +225 and child-task count at +250. Any other
            // item must be a DITTaskHeader, because its ResultCount is read through an as-cast.
            if (obj.ItemCategory == InstrumentCategory.Group)
            {
                g.DrawString(obj.ItemChildGroupCount.ToString(), font14, groupBrush, new Rectangle(itemRect.Left + 225, itemRect.Top + half, 25, half), ucGenericPageList<string, string>.MiddleLeftFormat);
                g.DrawString(obj.ItemChildTaskCount.ToString(), font14, taskBrush, new Rectangle(itemRect.Left + 250, itemRect.Top + half, 25, half), ucGenericPageList<string, string>.MiddleCenterFormat);
            }
            else
            {
                g.DrawString((obj as DITTaskHeader).ResultCount.ToString(), font14, taskBrush, new Rectangle(itemRect.Left + 225, itemRect.Top + half, 25, half), ucGenericPageList<string, string>.MiddleCenterFormat);
            }
            font18.Dispose();
            font14.Dispose();
            groupBrush.Dispose();
            taskBrush.Dispose();
            timeBrush.Dispose();
        }

        /// <summary>
        /// Loads the page's slice from the group table, starting at pageIndex × ItemsPerPage and
        /// capped at what remains. Example with ItemsPerPage 10 and _childCount 23: page 1 gives
        /// offset 10 and r 13, so 10 items load. Page 2 gives offset 20 and r 3, so 3 items load.
        /// Page 3 gives offset 30 and r −7, which is clamped to 0.
        /// </summary>
        List<IDocumentItem> pnlList_GetListPageData(int pageIndex)
        {
            int offset = pageIndex * _pnlList.ItemsPerPage;
            int r = _childCount - offset;
            return GroupTableManager.LoadDocumentItems(_group.ID, offset, r < 0 ? 0 : (r < _pnlList.ItemsPerPage ? r : _pnlList.ItemsPerPage));
        }

        void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Shows a 1-based page number; a page count of 0 is shown as 1, so an empty group
            // reads "{current+1}/1" instead of ".../0".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        /// <summary>
        /// In delete mode a tap only toggles the item's selection. Otherwise a folder opens a
        /// nested TaskMgrForm and a task opens its view form, and this form's counts and grid are
        /// updated from the result.
        /// </summary>
        void item_Click(IDocumentItem info)
        {
            if (DeleteMode)
            {
                if (_selectedInfos.Exists(x => x.ItemID == info.ItemID)) _selectedInfos.RemoveAll(x => x.ItemID == info.ItemID);
                else _selectedInfos.Add(info);
            }
            else
            {
                if (info.ItemCategory == InstrumentCategory.Group)
                {
                    // This form's Title becomes the child's parent title, which the child uses if
                    // its folder is renamed.
                    using (TaskMgrForm form = new TaskMgrForm(info as TGroup, Title))
                    {
                        form.ShowDialog();
                    }

                    // The nested form may have changed this group's contents, so counts are
                    // re-queried for the root group. Any other group is reloaded from the table,
                    // and _group is replaced with the fresh object.
                    if (_group == TGroup.RootGroup)
                    {
                        _group.ChildGroupCount = GroupTableManager.GetGroupCountByParentID(_group.ID);
                        _group.ChildTaskCount = InstrumentTableManager.GetInstrumentCountByGroupID(_group.ID);
                    }
                    else _group = GroupTableManager.Load(_group.ID);
                    _childCount = _group.ChildGroupCount + _group.ChildTaskCount;
                    _pnlList.TotalItemCount = _childCount;
                    _pnlList.UpdateFirstPage();
                }
                else
                {
                    // Builds the task from the full instrument record loaded by ItemID, not from
                    // the lighter list item.
                    TTask task = new TTask(InstrumentTableManager.Load(info.ItemID));
                    InstrumentInfoForm result = CategoryForm.CreateCreationForm(task, CreationMode.VIEW, _group.ID);
                    DialogResult r = result.ShowDialog();
                    // Abort counts as one more task in this group, while No and Ignore each count
                    // as one fewer. For a non-root group the changed count and a new UpdateTime
                    // are written back, and in all three cases the grid returns to its first page.
                    if (r == DialogResult.Abort)
                    {
                        _group.ChildTaskCount += 1;
                        if (!(_group == TGroup.RootGroup))
                        {
                            _group.UpdateTime = DateTime.Now;
                            GroupTableManager.Update(_group);
                        }
                        _childCount++;
                        _pnlList.TotalItemCount = _childCount;
                        _pnlList.UpdateFirstPage();
                    }
                    else if (r == DialogResult.No)
                    {
                        _group.ChildTaskCount -= 1;
                        if (!(_group == TGroup.RootGroup))
                        {
                            _group.UpdateTime = DateTime.Now;
                            GroupTableManager.Update(_group);
                        }
                        _childCount--;
                        _pnlList.TotalItemCount = _childCount;
                        _pnlList.UpdateFirstPage();
                    }
                    else if (r == DialogResult.Ignore)
                    {
                        _group.ChildTaskCount -= 1;
                        if (!(_group == TGroup.RootGroup))
                        {
                            _group.UpdateTime = DateTime.Now;
                            GroupTableManager.Update(_group);
                        }
                        _childCount--;
                        _pnlList.TotalItemCount = _childCount;
                        _pnlList.UpdateFirstPage();
                    }
                    else if (result.TaskEdited)
                    {
                        _pnlList.UpdateCurrentPage();
                    }
                    // Disposed explicitly because the form was not created inside a using block.
                    result.Dispose();
                }
            }
        }

        /// <summary>
        /// The index is passed one lower or higher without a range check of its own; SetCurrentPage
        /// receives it as is.
        /// </summary>
        void btnPrevPage_Tapped(object sender, EventArgs e) { _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1); }

        void btnNextPage_Tapped(object sender, EventArgs e) { _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1); }

        /// <summary>
        /// Hands this form to the static control-centre hook on ucTitleBar when one has been
        /// assigned.
        /// </summary>
        void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }

        /// <summary>
        /// In delete mode Back only leaves delete mode, which also clears the selection. Otherwise,
        /// setting DialogResult closes this modal form with Cancel.
        /// </summary>
        void btnBack_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                SuspendLayout();
                DeleteMode = false;
                _pnlList.Update();
                ResumeLayout();
            }
            else DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The third PopMenuItem argument is the function code dispatched in the callback switch
        /// below. Delete mode offers only page jump and delete. The root omits rename but adds
        /// search. Non-root groups at Level 2 or deeper omit Menu_NewFolder.
        /// </summary>
        void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> menuItems = null;
            if (DeleteMode)
            {
                List<PopMenuItem> listDeleteMode = new List<PopMenuItem>();
                listDeleteMode.Add(new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 2));
                listDeleteMode.Add(new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 5));
                menuItems = listDeleteMode;
            }
            else
            {
                if (_group == TGroup.RootGroup)
                {
                    List<PopMenuItem> listRootMode = new List<PopMenuItem>();
                    listRootMode.Add(new PopMenuItem("Menu_NewTask", ImagesManager.Control.Menu.NewTask, 0));
                    listRootMode.Add(new PopMenuItem("Menu_NewFolder", ImagesManager.Control.Menu.NewFolder, 1));
                    listRootMode.Add(new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 2));
                    listRootMode.Add(new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, 3));
                    listRootMode.Add(new PopMenuItem("Menu_Search", ImagesManager.Control.Menu.Search, 6));
                    menuItems = listRootMode;
                }
                else
                {
                    if (_group.Level >= 2)
                    {
                        List<PopMenuItem> listRootFolderMode = new List<PopMenuItem>();
                        listRootFolderMode.Add(new PopMenuItem("Menu_NewTask", ImagesManager.Control.Menu.NewTask, 0));
                        listRootFolderMode.Add(new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 2));
                        listRootFolderMode.Add(new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, 3));
                        listRootFolderMode.Add(new PopMenuItem("Menu_EditFolderName", ImagesManager.Control.Menu.Rename, 4));
                        menuItems = listRootFolderMode;
                    }
                    else
                    {
                        List<PopMenuItem> listFolderMode = new List<PopMenuItem>();
                        listFolderMode.Add(new PopMenuItem("Menu_NewTask", ImagesManager.Control.Menu.NewTask, 0));
                        listFolderMode.Add(new PopMenuItem("Menu_NewFolder", ImagesManager.Control.Menu.NewFolder, 1));
                        listFolderMode.Add(new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 2));
                        listFolderMode.Add(new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, 3));
                        listFolderMode.Add(new PopMenuItem("Menu_EditFolderName", ImagesManager.Control.Menu.Rename, 4));
                        menuItems = listFolderMode;
                    }
                }
            }
            // MenuForm.Entity is a single shared instance. It is filled, its callback is replaced,
            // and it is shown without blocking, so the switch runs later when the menu closes.
            MenuForm.Entity.Initial(menuItems);
            MenuForm.Entity.ModalessFormResult = new ModalessFormResultDelegate((entity, result) =>
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0: AddTask(); break;
                        case 1: AddFolder(); break;
                        case 2: SetPageNum(); break;
                        // Delete mode is entered only when the group has at least one child.
                        case 3: if (_childCount > 0) DeleteMode = true; break;
                        case 4: EditFolder(); break;
                        case 5: DeleteSelected(); break;
                        case 6: Search(); break;
                    }
                }
            });
            MenuForm.Entity.Show();
        }

        /// <summary>
        /// After a task is created, the grid jumps to page ChildGroupCount / ItemsPerPage, the page
        /// holding position ChildGroupCount. For example, with 12 groups and 10 items per page that
        /// is page 1. If already there, the current page is only redrawn.
        /// </summary>
        void AddTask()
        {
            using (CategoryForm form = new CategoryForm(_group.ID))
            {
                if (DialogResult.OK == form.ShowDialog() && form.NewTask != null)
                {
                    _group.ChildTaskCount += 1;
                    _childCount++;
                    _pnlList.TotalItemCount = _childCount;
                    int p = _group.ChildGroupCount / _pnlList.ItemsPerPage;
                    if (_pnlList.CurrentPageIndex != p) _pnlList.SetCurrentPage(p);
                    else _pnlList.UpdateCurrentPage();
                }
            }
        }

        /// <summary>
        /// Asks for a name of at most 20 characters and adds a group one Level deeper with this
        /// group as parent. It then bumps the counts and returns the grid to its first page.
        /// </summary>
        void AddFolder()
        {
            KeypadBox keypad = new KeypadBox(true, false);
            keypad.Title = StringsManager.GetString("FolderName");
            keypad.PadText = string.Empty;
            keypad.MaxLength = 20;
            keypad.ModalessFormResult = new ModalessFormResultDelegate((entity, result) =>
            {
                if (result)
                {
                    TGroup group = new TGroup(keypad.PadText, (ushort)(_group.Level + 1), _group.ID);
                    GroupTableManager.Add(group);
                    _group.ChildGroupCount += 1;
                    _childCount++;
                    _pnlList.TotalItemCount = _childCount;
                    _pnlList.UpdateFirstPage();
                }
            });
            keypad.Show();
        }

        /// <summary>
        /// Accepts a 1-based page between 1 and TotalPageCount and shows that range as the message,
        /// e.g. "(1~4)". Entering 3 calls SetCurrentPage(2).
        /// </summary>
        void SetPageNum()
        {
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pnlList.TotalPageCount;
            numericBox.Style = TextStyle.Integer;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pnlList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = new ModalessFormResultDelegate((box, result1) =>
            {
                if (result1)
                {
                    int p = (int)numericBox.Value;
                    _pnlList.SetCurrentPage(p - 1);
                }
            });
            numericBox.Show();
        }

        /// <summary>
        /// Renames this group from a prefilled keypad, stores the name with a new UpdateTime, and
        /// rebuilds the form Title. Level 0 uses the localized task title, and deeper groups use
        /// "parent ▶ name".
        /// </summary>
        void EditFolder()
        {
            KeypadBox keypad = new KeypadBox(true, false);
            keypad.Title = StringsManager.GetString("FolderName");
            keypad.PadText = _group.Name;
            keypad.MaxLength = 20;
            keypad.ModalessFormResult = new ModalessFormResultDelegate((entity, result) =>
            {
                if (result)
                {
                    _group.Name = keypad.PadText;
                    _group.UpdateTime = DateTime.Now;
                    GroupTableManager.Update(_group);
                    Title = _group.Level == 0 ? StringsManager.GetString("Task_Title") : string.Format("{0} ▶ {1}", _parentTitle, _group.Name);
                }
            });
            keypad.Show();
        }

        /// <summary>
        /// Does nothing unless at least one item is ticked and the user confirms with OK, so an
        /// unconfirmed delete stays in delete mode. Each item is deleted from the table matching
        /// its category, and the matching count on _group is decremented. _childCount is then
        /// recomputed from those counts before leaving delete mode.
        /// </summary>
        void DeleteSelected()
        {
            if (_selectedInfos.Count > 0)
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    foreach (var c in _selectedInfos)
                    {
                        if (c.ItemCategory == InstrumentCategory.Group)
                        {
                            GroupTableManager.Delete(c.ItemID);
                            _group.ChildGroupCount -= 1;
                        }
                        else
                        {
                            InstrumentTableManager.Delete(c.ItemID);
                            _group.ChildTaskCount -= 1;
                        }
                    }
                    _childCount = _group.ChildGroupCount + _group.ChildTaskCount;
                    _pnlList.TotalItemCount = _childCount;
                    _pnlList.Update();
                    DeleteMode = false;
                }
            }
        }

        /// <summary>
        /// Opens the search settings modally. Only on OK with IsSearchAll false is a
        /// SearchResultForm shown modally; with IsSearchAll true the method returns at once.
        /// </summary>
        void Search()
        {
            SearchSettingForm settingForm = new SearchSettingForm();
            if (settingForm.ShowDialog() == DialogResult.OK)
            {
                if (settingForm.IsSearchAll) return;

                SearchResultForm resultForm = new SearchResultForm();
                using (resultForm) { resultForm.ShowDialog(); }
            }
            settingForm.Dispose();
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Draws the background over the full client area with Black passed as the colour key, then
        /// asks the shared ArcForm to draw its bitmaps.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(
                e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        #endregion
    }
}

/*
 * Lists saved pressure safety valve test results as a paged grid of tiles and lets the user open,
 * delete or start a new test. Each record is three files sharing one base name: a JSON header in
 * the Header folder, a CSV in the Data folder and a PNG in the Image folder. The grid is built
 * from the header files, sorted newest first, and draws each tile by reading and deserializing its
 * header. A delete mode, switched through the pop-up menu, turns tile taps into selection toggles.
 * After every deletion or new test, the header folder is scanned again and the grid's item count
 * is reset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using System.IO;
using Newtonsoft.Json;
using VALDENOR.Core;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;

using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Module.Pressure;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using VALDENOR.Module;
using SelreFen.IO.Profile;

namespace VALDENOR.App.PSVTest
{
    public partial class ResultMgrForm : ucForm
    {
        #region Public Static
        /// <summary>
        /// Upper bound on stored results; Execute refuses to start a new test once the header count
        /// reaches it.
        /// </summary>
        public static readonly int Item_Max = 500;
        /// <summary>
        /// The three folders hold the parts of one record, matched by base file name and told apart
        /// by the .header, .csv and .png extensions.
        /// </summary>
        public static readonly string HeaderPath = string.Format("{0}\\Header", FilePath.SafetyValveTest);
        public static readonly string DataPath = string.Format("{0}\\Data", FilePath.SafetyValveTest);
        public static readonly string ImagePath = string.Format("{0}\\Image", FilePath.SafetyValveTest);

        /// <summary>
        /// Runs once before the type is first used, so every instance and the static paths can
        /// assume the folders exist.
        /// </summary>
        static ResultMgrForm()
        {
            if (!Directory.Exists(HeaderPath))
                Directory.CreateDirectory(HeaderPath);
            if (!Directory.Exists(DataPath))
                Directory.CreateDirectory(DataPath);
            if (!Directory.Exists(ImagePath))
                Directory.CreateDirectory(ImagePath);
        }
        #endregion

        #region Privates
        private System.Drawing.Image _background = ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// When true, the menu leaves out the start-test entry and only offers paging and delete
        /// mode.
        /// </summary>
        private bool _dataView = false;
        private ucPageGrid<FileInfo> _pageList = null;
        /// <summary>
        /// Files ticked while in delete mode; the DeleteMode setter empties it on every change.
        /// </summary>
        private List<FileInfo> _selectedInfos = new List<FileInfo>();
        /// <summary>
        /// Backing list for the grid; pages are cut from it by index, so its order (newest first)
        /// is the order shown.
        /// </summary>
        private List<FileInfo> _fileInfos = new List<FileInfo>();
        private bool _deleteMode = false;
        #endregion

        #region Constructor
        public ResultMgrForm(bool dataView)
        {
            InitializeComponent();
            // Layout stays suspended while the custom images and the grid are applied, and resumes
            // at the end.
            SuspendLayout();

            _dataView = dataView;
            //Initial Title
            titleBar.Title = StringsManager.GetString("PSVTest");
            titleBar.Style = TitleBarStyle.TitleOnly;
            titleBar.Tapped += titleBar_Tapped;

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // Image rectangle inside the 395×136 button; the back and menu buttons mirror each
            // other at x 290 and x 65.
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

            //Get all info
            GetAllInfos();

            //Initial PageList
            InitialPageList();
            // The file list must be loaded before InitialPageList reads its count. Setting
            // DeleteMode last applies the Information item style and redraws the first page.
            DeleteMode = false;
            
            ResumeLayout(false);
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Every assignment clears the selection, even when the value does not change, and redraws
        /// the current page in the matching item style.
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
                    //Clear selected info
                    _selectedInfos.Clear();

                    // The grid check lets the setter run before InitialPageList has created the
                    // grid.
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.SelectItem;
                        _pageList.UpdateCurrentPage();
                    }
                }
                else
                {
                    //Clear selected info
                    _selectedInfos.Clear();

                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.Information;
                        _pageList.UpdateCurrentPage();
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Takes every file in the header folder, whatever its extension, and orders it by creation
        /// time with the newest first.
        /// </summary>
        private void GetAllInfos()
        {
            //Get all info
            _fileInfos.Clear();
            var di = new DirectoryInfo(HeaderPath);
            FileInfo[] files = di.GetFiles();
            _fileInfos = files.ToList().OrderByDescending(x => x.CreationTime).ToList();
        }

        /// <summary>
        /// Places a 5-row by 2-column grid at x 125 to 675, which fills the gap between the two
        /// 125-wide arrow buttons from the designer.
        /// </summary>
        private void InitialPageList()
        {
            if (_pageList == null)
                _pageList = new ucPageGrid<FileInfo>();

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

            // The grid pulls data and drawing through these callbacks. GetPageData supplies each
            // page's slice and OnDrawItem paints each tile.
            _pageList.OnItemClicked = item_Click;
            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;

            _pageList.TotalItemCount = _fileInfos.Count;
            _pageList.Parent = this;

            // Called directly once so the page label is filled before the grid raises its first
            // page change.
            this.pnlList_PageIndexChanged(_pageList.CurrentPageIndex,_pageList.TotalPageCount);
        }

        /// <summary>
        /// Reads the item's header file from disk and deserializes it on every draw, so a tile
        /// always shows the file's current content.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int halfHeight = itemRect.Height / 2;

            System.Drawing.Font _faceFont = new System.Drawing.Font("Arial", 18, FontStyle.Regular);
            System.Drawing.Font _subFont = new System.Drawing.Font("Arial", 14, FontStyle.Regular);

            System.Drawing.Brush _faceBrush = new SolidBrush(Color.White);
            System.Drawing.Brush _subBrush = new SolidBrush(Color.White);

            //Load Image
            Image icon = ImagesManager.General.PSVTest;
            // Centres the icon vertically in the tile. For example, with a top of 0, a bottom of
            // 76 and an icon height of 40, the icon is drawn at y = (0 + 76 - 40) / 2 = 18, and 10
            // pixels in from the left.
            if (icon != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, icon, new Rectangle(itemRect.Left + 10, ((itemRect.Top+itemRect.Bottom) - icon.Height)/2, icon.Width, icon.Height), Alignment.VCenter);

            //Deserialize Header
            StreamReader sr = new StreamReader(obj.FullName, System.Text.Encoding.UTF8);
            string JSONString = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            PSVTestHeader saveInfo = JsonConvert.DeserializeObject(JSONString, typeof(PSVTestHeader)) as PSVTestHeader;

            //Draw info
            int tf = (int)(System.Windows.Forms.TextFormatFlags.WordEllipsis | System.Windows.Forms.TextFormatFlags.EndEllipsis);
            tf |= (int)System.Windows.Forms.TextFormatFlags.VerticalCenter;
            // The name fills the upper half of the tile, starting 70 pixels in to clear the icon,
            // and overlong text is cut with an ellipsis.
            SelreFen.OS.Native.DrawText(g, saveInfo.Name, _faceFont, System.Drawing.Color.White, new Rectangle(itemRect.Left + 70, itemRect.Top, itemRect.Width-70, halfHeight), tf);

            string date = DateTimeEx.ToDateString(saveInfo.StartPTime);
            Rectangle _rect = new Rectangle(itemRect.Left + 70, itemRect.Top + halfHeight, itemRect.Width - 70, halfHeight);
            g.DrawString(date, textFont, _subBrush, _rect, ucGenericPageList<string, string>.MiddleLeftFormat);

            // The date is measured so the time can be right-aligned in the space that starts where
            // the date text ends and stops 10 pixels short of the tile's right edge.
            Size _size = SelreFen.OS.Native.MeasureString(g, date, _rect, textFont);
            g.DrawString(DateTimeEx.ToTimeString(saveInfo.StartPTime), textFont, _subBrush, new Rectangle(itemRect.Left + 70 + _size.Width, itemRect.Top + halfHeight, itemRect.Width - 70 - _size.Width - 10, halfHeight), ucGenericPageList<string,string>.MiddleRightFormat);

            // These GDI objects are created on every draw, so they are disposed before returning.
            _faceFont.Dispose();
            _subFont.Dispose();
            _faceBrush.Dispose();
            _subBrush.Dispose();
        }

        /// <summary>
        /// Gives the slice of the file list for a zero-based page index. start is the number of
        /// files left from offset on, and it is capped at one page. For example, with 10 items per
        /// page and 23 files, page 2 gives offset 20 and start 3, so three files are returned.
        /// </summary>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int offset = pageIndex * this._pageList.ItemsPerPage;
            int start = (this._fileInfos.Count - offset);
            return this._fileInfos.GetRange(offset, (start < 0) ? 0 : ((start < this._pageList.ItemsPerPage) ? start : this._pageList.ItemsPerPage));
        }


        /// <summary>
        /// Shows a one-based page number over the page count. With an empty list, a count of 0 is
        /// shown as 1, so the label reads "1/1".
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, (count == 0) ? 1 : count);
        }

        private void item_Click(FileInfo info)
        {
            // In delete mode a tap only toggles membership in the selection, matched by file name.
            // Nothing is opened.
            if (DeleteMode)
            {
                //Add or remove selected info
                if (this._selectedInfos.Exists(x => x.Name == info.Name))
                    this._selectedInfos.Remove(info);
                else
                    this._selectedInfos.Add(info);
            }
            else
            {
                //Show info
                string fileName = Path.GetFileNameWithoutExtension(info.FullName);
                // The detail form gets the base name. A No result is taken as a request to delete
                // all three files of that record.
                using (ResultInfoForm frm = new ResultInfoForm(fileName))
                {
                    DialogResult res = frm.ShowDialog();
                    if (res == DialogResult.No)
                    {
                        string dataPath = DataPath + "\\" + fileName + ".csv";
                        string headerPath = HeaderPath + "\\" + fileName + ".header";
                        string imagePath = ImagePath + "\\" + fileName + ".png";

                        if (File.Exists(dataPath))
                            File.Delete(dataPath);
                        if (File.Exists(headerPath))
                            File.Delete(headerPath);
                        if (File.Exists(imagePath))
                            File.Delete(imagePath);

                        // Rescanning and resetting the item count keep the paging consistent after
                        // the list has shrunk.
                        this.GetAllInfos();
                        this._pageList.TotalItemCount = this._fileInfos.Count;
                        this._pageList.UpdateCurrentPage();
                    }
                }
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Forwards title taps to the shared control-centre handler, but only when one has been
        /// assigned.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        /// <summary>
        /// Moves one page from the current index. This handler does no range check and leaves that
        /// to the grid's SetCurrentPage.
        /// </summary>
        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            this._pageList.SetCurrentPage(this._pageList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            this._pageList.SetCurrentPage(this._pageList.CurrentPageIndex + 1);
        }

        /// <summary>
        /// Back first leaves delete mode. Only when not in delete mode does it set DialogResult,
        /// which closes the modal form with Cancel.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
                DeleteMode = false;
            else
                DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Builds the menu for the current mode. Each entry carries a function code: 0 edits the
        /// page number, 1 enters delete mode, 2 starts a test and 3 deletes the selection.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> items = null;

            if (this.DeleteMode)
            {
                items = new List<PopMenuItem> 
                {
                    new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum,0),
                    new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK,3)
                };
            }
            else
            {
                if (this._dataView)
                {
                    items = new List<PopMenuItem> 
                    {
                        new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum,0),
                        new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode,1)
                    };
                }
                else
                {
                    items = new List<PopMenuItem> 
                    {                        
                        new PopMenuItem("Menu_Start", ImagesManager.Control.Menu.Execute,2),
                        new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum,0),
                        new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode,1)
                    };
                }
            }

            // MenuForm.Entity is one shared instance, so the result handler is assigned again on
            // every open and the earlier handler is replaced. The handler runs later, when the
            // user closes the menu.
            MenuForm.Entity.Initial(items);
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
                {
                    if (result)
                    {
                        switch ((entity as MenuForm).FuncCode)
                        {
                            case 0:
                                this.SetPageNum();
                                break;
                            // Delete mode is entered only when at least one result exists.
                            case 1:
                                if (this._fileInfos.Count>0)
                                    DeleteMode = true;
                                break;
                            case 2:
                                this.Execute();
                                break;
                            case 3:
                                this.DeleteSelected();
                                break;
                        }
                    }
                };
            MenuForm.Entity.Show();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Asks for a one-based page number limited to 1 through the total page count, then
        /// converts it to a zero-based index. For example, entering 3 calls SetCurrentPage(2).
        /// </summary>
        private void SetPageNum()
        {
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pageList.TotalPageCount;
            numericBox.Style = TextStyle.UpperLimit;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pageList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = delegate(object box, bool result1)
            {
                if (result1)
                {
                    int pageNumber = (int)numericBox.Value;
                    _pageList.SetCurrentPage(pageNumber - 1);
                }
            };
            numericBox.Show();
        }

        /// <summary>
        /// Does nothing when nothing is ticked. Otherwise it asks for confirmation and, for each
        /// selected header, removes the header, CSV and PNG of that base name, skipping any file
        /// that is missing.
        /// </summary>
        private void DeleteSelected()
        {
            if (_selectedInfos.Count > 0)
            {
                var result = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("PSVTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (var info in _selectedInfos)
                    {
                        string fileName = Path.GetFileNameWithoutExtension(info.FullName);

                        string dataPath = DataPath + "\\" + fileName + ".csv";
                        string headerPath = HeaderPath + "\\" + fileName + ".header";
                        string imagePath = ImagePath + "\\" + fileName + ".png";

                        if (File.Exists(dataPath))
                            File.Delete(dataPath);
                        if (File.Exists(headerPath))
                            File.Delete(headerPath);
                        if (File.Exists(imagePath))
                            File.Delete(imagePath);
                    }

                    //Refresh
                    this.GetAllInfos();
                    this._pageList.TotalItemCount = this._fileInfos.Count;
                    this._pageList.UpdateCurrentPage();

                    // Leaving delete mode also clears the selection, whose entries now point at
                    // deleted files.
                    DeleteMode = false;
                }
            }
        }

        /// <summary>
        /// Starting a test is blocked when the card's free space is 100 MB or less, or when the
        /// count reaches Item_Max. For example, 104,857,600 free bytes become 104,857,600 / 1024 /
        /// 1024 = 100, which is still refused.
        /// </summary>
        private void Execute()
        {
            ulong avaliable = 0, total = 0, free = 0;
            Native.GetDiskFreeSpaceExCE(FilePath.SDCard, ref avaliable, ref total, ref free);
            if (free / 1024 / 1024 <= 100 || this._fileInfos.Count >= Item_Max)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_ReachedLimit"), StringsManager.GetString("PSVTest"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                using (ConfigrationForm frm = new ConfigrationForm())
                {
                    // The list is reloaded only when the configuration form returns OK; any other
                    // result leaves the grid as it was.
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        this.GetAllInfos();
                        this._pageList.TotalItemCount = this._fileInfos.Count;
                        this._pageList.Update();

                        DeleteMode = false;
                    }
                }
            }
        }
        #endregion

        #region Override
        /// <summary>
        /// Draws the background image over the whole client area with black as the colour key, then
        /// has the shared ArcForm instance draw its bitmaps on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);
                
            ArcForm.Entity.DrawAllBmp();         
        }      
        #endregion
    }
}

/*
 * Lists data-logger records as a paged two-column grid, newest first, and lets the user open,
 * delete or start records. Each record is a base name shared by a .header file in the Header
 * folder, a .csv in Data and a .png in Image; every delete path removes all three by that name.
 * _fileInfos is the shared snapshot of the Header folder. After any change, GetAllInfos refreshes
 * it and TotalItemCount is reset before the grid redraws, so paging never indexes a stale count.
 * The DeleteMode property switches between opening and marking records; menu choices are
 * dispatched by numeric function codes. On load, a leftover temp.header record is either kept or
 * discarded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using VALDENOR.Core;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using ColorManager = VALDENOR.Resources.ThemesManager;
using System.Drawing;
using SelreFen.OS;
using SelreFen.Application.Core;


namespace VALDENOR.UI.DataLogger
{
    public class LoggerResultsMgrForm : ucForm
    {
        /// <summary>
        /// Number of records at which Execute refuses to start another log; set to 500 in the
        /// static constructor.
        /// </summary>
        public static readonly int Item_Max;
        /// <summary>
        /// Header, data and image folders all sit under FilePath.DataLogger and are matched by the
        /// same base file name.
        /// </summary>
        public static readonly string LoggerHeaderPath;
        public static readonly string LoggerDataPath;
        public static readonly string LoggerImagePath;

        private ucTitleBar titleBar;
        private ucIconButton btnNextPage;
        private ucIconButton btnPrevPage;
        private ucLabel lblPage;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;

        /// <summary>
        /// Shared by OnPaint and as the page buttons' background, so the arrows blend into the
        /// screen.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// When true, the menu leaves out the start entry and offers only paging and delete mode.
        /// </summary>
        private bool _dataView = false;
        private ucPageGrid<FileInfo> _pageList = null;
        /// <summary>
        /// Records marked for deletion; only meaningful while DeleteMode is true.
        /// </summary>
        private List<FileInfo> _selectedInfos = new List<FileInfo>();
        /// <summary>
        /// Header files ordered by creation time, newest first; the grid reads its pages from this
        /// list by index.
        /// </summary>
        private List<FileInfo> _fileInfos = new List<FileInfo>();

        private bool _deleteMode = false;
        /// <summary>
        /// Setting either value clears the selection, so entering or leaving delete mode always
        /// discards earlier marks. The grid is restyled and redrawn only once it exists, which is
        /// why the constructor sets this after InitialPageList.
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
                if (_deleteMode)  //删除模式
                {
                    _selectedInfos.Clear();
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.DeleteBtn;
                        _pageList.UpdateCurrentPage();
                    }
                }
                else //默认模式
                {
                    _selectedInfos.Clear();
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.Default;
                        _pageList.UpdateCurrentPage();
                    }
                }
            }
        }

        private IContainer components = null;

        /// <summary>
        /// Runs once before first use and creates any missing folder, so GetFiles and the later
        /// file deletes find their directories.
        /// </summary>
        static LoggerResultsMgrForm()
        {
            Item_Max = 500;
            LoggerHeaderPath = string.Format("{0}\\Header", FilePath.DataLogger);
            LoggerDataPath = string.Format("{0}\\Data", FilePath.DataLogger);
            LoggerImagePath = string.Format("{0}\\Image", FilePath.DataLogger);
            if (!Directory.Exists(LoggerHeaderPath)) Directory.CreateDirectory(LoggerHeaderPath);
            if (!Directory.Exists(LoggerDataPath)) Directory.CreateDirectory(LoggerDataPath);
            if (!Directory.Exists(LoggerImagePath)) Directory.CreateDirectory(LoggerImagePath);
        }

        /// <summary>
        /// Controls must be created by InitializeComponent before they are styled. GetAllInfos must
        /// run before InitialPageList because the grid's TotalItemCount is taken from _fileInfos.
        /// </summary>
        public LoggerResultsMgrForm(bool dataView)
        {
            InitializeComponent();
            SuspendLayout();

            _dataView = dataView;

            //titleBar
            titleBar.Title = StringsManager.GetString("DataLogger");
            titleBar.Style = TitleBarStyle.Flat;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            //button 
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

            GetAllInfos();

            InitialPageList();
            DeleteMode = false;

            ResumeLayout(false);
        }

        /// <summary>
        /// Replaces _fileInfos with every file in the Header folder, whatever its extension, so
        /// leftover temp.header files are listed too.
        /// </summary>
        private void GetAllInfos()
        {
            _fileInfos.Clear();
            DirectoryInfo dirInfo = new DirectoryInfo(LoggerHeaderPath);
            FileInfo[] fileInfos = dirInfo.GetFiles(); 

            _fileInfos = fileInfos.OrderByDescending(x => x.CreationTime).ToList();
        }

        /// <summary>
        /// Sets up a 5-row by 2-column grid and wires its callbacks. The label is filled by a
        /// direct call at the end, so it shows the page before any page change occurs.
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
            _pageList.OnItemClicked = new ucGenericPageGrid<FileInfo, FileInfo>.OnItemClickedHandler(item_Click);
            _pageList.OnPageIndexChanged = new ucGenericPageGrid<FileInfo, FileInfo>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pageList.GetPageData = new ucGenericPageGrid<FileInfo, FileInfo>.GetPageDataHandler(pnlList_GetListPageData);
            _pageList.OnDrawItem = new ucGenericPageGrid<FileInfo, FileInfo>.OnDrawItemHandler(pnlList_DrawItem);
            _pageList.TotalItemCount = _fileInfos.Count;
            _pageList.Parent = this;
            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        /// <summary>
        /// Each call reads and parses the record's header file, so drawing a page costs one file
        /// read per visible item. The icon is drawn at the left, the name in the top half, and the
        /// start date and time in the bottom half.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // For example, a 76-pixel-high item gives h = 38: the title goes in rows 3 to 41 and
            // the footer in rows 38 to 76.
            int h = itemRect.Height / 2;
            Font fontTitle = new Font("Arial", 18f, FontStyle.Regular);
            Font fontOthers = new Font("Arial", 14f, FontStyle.Regular);
            Brush fontBrush = new SolidBrush(Color.White);
            Brush fontOthersBrush = new SolidBrush(Color.White);

            Image image = ImagesManager.General.Logger;
            if (image != null)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(g, image, new Rectangle(itemRect.Left + 10, (itemRect.Top + itemRect.Bottom - image.Height) / 2, image.Width, image.Height), Alignment.VCenter);
            }

            StreamReader sr = new StreamReader(obj.FullName, System.Text.Encoding.UTF8);
            String line = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();

            LoggerHeader data = (JsonConvert.DeserializeObject(line, typeof(LoggerHeader))) as LoggerHeader;

            ///Header
            int formatFlag = (int)DrawTextFormatFlags.DT_VCENTER;
            formatFlag |= (int)DrawTextFormatFlags.DT_WORD_ELLIPSIS;
            formatFlag |= (int)DrawTextFormatFlags.DT_END_ELLIPSIS;
            Native.DrawText(g, data.Name, fontTitle, Color.White,
                new Rectangle(itemRect.Left + 70, itemRect.Top + 3, itemRect.Width - 70, h), formatFlag);

            string dateString = DateTimeEx.ToDateString(data.StartTime);
            Rectangle footerRect = new Rectangle(itemRect.Left + 70, itemRect.Top + h, itemRect.Width - 70, h);
            g.DrawString(dateString, textFont, fontOthersBrush, footerRect, ucPageList<string>.MiddleLeftFormat);
            // The time is drawn right-aligned in a rectangle that starts just after the measured
            // date width, so the two never overlap.
            Size size = Native.MeasureString(g, dateString, footerRect, textFont);
            g.DrawString(DateTimeEx.ToTimeString(data.StartTime), textFont, fontOthersBrush, new Rectangle(itemRect.Left + 70 + size.Width, itemRect.Top + h, itemRect.Width - 70 - size.Width - 10, h), ucPageList<string>.MiddleRightFormat);

            fontTitle.Dispose();
            fontOthers.Dispose();
            fontBrush.Dispose();
            fontOthersBrush.Dispose();
        }

        /// <summary>
        /// Returns the slice for one page. For example, if ItemsPerPage is 10 and there are 23
        /// records, page 2 gives index 20 and length 3, so GetRange(20, 3). A negative remainder is
        /// clamped to 0.
        /// </summary>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int index = pageIndex * _pageList.ItemsPerPage;
            int length = _fileInfos.Count - index;
            return _fileInfos.GetRange(index, length < 0 ? 0 : (length < _pageList.ItemsPerPage ? length : _pageList.ItemsPerPage));
        }

        /// <summary>
        /// Shows a 1-based page number. A zero page count is shown as 1, so an empty list reads
        /// "1/1".
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            lblPage.Text = string.Format("{0}/{1}",
                currentPage + 1, count == 0 ? 1 : count);
        }

        /// <summary>
        /// In delete mode a tap toggles the record in the selection. Otherwise it opens the
        /// record's detail form. DialogResult.No from that form means delete the record's three
        /// files and refresh the list.
        /// </summary>
        private void item_Click(FileInfo info)
        {
            if (DeleteMode)  //删除模式下点击,已经选中则去掉
            {
                if (_selectedInfos.Exists(x => x.Name == info.Name)) _selectedInfos.Remove(info);
                else _selectedInfos.Add(info);
            }
            else  //未删除模式下点击
            {
                string name = Path.GetFileNameWithoutExtension(info.FullName);
                using (ResultInfoForm form = new ResultInfoForm(name))
                {
                    DialogResult result = form.ShowDialog();
                    if (result ==DialogResult.No)
                    {
                        string dataFile = LoggerDataPath + "\\" + name + ".csv";
                        string headerFile = LoggerHeaderPath + "\\" + name + ".header";
                        string imageFile = LoggerImagePath + "\\" + name + ".png";
                        if (File.Exists(dataFile)) File.Delete(dataFile);
                        if (File.Exists(headerFile)) File.Delete(headerFile);
                        if (File.Exists(imageFile)) File.Delete(imageFile);
                        GetAllInfos();
                        _pageList.TotalItemCount = _fileInfos.Count;
                        _pageList.UpdateCurrentPage();
                    }
                }
            }
        }

        /// <summary>
        /// Moves back one page; the grid decides what happens below the first page.
        /// </summary>
        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        /// <summary>
        /// Back first leaves delete mode; only a tap outside delete mode closes the form with
        /// Cancel.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode) DeleteMode = false;
            else DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Function codes: 0 edit page number, 1 enter delete mode, 2 start logging, 3 delete
        /// selected. The menu is modeless, so the choice is handled in the ModalessFormResult
        /// callback, not after Show returns.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> menuItems = null;
            if (DeleteMode) //删除模式
            {
                menuItems = new List<PopMenuItem>
                {
                    new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 0),
                    new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 3),
                };
            }
            else //默认模式。如果是历史数据，则只有跳转模式和删除模式
            {
                if (_dataView)
                {
                    menuItems = new List<PopMenuItem>
                    {
                        new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 0),
                        new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, 1),
                    };
                }
                else
                {
                    menuItems = new List<PopMenuItem>
                    {
                        new PopMenuItem("Menu_Start", ImagesManager.Control.Menu.Execute, 2),
                        new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, 0),
                        new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, 1),
                    };
                }
            }

            MenuForm.Entity.Initial(menuItems);
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0:
                            SetPageNum();
                            break;
                        case 1:
                            // Delete mode is entered only when at least one record exists.
                            if (_fileInfos.Count > 0) DeleteMode = true;
                            break;
                        case 2:
                            Execute();
                            break;
                        case 3:
                            DeleteSelected();
                            break;
                        default:
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        /// <summary>
        /// The user enters a 1-based page between 1 and TotalPageCount, which is converted to the
        /// grid's zero-based index when the box is confirmed.
        /// </summary>
        private void SetPageNum()
        {
            NumericBox numericBox = new NumericBox()
            {
                Title = StringsManager.GetString("PageNumber"),
                LowLimit = 1,
                HighLimit = _pageList.TotalPageCount,
                Style = TextStyle.Int,
            };
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pageList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = delegate(object box, bool result1)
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
        /// Does nothing when nothing is selected. After confirmation it removes each selected
        /// record's csv, header and png files, rebuilds the list, and leaves delete mode, which
        /// also clears the selection.
        /// </summary>
        private void DeleteSelected()
        {
            if (_selectedInfos.Count > 0)
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("AskToDeleteSelectedItems"),
                    StringsManager.GetString("DataLogger"),
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) == DialogResult.OK)
                {
                    foreach (var info in _selectedInfos)
                    {
                        string name = Path.GetFileNameWithoutExtension(info.FullName);
                        string dataFile = LoggerDataPath + "\\" + name + ".csv";
                        string headerFile = LoggerHeaderPath + "\\" + name + ".header";
                        string imageFile = LoggerImagePath + "\\" + name + ".png";
                        if (File.Exists(dataFile)) File.Delete(dataFile);
                        if (File.Exists(headerFile)) File.Delete(headerFile);
                        if (File.Exists(imageFile)) File.Delete(imageFile);
                    }
                    GetAllInfos();
                    _pageList.TotalItemCount = _fileInfos.Count;
                    _pageList.UpdateCurrentPage();
                    DeleteMode = false;
                }
            }
        }

        /// <summary>
        /// Checks storage and count limits before opening the logging configuration, then reloads
        /// the list if a new log was confirmed.
        /// </summary>
        private void Execute()
        {
			//判断存储容量是否不足100M，或条数是否达到500条
			ulong free_bytes = 0;
			ulong total_bytes = 0;
			ulong free_sd = 0;

			Native.GetDiskFreeSpaceExCE(FilePath.SDCard,ref free_bytes,
			ref total_bytes,ref free_sd);

			// The byte count is divided down to MiB with integer division. For example,
			// 105,000,000 free bytes gives 102539 and then 100, which is at most 100, so logging
			// is refused.
			if (free_sd/1024/1024 <= 100 || _fileInfos.Count>=Item_Max)
			{
				GlobalPopupManager.ShowMessagePopup(
				StringsManager.GetString("Msg_ReachedLimit"),
				StringsManager.GetString("DataLogger"),
				MessageBoxButtons.OK,
				MessageBoxIcon.Error
			    );
				return ;
			}
			 
			using (LoggerConfigForm form = new LoggerConfigForm())
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					GetAllInfos();
					_pageList.TotalItemCount = _fileInfos.Count;
					_pageList.Update();
					DeleteMode = false;
				}
			}
        }

        /// <summary>
        /// Forwards the title tap to the static OnCallControlCenter hook only when one is assigned.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }

        /// <summary>
        /// Paints the background over the whole client area before the child controls draw.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            btnNextPage = new ucIconButton();
            btnPrevPage = new ucIconButton();
            lblPage = new ucLabel();
            btnMenu = new ucIconButton();
            btnBack = new ucIconButton();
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
            this.lblPage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TextLeftImageRight;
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
            this.Load += new System.EventHandler(this.LoggerResultsMgrForm_Load);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// A crashed logging session can leave a current-data file ending in temp.header. On load,
        /// the first such file found is offered to be kept as history or discarded. Exceptions are
        /// swallowed, so a failure here never stops the form from opening.
        /// </summary>
        private void LoggerResultsMgrForm_Load(object sender, EventArgs e)
        {
            //底层会生成历史和当前数据文件，若DataLogger软件奔溃则该当前数据文件（*temp.header）便会残留。
            //在进入界面时，需要时行将该文件转为历史数据
            try
            {
                UIThreadDelegate uiAction = null;
                foreach (var info in _fileInfos)
                {
                    // The match is case-sensitive, and the break below means only one leftover
                    // file is handled per load.
                    if (info.FullName.EndsWith("temp.header"))
                    {
                        if (uiAction == null)
                        {
                            uiAction = () =>
                            {
                                try
                                {
								    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_SaveLastData"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                                    {
                                        // Keeping renames the header by replacing "temp.header"
                                        // with ".header". For example, "Run1temp.header" becomes
                                        // "Run1.header", which then matches Run1.csv and Run1.png.
                                        info.MoveTo(info.FullName.Replace("temp.header", ".header"));
                                    }
                                    else
                                    {
                                        info.Delete();
                                        // Stripping "temp.header" and trimming recovers the base
                                        // name, for example "Run1", used to find the matching csv
                                        // and png.
                                        string fileName = info.Name.Replace("temp.header", "").Trim();
                                        string dataFile = LoggerResultsMgrForm.LoggerDataPath + "\\" + fileName + ".csv";
                                        string imageFile = LoggerResultsMgrForm.LoggerImagePath + "\\" + fileName + ".png";
                                        if (File.Exists(dataFile))
                                        {
                                            File.Delete(dataFile);
                                        }
                                        if (File.Exists(imageFile))
                                        {
                                            File.Delete(imageFile);
                                        }
                                    }
                                }
                                catch (Exception)
                                { }
                            };
                        }
                        // Invoke runs the popup on the UI thread and waits for it to finish, so
                        // the refresh below sees the renamed or deleted files.
                        this.Invoke(uiAction);
                        this.GetAllInfos();
                        this._pageList.TotalItemCount = this._fileInfos.Count;
                        this._pageList.Update();
                        DeleteMode = false;
                        break;
                    }
                }       
            }
            catch(Exception)
            { }
        }
    }
}

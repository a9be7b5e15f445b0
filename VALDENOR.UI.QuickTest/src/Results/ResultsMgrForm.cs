/*
 * Shows stored quick-test results as a paged two-column grid. From this screen the user can page
 * through results, jump to a page, filter by instrument category, open one result, delete results
 * and export them. The ucPageGrid drives the data flow: it calls pnlList_GetListPageData to fetch
 * each page, pnlList_DrawItem to draw each cell and item_Click on each tap. _totalCount is this
 * form's copy of the result count, and every deletion path has to lower it and push it to
 * TotalItemCount so the page count stays correct. The DeleteMode flag changes what a tap does and
 * which menu appears. Menus and the page-number box are modeless, so their choices are handled in
 * delegates that run after the tap handler has already returned.
 */
namespace VALDENOR.UI.QuickTest.Results
{
    using Components;
    using Components.FullForm;
    using Components.PopupForms;
    using Documenting = global::VALDENOR.Documenting;
    using global::VALDENOR.Documenting.Common;
    using global::VALDENOR.Documenting.DataAccess;
    using global::VALDENOR.Documenting.DataInterface.QuickTest;
    using global::VALDENOR.Documenting.QuickTest;
    using global::VALDENOR.UI.Components.Components;
    using global::VALDENOR.Windows.Controls;
    using global::VALDENOR.Windows.Forms;
    using global::VALDENOR.Windows.Helper;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SelreFen.Application.Core;
    using SelreFen.OS;

    /// <summary>
    /// Full-screen 800×800 form with no border; the layout uses fixed pixel positions, so the
    /// grid's location and size in InitialPageList have to fit between the page-arrow buttons.
    /// </summary>
    public class ResultsMgrForm : ucForm
    {
        #region Private Fields

        private ucChoiceTitleBar titleBar;

        private ucIconButton btnNextPage;

        private ucIconButton btnPrevPage;

        private ucLabel lblPage;

        private ucIconButton btnMenu;

        private ucIconButton btnBack;

        private Image _background = Resources.ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// Results ticked while in delete mode. Membership is keyed by ID, and every change of
        /// DeleteMode clears this list.
        /// </summary>
        private List<DIQuickTestResultHeader> _selectedInfos = new List<DIQuickTestResultHeader>();

        /// <summary>
        /// Created on first use by InitialPageList and kept after that; a category change
        /// reconfigures the same instance.
        /// </summary>
        private ucPageGrid<DIQuickTestResultHeader> _pnlList = null;

        /// <summary>
        /// Count of stored results as last read or adjusted here. Page loading and export both take
        /// their ranges from it, so it must drop by exactly the number of results deleted.
        /// </summary>
        private int _totalCount = 0;

        /// <summary>
        /// Backing field for DeleteMode; set it through the property so the selection and item
        /// style change with it.
        /// </summary>
        private bool _deleteMode = false;

        /// <summary>
        /// Starts unsignalled and resets itself after releasing one wait, so each export run waits
        /// for exactly one Set from its worker thread.
        /// </summary>
        private System.Threading.AutoResetEvent _exportDataEvent = new System.Threading.AutoResetEvent(false);

        private System.ComponentModel.IContainer components = null;

        #endregion Private Fields

        #region Private Enums

        /// <summary>
        /// The int values travel through PopMenuItem and come back as MenuFuncCode, so they must
        /// stay distinct.
        /// </summary>
        private enum MenuFuncCode
        {
            EditPageNumber = 0,
            DeleteMode = 1,
            Delete = 2,
            Export = 3
        }

        #endregion Private Enums

        #region Public Constructors

        public ResultsMgrForm()
        {
            // The designer controls must exist before the properties below are assigned;
            // SuspendLayout holds off relayout until all of them are set.
            InitializeComponent();
            SuspendLayout();

            // Resets the shared static category filter to All so that it matches the "Task_All"
            // caption shown in the title bar.
            VALDENOR.Documenting.DataAccess.QuickTestResultTable.ChosenCategory = VALDENOR.Documenting.Common.InstrumentCategory.All;
            // Title bar aera
            titleBar.Title = Resources.StringsManager.GetString("Results");
            titleBar.Category = Resources.StringsManager.GetString("Task_All");
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnBack.Image = Resources.ImagesManager.General.Back;
            btnBack.BackgroundImage = Resources.ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = Resources.ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            btnMenu.Image = Resources.ImagesManager.General.More;
            btnMenu.BackgroundImage = Resources.ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = Resources.ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            btnPrevPage.Image = Resources.ImagesManager.General.LeftArrow;
            btnPrevPage.BackgroundImage = _background;

            btnNextPage.Image = Resources.ImagesManager.General.RightArrow;
            btnNextPage.BackgroundImage = _background;

            lblPage.Transparent = false;
            lblPage.BackColor = Resources.ThemesManager.Theme.MainScreenBackColor;

            // Reads the count and builds the grid. This has to come before DeleteMode is set,
            // because the setter only restyles the grid when it already exists.
            InitialPageList();

            // Goes through the property, not the field, so the grid starts with the normal
            // BackAndBorderAndText style and an empty selection.
            DeleteMode = false;

            ResumeLayout(false);
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the whole client area from the background image, with black as the colour key
            // passed to the helper.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);

            ArcForm.Entity.DrawAllBmp();
        }

        #endregion Protected Methods

        #region Private Properties

        /// <summary>
        /// Both branches clear the selection, so entering or leaving delete mode always starts with
        /// nothing ticked; only the item style differs. UpdateCurrentPage redraws the visible page
        /// in the new style.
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

                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Border;
                        _pnlList.UpdateCurrentPage();
                    }
                }
                else
                {
                    _selectedInfos.Clear();

                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.BackAndBorderAndText;
                        _pnlList.UpdateCurrentPage();
                    }
                }
            }
        }

        #endregion Private Properties

        #region Private Methods

        private void InitialPageList()
        {
            // The count is read again on every call, including after a category change, so the
            // page total follows the stored data at that moment.
            _totalCount = Documenting.DataAccess.QuickTestResultTableManager.GetResultCount();

            // Only the first call creates the grid. Later calls reassign the same layout and
            // delegates by plain assignment, so handlers are replaced rather than added twice.
            if (_pnlList == null) _pnlList = new ucPageGrid<DIQuickTestResultHeader>();

            _pnlList.Location = new Point(125, 144);
            _pnlList.Size = new Size(550, 480);
            // Five rows by two columns is the grid layout; pnlList_GetListPageData sizes its
            // requests with the grid's ItemsPerPage, not with these numbers directly.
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
            _pnlList.OnItemClicked = new ucPageGrid<DIQuickTestResultHeader>.OnItemClickedHandler(item_Click);
            _pnlList.OnPageIndexChanged = new ucPageGrid<DIQuickTestResultHeader>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pnlList.GetPageData = new ucPageGrid<DIQuickTestResultHeader>.GetPageDataHandler(pnlList_GetListPageData);
            _pnlList.OnDrawItem = new ucPageGrid<DIQuickTestResultHeader>.OnDrawItemHandler(pnlList_DrawItem);
            // Setting the total lets the grid work out TotalPageCount, which the page label and
            // SetPageNum's upper limit both read.
            _pnlList.TotalItemCount = _totalCount;

            _pnlList.Parent = this;

            // Called directly because building the grid does not necessarily raise the
            // page-changed event, and the label would otherwise stay empty.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// Draws one cell: the category icon on the left, then the name in the top half and the
        /// execution time in the bottom half, both starting 45 px in.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, DIQuickTestResultHeader obj, Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Brush textBrush)
        {
            int halfH = itemRect.Height / 2;
            var textFont1 = new System.Drawing.Font("Arial", 18, System.Drawing.FontStyle.Regular);
            var textBrush1 = new SolidBrush(Color.White);
            var textBrush2 = new SolidBrush(Color.White);

            // Gets null for categories without a small image, in which case the cell is drawn
            // without an icon.
            Image smallImage = GetInstrumentSmallImageByCategory(obj.Category);

            if (smallImage != null) GraphicsHelper.DrawImageWithDefaultColorKey(g, smallImage, new Rectangle(itemRect.Left, itemRect.Top + 2, 40, smallImage.Height), Alignment.MiddleLeft);

            int DT_VCENTER = 0x00000004;
            int DT_END_ELLIPSIS = 0x00008000;
            int DT_WORD_ELLIPSIS = 0x00040000;

            // Win32 DrawText flags: centre vertically, and use ellipsis when the name is too wide
            // for its half-height box.
            int fm = DT_WORD_ELLIPSIS | DT_END_ELLIPSIS;
            fm |= DT_VCENTER;

            // The name is drawn through the native DrawText call so the ellipsis flags apply; the
            // date below uses GDI+ DrawString with the font passed in by the grid.
            SelreFen.OS.Native.DrawText(g, obj.Name, textFont1, Color.White, new Rectangle(itemRect.Left + 45, itemRect.Top, itemRect.Width - 45, halfH), fm);
            g.DrawString(obj.ExecuteDateTime.ToDateTimeString(" "), textFont, textBrush2, new Rectangle(itemRect.Left + 45, itemRect.Top + halfH, 180, halfH), ucGenericPageList<String, String>.MiddleLeftFormat);

            // The font and brushes are created for each cell, so they are disposed here to avoid
            // piling up GDI objects while pages redraw.
            textFont1.Dispose();
            textBrush1.Dispose();
            textBrush2.Dispose();
        }

        private List<DIQuickTestResultHeader> pnlList_GetListPageData(int pageIndex)
        {
            // Converts the zero-based page index into the offset of the first record. For example,
            // with 10 items per page, page 2 starts at 20.
            int startIndex = pageIndex * _pnlList.ItemsPerPage;
            // Number of records from startIndex to the end. With 23 results and start 20 this is
            // 3; it goes negative when the page lies past the end.
            int lastItemIndex = _totalCount - startIndex;

            // Clamps the load size to the range 0 to ItemsPerPage, so the last page asks for only
            // the remainder (3 in the example above) and a page past the end asks for 0.
            return QuickTestResultTableManager.LoadResults(startIndex ,lastItemIndex < 0 ? 0 : lastItemIndex < _pnlList.ItemsPerPage ? lastItemIndex : _pnlList.ItemsPerPage);
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Shows a one-based "current/total" label. When there are no results the grid reports
            // 0 pages, and the label shows "1/1" instead of "1/0".
            lblPage.Text = String.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        private void item_Click(DIQuickTestResultHeader info)
        {
            if (DeleteMode)
            {
                // Toggles by ID rather than by reference, so a header object reloaded for a
                // redrawn page still matches its earlier selection.
                if (_selectedInfos.Exists(x => x.ID == info.ID)) _selectedInfos.RemoveAll(x => x.ID == info.ID);
                else _selectedInfos.Add(info);
            }
            else
            {
                // The grid holds only headers; the full result is loaded by ID before the detail
                // dialog opens. If the load returns null, the tap does nothing.
                QuickTestResult result = (QuickTestResult)QuickTestResultTableManager.Load(info.ID);

                if (result != null)
                {
                    ResultInfoForm form = new ResultInfoForm(result);
                    DialogResult dr = form.ShowDialog();

                    // OK from the detail dialog means the result is deleted. The count drops by
                    // one and the current page is reloaded so later items move up.
                    if (dr == DialogResult.OK)
                    {
                        QuickTestResultTableManager.Delete(info.ID);
                        _totalCount--;
                        _pnlList.TotalItemCount = _totalCount;
                        _pnlList.UpdateCurrentPage();
                    }

                    // The dialog was shown modally, so it is disposed here once its result has
                    // been read.
                    form.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps a category to its small icon for list cells. Categories without a case, including
        /// DigitalGauge (which the filter menu selects), return null.
        /// </summary>
        private Image GetInstrumentSmallImageByCategory(Documenting.Common.InstrumentCategory category)
        {
            Image image = null;

            switch (category)
            {
                case InstrumentCategory.DialGauge:                  image = Resources.ImagesManager.Instruments.DialGaugeSmall; break;
                case InstrumentCategory.DigitalGauge:               image = Resources.ImagesManager.Instruments.DigitalGaugeSmall; break;
                case InstrumentCategory.Transmitter:                image = Resources.ImagesManager.Instruments.TransmitterSmall; break;
                case InstrumentCategory.PressureSwitch:             image = Resources.ImagesManager.Instruments.PressureSwitchSmall; break;
                case InstrumentCategory.All:                        image = Resources.ImagesManager.General.FolderSmall; break;
            }

            return image;
        }

        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            // Moves back one page; the grid's SetCurrentPage gets the raw index, even on the first
            // page.
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // In delete mode, Back leaves delete mode instead of closing the form. Otherwise,
            // setting DialogResult to Cancel ends the modal form.
            if (DeleteMode)
            {
                this.SuspendLayout();

                DeleteMode = false;
                _pnlList.Update();

                this.ResumeLayout();
            }
            else this.DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> data = null;

            // Delete mode offers Delete in place of Export and DeleteMode, so a confirmed delete
            // always happens while the selection is live.
            if (DeleteMode)
                data = new List<PopMenuItem>()
                {
                    new PopMenuItem( "Menu_EditPageNumber", Resources.ImagesManager.Control.Menu.EditPageNum, (int) MenuFuncCode.EditPageNumber ),
                    new PopMenuItem( "Menu_Delete", Resources.ImagesManager.Control.Menu.OK, (int) MenuFuncCode.Delete )
                };
            else
                data = new List<PopMenuItem>()
                {
                    new PopMenuItem( "Menu_Export", Resources.ImagesManager.Control.Menu.Export, (int) MenuFuncCode.Export ),
                    new PopMenuItem( "Menu_EditPageNumber", Resources.ImagesManager.Control.Menu.EditPageNum, (int) MenuFuncCode.EditPageNumber ),
                    new PopMenuItem( "Menu_DeleteMode", Resources.ImagesManager.Control.Menu.DeleteMode, (int) MenuFuncCode.DeleteMode )
                };

            // The menu form is a shared instance. Initial replaces its items, and the delegate
            // assigned next replaces any earlier callback before Show.
            MenuForm.Entity.Initial(data);
            MenuForm.Entity.ModalessFormResult = new ModalessFormResultDelegate(delegate(object entity, bool result)
            {
                if (result)
                {
                    // FuncCode carries the int value of MenuFuncCode given to each PopMenuItem.
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case (int)MenuFuncCode.EditPageNumber: SetPageNum(); break;
                        // Delete mode is refused when there are no results, so nothing can be
                        // ticked from an empty list.
                        case (int)MenuFuncCode.DeleteMode: if (_totalCount > 0) DeleteMode = true; break;
                        case (int)MenuFuncCode.Delete: DeleteSelected(); break;
                        case (int)MenuFuncCode.Export: Export(); break;
                    }
                }
            });
            MenuForm.Entity.Show();
        }

        private void SetPageNum()
        {
            // Lets the user type a page number. The box is modeless, so the jump happens in its
            // callback and not when this method returns.
            NumericBox numericBox = new NumericBox();
            numericBox.Title = Resources.StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            // The upper limit is the grid's page count when the box opens; with no results it can
            // be below the lower limit of 1.
            numericBox.HighLimit = _pnlList.TotalPageCount;
            numericBox.Style = TextStyle.Integer;
            numericBox.Message = String.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            // The box works in one-based page numbers, so the zero-based index is shifted here and
            // shifted back in the callback.
            numericBox.Value = _pnlList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = new ModalessFormResultDelegate(delegate(object box, bool result1)
            {
                if (result1)
                {
                    int currentPage = (int)numericBox.Value;
                    _pnlList.SetCurrentPage(currentPage - 1);
                }
            });
            numericBox.Show();
        }

        private void DeleteSelected()
        {
            // With nothing selected, Delete does nothing, not even the confirmation prompt.
            if (_selectedInfos.Count > 0)
            {
                DialogResult dr = GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("AskToDeleteSelectedItems"), Resources.StringsManager.GetString("Test_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (dr == DialogResult.OK)
                {
                    // The bulk delete takes IDs as strings, so each selected header's ID is
                    // converted in order.
                    string[] ids = new string[_selectedInfos.Count];

                    for (int i = 0; i < _selectedInfos.Count; i++)
                        ids[i] = _selectedInfos[i].ID.ToString();

                    VALDENOR.Documenting.DataAccess.QuickTestResultTableManager.DeleteResults(ids);
                    // Uses the selection size before DeleteMode below clears the list. Setting
                    // DeleteMode first would subtract zero.
                    _totalCount -= _selectedInfos.Count;

                    _pnlList.TotalItemCount = _totalCount;
                    _pnlList.Update();
                    // Leaving delete mode last clears the selection and restores the normal style
                    // on the refreshed grid.
                    DeleteMode = false;
                }
            }
        }

        private void Export()
        {
            // Export covers every result up to _totalCount, not just the current page or the
            // selection.
            DialogResult dr = GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("AskToExportItems"), Resources.StringsManager.GetString("Test_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (dr == DialogResult.OK)
            {
                // 先至 database 撈資料轉成 csv 檔放在另外的資料夾內
                Guid guid = GlobalPopupManager.ShowSplashingPopup(Resources.StringsManager.GetString("GeneratingExportData"), Resources.StringsManager.GetString("Test_Title"));

                // Writes one CSV file per result on a worker thread while the splash popup stays
                // up on the calling thread.
                System.Threading.ThreadStart ts = new System.Threading.ThreadStart(() =>
                {
                    try
                    {
                        // Loads all headers in one call, from index 0, using the form's count, and
                        // then loads each full result by ID.
                        List<DIQuickTestResultHeader> infos = QuickTestResultTableManager.LoadResults(0, _totalCount);
                        VALDENOR.Documenting.QuickTest.QuickTestResult data = null;

                        for (int i = 0; i < infos.Count; i++)
                        {
                            data = (VALDENOR.Documenting.QuickTest.QuickTestResult)QuickTestResultTableManager.Load(infos[i].ID);

                            TestExportHelper.SaveToCSVFile(data);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Signalled in finally so WaitOne returns even if loading or writing
                        // throws. An exception stops the loop, and any files already written
                        // remain.
                        _exportDataEvent.Set();
                    }
                });

                var t = new System.Threading.Thread(ts);
                t.IsBackground = true;
                t.Start();
                // Blocks the calling thread until the worker signals, so the splash closes and the
                // USB dialog opens only after CSV generation has ended.
                _exportDataEvent.WaitOne();

                GlobalPopupManager.CloseSplashingPopup(guid);

                // Offers the generated files from the quick-test temp folder for copying to USB;
                // the call returns after the dialog closes.
                ExportToUSBForm exportForm = new ExportToUSBForm(@"\Task", Core.FilePath.Profiles_QuickTestTemp, true);
                exportForm.ShowDialog();
                exportForm.Dispose();

                // Temp CSV files are removed after the USB dialog closes, whether or not the user
                // copied them.
                TestExportHelper.DeleteTempFiles();
            }
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The codes here (0, 1, 4, 5) are matched by the switch in the callback; the
            // "Task_All" entry reuses the pressure-switch image.
            List<PopMenuItem> data = new List<PopMenuItem>
            {
                new PopMenuItem("PressureGauge", Resources.ImagesManager.Instruments.DialGauge, 0),
                new PopMenuItem( String.Format("{0}(mA/V/Hart)", Resources.StringsManager.GetString("PressureTransmitter")), Resources.ImagesManager.Instruments.Transmitter, 1 ),
                new PopMenuItem( "PressureSwitch", Resources.ImagesManager.Instruments.PressureSwitch, 4 ),
                new PopMenuItem( "Task_All", Resources.ImagesManager.Instruments.PressureSwitch, 5 )
            };

            TopMenuForm.Entity.Initial(data);
            TopMenuForm.Entity.ModalessFormResult = new ModalessFormResultDelegate(delegate(object entity, bool result)
            {
                if (result)
                {
                    string category = String.Empty;

                    switch ((entity as TopMenuForm).FuncCode)
                    {
                        case 0: Documenting.DataAccess.QuickTestResultTable.ChosenCategory = InstrumentCategory.DigitalGauge; category = Resources.StringsManager.GetString("PressureGauge"); break;
                        // Codes 2 and 3 are not offered by this menu but share the transmitter
                        // case; any unknown code falls back to All.
                        case 1: case 2: case 3: Documenting.DataAccess.QuickTestResultTable.ChosenCategory = InstrumentCategory.Transmitter; category = Resources.StringsManager.GetString("PressureTransmitter"); break;
                        case 4: Documenting.DataAccess.QuickTestResultTable.ChosenCategory = InstrumentCategory.PressureSwitch; category = Resources.StringsManager.GetString("PressureSwitch"); break;
                        case 5: Documenting.DataAccess.QuickTestResultTable.ChosenCategory = InstrumentCategory.All; category = Resources.StringsManager.GetString("Task_All"); break;
                        default: Documenting.DataAccess.QuickTestResultTable.ChosenCategory = InstrumentCategory.All; category = Resources.StringsManager.GetString("Task_All"); break;
                    }

                    titleBar.Category = category;
                    // The selection is cleared and the grid rebuilt after the static filter
                    // changes, so the count and pages are read again under the new category.
                    _selectedInfos.Clear();
                    InitialPageList();
                    // Returns to the first page, since the old page index may not exist for the
                    // new count.
                    _pnlList.SetCurrentPage(0);
                }
            });

            TopMenuForm.Entity.Show();
        }

        #endregion Private Methods

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-held components only when called from Dispose(), not from a
            // finalizer, and then lets the base form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.Components.ucChoiceTitleBar();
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
            this.lblPage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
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
            this.ControlBox = false;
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

        #endregion Windows Form 設計工具產生的程式碼
    }
}

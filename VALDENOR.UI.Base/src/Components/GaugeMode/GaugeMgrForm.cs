/*
 * Shows the dial gauges stored in a loaded GaugesConfig in a paged grid, where the user can open
 * one, add one, delete several or clear the chosen one, and the config is saved after each change.
 * The constructor styles the controls, loads the profile and then builds the grid, which calls
 * back into this form to fetch page data, draw cells, report page changes and report clicks.
 * DeleteMode switches a click between marking a gauge for deletion and opening its info dialog,
 * and it also picks which menu the menu button shows. The form closes with OK when a gauge is
 * chosen or the selection is reset, and with Cancel from the back button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.Documenting.Creation;
using SelreFen.Conversion;

namespace VALDENOR.UI.Base.Components.GaugeMode
{
    public partial class GaugeMgrForm : ucForm
    {
        /// <summary>
        /// Shared by OnPaint, which fills the whole client area with it, and by the two page
        /// buttons, so they blend into the background.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// Gauges marked while in delete mode; the DeleteMode setter clears this list on every
        /// assignment, whichever way it goes.
        /// </summary>
        private List<DialGauge> _selectedInfos = new List<DialGauge>();
        private ucPageGrid<DialGauge> _pnlList = null;
        private GaugesConfig _gaugeConfig = null;

        public GaugeMgrForm()
        {
            InitializeComponent();

            SuspendLayout();
            titleBar.Title = Resources.StringsManager.GetString("PressureDialGauge");
            titleBar.Style = TitleBarStyle.Style1;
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

            // Must run before InitialPageList, which reads _gaugeConfig.GaugeList.Count to size
            // the grid.
            GaugesConfig.LoadProfile(out _gaugeConfig);

            InitialPageList();
            // Runs after InitialPageList so that _pnlList exists and the setter can apply the
            // Normal item style and redraw.
            DeleteMode = false;

            ResumeLayout(false);
        }

        private bool _deleteMode = false;
        /// <summary>
        /// Setting either value clears _selectedInfos, switches the grid's item style (selection
        /// icons in delete mode, plain otherwise) and repaints the current page.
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
                        _pnlList.ItemStyle = ListItemStyle.SelectedIcon;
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

        private void InitialPageList()
        {
            // Reuses an existing grid, so calling this again only reapplies layout, handlers and
            // the item count.
            if (_pnlList == null) _pnlList = new ucPageGrid<DialGauge>();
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
            _pnlList.OnItemClicked = new ucGenericPageGrid<DialGauge, DialGauge>.OnItemClickedHandler(item_Click);
            _pnlList.OnPageIndexChanged = new ucGenericPageGrid<DialGauge, DialGauge>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pnlList.GetPageData = new ucGenericPageGrid<DialGauge, DialGauge>.GetPageDataHandler(pnlList_GetListPageData);
            _pnlList.OnDrawItem = new ucGenericPageGrid<DialGauge, DialGauge>.OnDrawItemHandler(pnlList_DrawItem);
            // The grid derives its page count from this, so it has to be reset whenever GaugeList
            // grows or shrinks.
            _pnlList.TotalItemCount = _gaugeConfig.GaugeList.Count;
            _pnlList.Parent = this;

            // Fills the page label once at start-up, using the page index and page count the grid
            // currently reports.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        private void pnlList_DrawItem(Graphics g, DialGauge obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The top half of the cell holds the range and unit text, the bottom half holds the
            // accuracy.
            int textHeight1 = itemRect.Height / 2;

            Font font1 = new Font("Arial", 18, FontStyle.Regular);
            Font font2 = new Font("Arial", 14, FontStyle.Regular);

            Brush textBrush1 = new SolidBrush(ThemesManager.Theme.ArcFormCircleNormalClr);
            Brush textBrush2 = new SolidBrush(ThemesManager.Theme.LabelBoxActivedBackColor);

            Image instrumentImage = ImagesManager.Instruments.DialGaugeSmall;
            // The icon takes a 40 px strip on the left; both text lines start 45 px in to leave a
            // gap after it.
            GraphicsHelper.DrawImageWithDefaultColorKey(g, instrumentImage, new Rectangle(itemRect.Left, itemRect.Top + 2, 40, instrumentImage.Height), Alignment.Middle);

            // Decimals are whatever of obj.Digits is left after the integer digits of the larger
            // range bound. For example, with Lrv 0, Urv 250 and Digits 5, if Integerbits reports 3
            // then two decimals are shown; if the integer part already uses all the digits, none
            // are shown.
            int intBits = TextConverter.Integerbits((long)Math.Max(Math.Abs(obj.Urv), Math.Abs(obj.Lrv))); 
            int decimalDigit = intBits < obj.Digits ? obj.Digits - intBits : 0;

            // Produces text of the form "(Lrv~Urv)unit", with both bounds using the same number of
            // decimals.
            string s1 = string.Format("({0}~{1}){2}",
                TextConverter.Format(obj.Lrv, decimalDigit, false),
                TextConverter.Format(obj.Urv, decimalDigit, false),
                SelreFen.Application.Core.Units.GetUnitById(obj.UnitID).Name);

            g.DrawString(s1, font1, textBrush1, new Rectangle(itemRect.Left + 45, itemRect.Top, itemRect.Width - 45, textHeight1), ucGenericPageList<string, string>.MiddleLeftFormat);

            // Accuracy is always shown with two decimals, followed by "%FS", and drawn with the
            // font supplied by the grid.
            g.DrawString( string.Format("{0}%FS", TextConverter.Format(obj.Accuracy, 2, false)), textFont, textBrush2, new Rectangle(itemRect.Left + 45, itemRect.Top + textHeight1, 180, textHeight1), ucGenericPageList<string, string>.MiddleLeftFormat);

            // The fonts and brushes are created anew for every cell drawn, so they are released
            // here at the end of each call.
            font1.Dispose();
            font2.Dispose();

            textBrush1.Dispose();
            textBrush2.Dispose();
        }

        private List<DialGauge> pnlList_GetListPageData(int pageIndex)
        {
            // Page slice: start is the first item of the page, and the length is clipped to
            // between zero and ItemsPerPage. For example, with ItemsPerPage 10 and 23 gauges, page
            // 0 gets GetRange(0, 10) and page 2 gets GetRange(20, 3).
            int start = pageIndex * _pnlList.ItemsPerPage;
            int count = _gaugeConfig.GaugeList.Count - start;

            return _gaugeConfig.GaugeList.GetRange(start, count < 0 ? 0 : (count < _pnlList.ItemsPerPage ? count : _pnlList.ItemsPerPage));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // The grid's page index is zero-based but the label is one-based; an empty list shows
            // "1/1" instead of "1/0".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count );
        }

        private void item_Click(DialGauge info)
        {
            if (DeleteMode)
            {
                // In delete mode a tap toggles the gauge in or out of the selection, testing
                // membership by Id.
                if (_selectedInfos.Exists(x => { return x.Id == info.Id; }))
                    _selectedInfos.Remove(info);
                else
                    _selectedInfos.Add(info);
            }
            else
            {
                // The info dialog's result decides the outcome: Abort saves and redraws, Ignore
                // deletes this gauge, and Yes makes it the chosen gauge and closes this form.
                using (GaugeInfoForm frm = new GaugeInfoForm(CreationMode.VIEW, info))
                {
                    switch (frm.ShowDialog())
                    {
                        case DialogResult.Abort:
                            GaugesConfig.SaveProfile(_gaugeConfig);
                            this._pnlList.UpdateCurrentPage();
                            break;
                        case DialogResult.Ignore:
                            // The chosen gauge is captured as an object before removal because
                            // removing an earlier entry shifts indices. For example, with
                            // SelectedIndex 3, removing entry 1 moves the chosen gauge to index 2,
                            // and IndexOf restores that; if the removed gauge was the chosen one,
                            // IndexOf gives -1.
                            DialGauge selected = _gaugeConfig.SelectedIndex >= 0 && _gaugeConfig.SelectedIndex < _gaugeConfig.GaugeList.Count ? _gaugeConfig.GaugeList[_gaugeConfig.SelectedIndex] : null;
                            _gaugeConfig.GaugeList.Remove(info);
                            if (selected != null) _gaugeConfig.SelectedIndex = _gaugeConfig.GaugeList.IndexOf(selected);
                            GaugesConfig.SaveProfile(_gaugeConfig);
                            _pnlList.TotalItemCount = _gaugeConfig.GaugeList.Count;
                            this._pnlList.UpdateFirstPage();
                            break;
                        case DialogResult.Yes:
                            // The index is found by Id, so this gauge becomes SelectedIndex in the
                            // saved profile before the form closes with OK.
                            int id = _gaugeConfig.GaugeList.FindIndex(x => { return x.Id == info.Id; });
                            _gaugeConfig.SelectedIndex = id;
                            GaugesConfig.SaveProfile(_gaugeConfig);
                            this.DialogResult = DialogResult.OK;
                            break;
                    }
                }
            }
        }

        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Back first leaves delete mode, dropping any marked gauges; only outside delete mode
            // does it close the form with Cancel.
            if (DeleteMode)
            {
                this.SuspendLayout();
                DeleteMode = false;
                _pnlList.Update();
                this.ResumeLayout();
            }
            else
                this.DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Delete mode offers page jump and delete only; normal mode offers reset, new, page
            // jump and entering delete mode.
            List<PopMenuItem> itms = null;

            if (DeleteMode)
            {
                List<PopMenuItem> another_itms = new List<PopMenuItem> {
                    new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, (int)FuncEnum.Setpagenumber),
                    new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, (int)FuncEnum.DeletemodeDelete),
                }; itms = another_itms;
            }
            else
            {
                List<PopMenuItem> another_itms = new List<PopMenuItem> {
                    new PopMenuItem("Reset", ImagesManager.Control.Menu.Reset, (int)FuncEnum.Reset),
                    new PopMenuItem("New", ImagesManager.Control.Menu.NewTask, (int)FuncEnum.New),
                    new PopMenuItem("Menu_EditPageNumber", ImagesManager.Control.Menu.EditPageNum, (int)FuncEnum.Setpagenumber),
                    new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, (int)FuncEnum.Deletemode),
                }; itms = another_itms;
            }

            MenuForm.Entity.Initial(itms);
            // The menu reports the picked entry through FuncCode; nothing happens when the menu
            // returns false.
            MenuForm.Entity.ModalessFormResult = (obj, result) =>
            {
                if (result)
                {
                    switch ((obj as MenuForm).FuncCode)
                    {
                        case (int)FuncEnum.Reset:
                            Reset();
                            break;
                        case (int)FuncEnum.New:
                            AddItem();
                            break;
                        case (int)FuncEnum.Setpagenumber:
                            SetPageNum();
                            break;
                        case (int)FuncEnum.Deletemode:
                            // Delete mode is entered only if there is at least one gauge.
                            if (_gaugeConfig.GaugeList.Count > 0) DeleteMode = true;
                            break;
                        case (int)FuncEnum.DeletemodeDelete:
                            DeleteSelected();
                            break;
                    }
                }
            };

            MenuForm.Entity.Show();
        }

        /// <summary>
        /// SelectedIndex -1 means no gauge is chosen; the form then closes with OK, the same result
        /// as picking a gauge.
        /// </summary>
        private void Reset()
        {
            _gaugeConfig.SelectedIndex = -1;
            GaugesConfig.SaveProfile(_gaugeConfig);
            DialogResult = DialogResult.OK;
        }
        
        private void AddItem()
        {
            // At most 20 gauges are stored; at 20 or more, only an error message is shown.
            if (_gaugeConfig.GaugeList.Count >= 20)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_ReachedLimit"), StringsManager.GetString("PressureDialGauge"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                using (GaugeInfoForm frm = new GaugeInfoForm(CreationMode.NEW, null))
                {
                    if (DialogResult.OK == frm.ShowDialog())
                    {
                        // A gauge is added only when the dialog returns OK and supplies a gauge;
                        // it is appended to the end, and the view returns to the first page.
                        if (frm.RefGauge != null)
                        {
                            _gaugeConfig.GaugeList.Add(frm.RefGauge);
                            GaugesConfig.SaveProfile(_gaugeConfig);

                            _pnlList.TotalItemCount = _gaugeConfig.GaugeList.Count;
                            _pnlList.UpdateFirstPage();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The box shows pages from 1 and the grid counts from 0, so entering 3 sets page index 2;
        /// the upper limit is the grid's current page count.
        /// </summary>
        private void SetPageNum()
        {
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pnlList.TotalPageCount;
            numericBox.Style = TextStyle.Integer;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pnlList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = (box, result1) =>
            {
                if (result1)
                {
                    int pageNum = (int)numericBox.Value;
                    _pnlList.SetCurrentPage(pageNum - 1);
                }
            };

            numericBox.Show();
        }

        /// <summary>
        /// Needs at least one marked gauge and a confirmed prompt. Chosen-gauge tracking works as
        /// in item_Click, and leaving delete mode comes last because the setter empties
        /// _selectedInfos.
        /// </summary>
        private void DeleteSelected()
        {
            if (_selectedInfos.Count > 0)
            {
                if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("AskToDeleteSelectedItems"), Resources.StringsManager.GetString("PressureDialGauge"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    DialGauge selected = _gaugeConfig.SelectedIndex >= 0 && _gaugeConfig.SelectedIndex < _gaugeConfig.GaugeList.Count ? _gaugeConfig.GaugeList[_gaugeConfig.SelectedIndex] : null;
                    foreach (DialGauge info in _selectedInfos)
                    {
                        _gaugeConfig.GaugeList.Remove(info);
                    }
                    if (selected != null) _gaugeConfig.SelectedIndex = _gaugeConfig.GaugeList.IndexOf(selected);
                    GaugesConfig.SaveProfile(_gaugeConfig);

                    _pnlList.TotalItemCount = _gaugeConfig.GaugeList.Count;
                    _pnlList.UpdateFirstPage();

                    DeleteMode = false;
                }
            }
        }

        #region Title Control
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The control-center hook is static and may be unset, so it is checked before calling.
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}

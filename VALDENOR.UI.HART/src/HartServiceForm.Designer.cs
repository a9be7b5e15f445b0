using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using VALDENOR.Windows.Forms;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.FieldBus.HART;
using VALDENOR.Core;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.HART.Service;
using HartService = VALDENOR.Module.Electricity.Hart.HartService;

namespace VALDENOR.UI.HART
{
    public partial class HartServiceForm : ucModalessForm
    {
        #region Controls

        private UI.Components.ucTitleBar titleBar;
        private ucIconButton btnPage;
        private ucIconButton btnPagePrev;
        private ucIconButton btnPageNext;

        #endregion

        #region Declare

        private IContainer components = null;
        private ucPageList<HartItemInfo> _pageList = null;
        private List<HartItemInfo> _items = new List<HartItemInfo>();
        private Image _background = ImagesManager.MainScreen.FullBackground;

        #endregion

        #region Constructor

        public HartServiceForm(HartMenu menu)
        {
            InitializeComponent();

            this.SuspendLayout();

            //titleBar
            this.titleBar.Title = StringsManager.GetString(StringKeys.HART_Service);
            this.titleBar.Style = UI.Components.TitleBarStyle.Goback;
            this.titleBar.Tapped += titleBar_Tapped;

            //button
            btnPage.BackgroundImage = _background;
            btnPage.IsUseLocationDrawBackbmp = true;

            btnPagePrev.BackgroundImage = _background;
            btnPagePrev.IsUseLocationDrawBackbmp = true;
            btnPagePrev.Image = ImagesManager.General.LeftArrow;

            btnPageNext.BackgroundImage = _background;
            btnPageNext.IsUseLocationDrawBackbmp = true;
            btnPageNext.Image = ImagesManager.General.RightArrow;
            //Create Items
            InitialItems(menu);

            //Cerate List
            InitialPageList();

            btnPage.Visible = btnPagePrev.Visible = btnPageNext.Visible = _pageList.TotalPageCount > 1;
            this.ResumeLayout(false);
        }

        #endregion

        #region Create Controls

        /// <summary>
        /// 初始化Items
        /// </summary>
        private void InitialItems(HartMenu menu)
        {
            //Stop Worker
            HartService.Entity.AsyncWorker.ClearList();

            foreach (HartMenu subMenu in menu.ChildMenuList)
            {
                HartItemInfo item = new HartItemInfo(subMenu.Name, subMenu.Label, true);
                item.Tag = subMenu;
                _items.Add(item);
            }
        }

        /// <summary>
        /// 页面列表
        /// </summary>
        private void InitialPageList()
        {
            if (null == _pageList)
                _pageList = new ucPageList<HartItemInfo>();

            _pageList.BackColor = ThemesManager.Theme.FullScreenBackColor;
            _pageList.FirstBorder = true;
            _pageList.RowHeight = 80;
            _pageList.RowsPerPage = 6;
            _pageList.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.UnSelectable;
            _pageList.Location = new Point(150, 160);
            _pageList.Size = new Size(500, 480);

            _pageList.OnItemClicked = item_Click;
            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;

            _pageList.TotalItemCount = _items.Count;
            _pageList.Parent = this;

            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        /// <summary>
        /// 用于在HART访问需要特殊处理
        /// </summary>
        /// <param name="g"></param>
        /// <param name="obj"></param>
        /// <param name="itemRect"></param>
        /// <param name="textFont"></param>
        /// <param name="secondtextFont"></param>
        /// <param name="textBrush"></param>
        private void pnlList_DrawItem(Graphics g, HartItemInfo obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {
            string translateKey = string.Format("HART_{0}", obj.Label.Trim());
            string text = StringsManager.GetString(translateKey);
            HartUIHelper.DrawNormalItem(g, itemRect, text, null, null, null, true, false,
                                                (itemRect.Bottom <= _pageList.Height - itemRect.Height));
        }

        private List<HartItemInfo> pnlList_GetListPageData(int pageIndex)
        {
            int count = this._items.Count - pageIndex * _pageList.RowsPerPage;
            List<HartItemInfo> range = this._items.GetRange(pageIndex * _pageList.RowsPerPage, count < 0 ? 0 : count < _pageList.RowsPerPage ? count : _pageList.RowsPerPage);
            return range;
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            btnPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        #endregion

        #region Click

        private void item_Click(HartItemInfo info)
        {
            HartMenu subMenu = (HartMenu)info.Tag;
            if (null == subMenu)
            {
                Sound.Error();
                return;
            }

            string name = subMenu.Name;

            if (name.Equals("LoopTest", StringComparison.CurrentCultureIgnoreCase))
            {
                //回路测试
                if (HartService.Entity.HART.OnlineHartDDDevice.PollingAddress == 0)
                {
                    DATrimForm service = new DATrimForm(StringsManager.GetString(StringKeys.HART_Loop_Test),
                                                        Service.DAType.Loop_Test);
                    service.Show();
                }
                else
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(StringKeys.HART_Without0Address),
                               StringsManager.GetString(StringKeys.Warning), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else if (name.Equals("DATrim", StringComparison.CurrentCultureIgnoreCase))
            {
                if (HartService.Entity.HART.OnlineHartDDDevice.PollingAddress == 0)
                {
                    DATrimSelectForm datrimService = new DATrimSelectForm();
                    datrimService.Show();
                }
                else
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(StringKeys.HART_Without0Address),
                                   StringsManager.GetString(StringKeys.Warning), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                if (name.Equals("PressureZero", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!HartService.Entity.HART.OnlineHartDDDevice.IsTemperatureHart)
                    {
                        #region 零轨迹

                        if (HartService.Entity.HART.OnlineHartDDDevice == null)
                            return;

                        Guid id = GlobalPopupManager.ShowSplashingPopup(
                                StringsManager.GetString(StringKeys.HART_Initial_Sensor_Trim_Proceed),
                                StringsManager.GetString(StringKeys.HART_Initial_Sensor_Trim_Proceed_Title));

                        string[] sensorTrim;
                        float commonTrimValue;
                        Param currentReading;
                        int readingDot;
                        Exception exce;
                        bool isSucceed = HartUIHelper.ReadingSensorInfo(Service.TrimType.Zero_Trim,
                                                                    out commonTrimValue, out sensorTrim,
                                                                    out currentReading, out readingDot, out exce);

                        GlobalPopupManager.CloseSplashingPopup(id);

                        if (isSucceed)
                        {
                            Service.SensorTrimForm form = new Service.SensorTrimForm(
                                                StringsManager.GetString(StringKeys.HART_Pressure_Zero),
                                                Service.TrimType.Zero_Trim,
                                                commonTrimValue, sensorTrim, currentReading, readingDot);
                            form.Show();
                        }
                        else if (null != exce)
                        {
                            Sound.Error();
                            if (exce is HartException)
                            {
                                HartException hartExce = (HartException)exce;

                                string key = "HART_Error_" + hartExce.Error.Message;
                                string exceText = StringsManager.GetString(key);
                                exceText = !string.IsNullOrEmpty(exceText) && key != exceText ? exceText : hartExce.Error.Message;
                                GlobalPopupManager.ShowMessagePopup(exceText,
                                                                    StringsManager.GetString("HART_Error_" + Convert.ToInt32(hartExce.Error.ErrorCode).ToString()),
                                                                    MessageBoxButtons.OK, hartExce.Error.IsWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
                            }
                            else
                            {
                                GlobalPopupManager.ShowMessagePopup(exce.Message, exce.GetType().ToString(),
                                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        #endregion
                    }
                }
                else if (name.Equals("ReRange", StringComparison.CurrentCultureIgnoreCase))
                {
                    // 设置量程
                    Service.ReRangeSelectForm reRangeService = new Service.ReRangeSelectForm();
                    reRangeService.Show();
                }
                else if (name.Equals("SensorTrim", StringComparison.CurrentCultureIgnoreCase))
                {
                    //启动传感器微调
                    if (HartService.Entity.HART.OnlineHartDDDevice.IsTemperatureHart)
                    {
                        HartMenu menu2 = HartMenu.FindChildMenu("SensorTrim", HartService.Entity.HART.OnlineHartDDDevice.Menu);
                        if (null != menu2 && null != menu2.ChildMenuList && 0 < menu2.ChildMenuList.Count)
                        {
                            Service.SensorTrimSelectForm form = new Service.SensorTrimSelectForm(menu2);
                            form.Show();
                        }
                    }
                    else
                    {
                        HartMenu menu = HartMenu.FindChildMenu("ServiceMenu",
                                                            HartService.Entity.HART.OnlineHartDDDevice.Menu);
                        menu = HartMenu.FindChildMenu("SensorTrim", menu);
                        Service.SensorTrimSelectForm form = new Service.SensorTrimSelectForm(menu);
                        form.Show();
                    }
                }
            }
        }

        private void btnPagePrev_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnPageNext_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            UI.Components.NumericBox numericBox = new UI.Components.NumericBox();
            numericBox.Title = StringsManager.GetString(StringKeys.PageNumber);
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pageList.TotalPageCount;
            numericBox.Style = TextStyle.Integer;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pageList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    int pageNum = (int)numericBox.Value;
                    _pageList.SetCurrentPage(pageNum - 1);
                }
            };
            numericBox.Show();
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            this.Close();

            if (ModalessFormResult != null)
                ModalessFormResult(this, false);
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImageWithDefaultColorKey(_background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            titleBar = new UI.Components.ucTitleBar();
            btnPage = new ucIconButton();
            btnPagePrev = new ucIconButton();
            btnPageNext = new ucIconButton();
            SuspendLayout();
            // 
            // titleBar
            // 
            titleBar.Location = new System.Drawing.Point(0, 0);
            titleBar.Name = "titleBar";
            titleBar.TabIndex = 0;
            titleBar.Title = "";
            // 
            // btnPage
            // 
            btnPage.Location = new System.Drawing.Point(0, 654);
            btnPage.Name = "btnPage";
            btnPage.Size = new System.Drawing.Size(800, 146);
            btnPage.TabIndex = 18;
            btnPage.TransParent = false;
            btnPage.Tapped += new EventHandler(btnPage_Tapped);
            // 
            // btnPagePrev
            // 
            btnPagePrev.Location = new System.Drawing.Point(0, 150);
            btnPagePrev.Name = "btnPagePrev";
            btnPagePrev.Size = new System.Drawing.Size(120, 500);
            btnPagePrev.TabIndex = 19;
            btnPagePrev.TransParent = false;
            btnPagePrev.Tapped += new EventHandler(btnPagePrev_Tapped);
            // 
            // btnPageNext
            // 
            btnPageNext.Location = new System.Drawing.Point(680, 150);
            btnPageNext.Name = "btnPageNext";
            btnPageNext.Size = new System.Drawing.Size(120, 500);
            btnPageNext.TabIndex = 20;
            btnPageNext.TransParent = false;
            btnPageNext.Tapped += new EventHandler(btnPageNext_Tapped);
            // 
            // HartServiceForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(800, 800);
            Controls.Add(btnPageNext);
            Controls.Add(btnPagePrev);
            Controls.Add(btnPage);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "HartServiceForm";
            Text = "HartServiceForm";
            ResumeLayout(false);

        }

        #endregion

    }
}

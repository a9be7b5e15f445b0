/*
 * Shows a paged menu of sensor trim actions for the online HART device and starts whichever one is
 * tapped. The constructor fills _items before it builds the page list, because the list's
 * TotalItemCount is taken from _items.Count only once, at that point. For temperature devices the
 * items come from the given menu's children. For other devices they come from device parameters
 * looked up by fixed names. The page list pulls each page as a slice of _items and draws rows
 * through HartUIHelper. A tap first checks for a device, then dispatches on the item name: to a
 * sensor trim screen after reading sensor data, or to a confirmed restore write command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Core;
using VALDENOR.Module.Electricity.HartHelper;

namespace VALDENOR.UI.HART.Service
{
    public class SensorTrimSelectForm : ucModalessForm
    {
        /// <summary>
        /// The same image is painted as the form background in OnPaint and is also given to all
        /// three page buttons as their background.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.FullBackground;
        /// <summary>
        /// Created in InitialPageList; an existing instance is reused and reconfigured rather than
        /// replaced.
        /// </summary>
        private ucPageList<HartItemInfo> _pageList = null;
        /// <summary>
        /// Filled once by InitialItems and never changed afterwards; pnlList_GetListPageData serves
        /// page slices from it by index.
        /// </summary>
        private List<HartItemInfo> _items = new List<HartItemInfo>();

        public SensorTrimSelectForm(HartMenu menu)
        {
            // The designer controls must exist before the constructor sets their titles, images
            // and handlers below; SuspendLayout and ResumeLayout(false) batch these changes into
            // one layout pass.
            InitializeComponent();
            SuspendLayout();

            titleBar.Title = StringsManager.GetString("HART_Sensor_Trim");
            titleBar.Style = TitleBarStyle.None;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnPage.BackgroundImage = _background;
            btnPage.IsUseLocationDrawBackbmp = true;
            btnPagePrev.BackgroundImage = _background;
            btnPagePrev.IsUseLocationDrawBackbmp = true;
            btnPagePrev.Image = ImagesManager.General.LeftArrow;
            btnPageNext.BackgroundImage = _background;
            btnPageNext.IsUseLocationDrawBackbmp = true;
            btnPageNext.Image = ImagesManager.General.RightArrow;
            // Order matters: InitialPageList reads _items.Count, so items added after it would not
            // be counted or paged.
            InitialItems(menu);
            InitialPageList();
            // When the whole list fits on one page, the previous, next and page-number buttons are
            // hidden.
            btnPageNext.Visible = btnPagePrev.Visible = btnPage.Visible = _pageList.TotalPageCount > 1;
            ResumeLayout(false);
        }

        // 显示菜单项
        private void InitialItems(HartMenu menu)
        {
            // Temperature devices copy every child menu's Name and Label unchanged, so item_Click
            // has to recognise those DD names. Other devices get at most four items, in the order
            // restore, low, high, single, and only for parameters that FindParam returns. The list
            // can end up empty.
            if (HartService.Entity.HART.OnlineHartDDDevice.IsTemperatureHart)
            {
                foreach (HartMenu childMenuInfo in menu.ChildMenuList)
                {
                    HartItemInfo item = new HartItemInfo(
                        childMenuInfo.Name, childMenuInfo.Label, false);
                    _items.Add(item);
                }
            }
            else
            {
                Param p = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SensorTrimRestore");
                Param lowTrim = HartService.Entity.HART.OnlineHartDDDevice.FindParam("LowTrimPoint");
                Param highTrim = HartService.Entity.HART.OnlineHartDDDevice.FindParam("HighTrimPoint");
                Param singleTrim = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SingleTrimPoint");
                if (p != null)
                {
                    // For non-temperature items the label is a fixed resource-style key.
                    // pnlList_DrawItem and the click handlers pass it through HartUtils.GetDDLabel
                    // to get display text.
                    HartItemInfo item = new HartItemInfo(p.Name, "Factory_Reset", false);
                    _items.Add(item);
                }
                // Low and high trim are added only as a pair. If the device has just one of the
                // two parameters, neither item appears.
                if (lowTrim != null && highTrim != null)
                {
                    HartItemInfo lowTrimInfo = new HartItemInfo(lowTrim.Name, "Low_Trim", false);
                    HartItemInfo highTrimInfo = new HartItemInfo(highTrim.Name, "High_Trim", false);
                    _items.AddRange(new HartItemInfo[] { lowTrimInfo, highTrimInfo });
                }
                if (singleTrim != null)
                {
                    HartItemInfo item = new HartItemInfo(singleTrim.Name, "Single_Trim", false);
                    _items.Add(item);
                }
            }
        }

        // 初始化页式列表
        private void InitialPageList()
        {
            // Guarded creation lets this method be called again without adding a second list
            // control.
            if (_pageList == null) _pageList = new ucPageList<HartItemInfo>();
            _pageList.BackColor = ThemesManager.Theme.FullScreenBackColor;
            _pageList.FirstBorder = true;
            // Six rows of 80 pixels fill exactly the 480-pixel list height set below.
            _pageList.RowHeight = 80;
            _pageList.RowsPerPage = 6;
            _pageList.ItemStyle = ListItemStyle.Blue;
            _pageList.Location = new Point(150, 160);
            _pageList.Size = new Size(500, 480);
            // The page list calls back into this form: GetPageData fetches the rows of a page,
            // OnDrawItem paints each row, OnItemClicked dispatches a tap, and OnPageIndexChanged
            // refreshes the page label.
            _pageList.OnItemClicked = new ucGenericPageList<HartItemInfo, HartItemInfo>.OnItemClickedHandler(item_Click);
            _pageList.OnPageIndexChanged = new ucGenericPageList<HartItemInfo, HartItemInfo>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pageList.GetPageData = new ucGenericPageList<HartItemInfo, HartItemInfo>.GetDataHandler(pnlList_GetListPageData);
            _pageList.OnDrawItem = new ucGenericPageList<HartItemInfo, HartItemInfo>.OnDrawItemHandler(pnlList_DrawItem);
            // The count is fixed here; later changes to _items would not reach the list.
            _pageList.TotalItemCount = _items.Count;
            _pageList.Parent = this;
            // Called directly so the page label is correct from the start. For example, page index
            // 0 of 2 reads "1/2".
            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        // 绘制项
        private void pnlList_DrawItem(Graphics g, HartItemInfo obj, Rectangle itemRect,
            Font textFont, Font secondtextFont, Brush textBrush)
        {
            // Labels are trimmed before the DD label lookup, so surrounding whitespace from the
            // menu or device data does not affect the lookup.
            string strTitle = HartUtils.GetDDLabel(obj.Label.Trim());
            // The final flag is true only when the row's bottom edge lies at least one row height
            // above the list's bottom. With 80-pixel rows in a 480-pixel list, rows ending at 80
            // to 400 pass true and the row ending at 480 passes false.
            HartUIHelper.DrawNormalItem(g, itemRect, strTitle, null, null, null, true, false, itemRect.Bottom <= _pageList.Height - itemRect.Height);
        }

        // 得到分页列表数据
        private List<HartItemInfo> pnlList_GetListPageData(int pageIndex)
        {
            // Worked example with 8 items and 6 rows per page. Page 0: itemCount 0, left 8, which
            // is capped to 6, so GetRange(0, 6). Page 1: itemCount 6, left 2, so GetRange(6, 2). A
            // negative remainder is clamped to a count of 0.
            int itemCount = pageIndex * _pageList.RowsPerPage;
            int leftItemCount = _items.Count - itemCount;
            return _items.GetRange(pageIndex * _pageList.RowsPerPage, leftItemCount > _pageList.RowsPerPage ? _pageList.RowsPerPage : (leftItemCount < 0 ? 0 : leftItemCount));
        }

        // 页码改变
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Page numbers are shown 1-based. A page count of 0, as for an empty list, is
            // displayed as 1, so the label reads "1/1".
            btnPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }
        
        // 点击列表项
        private void item_Click(HartItemInfo obj)
        {
            // If this check fails, nothing is trimmed. The user is asked to reconnect, device
            // polling and HART reading are restarted, and the tap is dropped.
            HartUniversalDevice device = HartService.Entity.HART.OnlineHartDDDevice;
            if (device == null ||
                !device.IdentifierInfo.IsEqual(HartService.Entity.HART.OnlineHartDDDevice.IdentifierInfo))
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("SDC_Device_Reconnect_Message"),
                    StringsManager.GetString("SDC_Device_Reconnect_Title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                HartService.Entity.StartToPollDevice();
                HartService.Entity.StartToReadHart();
                return;
            }

            // Names are compared case-insensitively. On temperature devices, a name without a
            // suffix or ending in "01" targets the first sensor. A name ending in "02" proceeds
            // only when IsSecondSensorEnable is true; otherwise a warning is shown. A name that
            // matches no branch does nothing.
            if (HartService.Entity.HART.OnlineHartDDDevice.IsTemperatureHart)
            {
                if (obj.Name.Equals("SensorTrimSinglePoint", StringComparison.InvariantCultureIgnoreCase)
                    || obj.Name.Equals("SensorTrimSinglePoint01", StringComparison.InvariantCultureIgnoreCase))
                    GotoSensorTrim(TrimType.SinglePoint_Sensor01, obj.Label);

                else if (obj.Name.Equals("SensorTrimSinglePoint02", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (HartService.Entity.HART.OnlineHartDDDevice.IsSecondSensorEnable)
                        GotoSensorTrim(TrimType.SinglePoint_Sensor02, obj.Label);
                    else MessageSensor02NotOnline();
                }


                else if (obj.Name.Equals("SensorUpperTrimPoint", StringComparison.InvariantCultureIgnoreCase)
                    || obj.Name.Equals("SensorUpperTrimPoint01", StringComparison.InvariantCultureIgnoreCase))
                    GotoSensorTrim(TrimType.High_Trim, obj.Label);

                else if (obj.Name.Equals("SensorLowerTrimPoint", StringComparison.InvariantCultureIgnoreCase)
                    || obj.Name.Equals("SensorLowerTrimPoint01", StringComparison.InvariantCultureIgnoreCase))
                    GotoSensorTrim(TrimType.Low_Trim, obj.Label);

                else if (obj.Name.Equals("SensorUpperTrimPoint02", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (HartService.Entity.HART.OnlineHartDDDevice.IsSecondSensorEnable)
                        GotoSensorTrim(TrimType.High_Sensor02Trim, obj.Label);
                    else
                        MessageSensor02NotOnline();
                }
                else if (obj.Name.Equals("SensorLowerTrimPoint02", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (HartService.Entity.HART.OnlineHartDDDevice.IsSecondSensorEnable)
                        GotoSensorTrim(TrimType.Low_Sensor02Trim, obj.Label);
                    else
                        MessageSensor02NotOnline();
                }
                else
                {
                    // Names that are not trim points fall through to the restore handlers and the
                    // generic low/high trim handlers. The restore handlers ignore their sender
                    // argument.
                    if (obj.Name.Equals("SensorTrimRestore", StringComparison.InvariantCultureIgnoreCase))
                        lstTrimReset_Click(obj, EventArgs.Empty);
                    else if (obj.Name.Equals("SensorTrimRestore01", StringComparison.InvariantCultureIgnoreCase))
                        lstTrimReset01_Click(obj, EventArgs.Empty);
                    else if (obj.Name.Equals("SensorTrimRestore02", StringComparison.InvariantCultureIgnoreCase))
                        lstTrimReset02_Click(obj, EventArgs.Empty);
                    else if (obj.Name.Equals("LowTrimPoint", StringComparison.InvariantCultureIgnoreCase))
                        lstLowTrim_Click(obj.Label, EventArgs.Empty);
                    else if (obj.Name.Equals("HighTrimPoint", StringComparison.InvariantCultureIgnoreCase))
                        lstHighTrim_Click(obj.Label, EventArgs.Empty);
                }
            }
            else
            {
                // These names match the parameter names InitialItems looked up, so every item
                // built for a non-temperature device reaches exactly one handler.
                if (obj.Name.Equals("SensorTrimRestore", StringComparison.InvariantCultureIgnoreCase))
                    lstTrimReset_Click(this, EventArgs.Empty);
                else if (obj.Name.Equals("LowTrimPoint", StringComparison.InvariantCultureIgnoreCase))
                    lstLowTrim_Click(obj.Label, EventArgs.Empty);
                else if (obj.Name.Equals("HighTrimPoint", StringComparison.InvariantCultureIgnoreCase))
                    lstHighTrim_Click(obj.Label, EventArgs.Empty);
                else if (obj.Name.Equals("SingleTrimPoint", StringComparison.InvariantCultureIgnoreCase))
                    lstSingleTrim_Click(obj.Label, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Acts only for temperature devices; otherwise the call does nothing. It is only reached
        /// from the temperature branch of item_Click.
        /// </summary>
        private void GotoSensorTrim(TrimType type, string label)
        {
            if (HartService.Entity.HART.OnlineHartDDDevice.IsTemperatureHart)
            {
                ShowSensorTrimForm(HartUtils.GetDDLabel(label.Trim()), type);
            }
        }

        /// <summary>
        /// The warning popup uses this form's title as its caption.
        /// </summary>
        private void MessageSensor02NotOnline()
        {
            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("HART_Msg_Sensor02NotOnline"),
                   this.Title, MessageBoxButtons.OK,
                   MessageBoxIcon.Warning);


        }

        /// <summary>
        /// The trim type is fixed per handler; only the displayed title comes from the item label.
        /// </summary>
        private void lstLowTrim_Click(string label, EventArgs e)
        {
            ShowSensorTrimForm(HartUtils.GetDDLabel(label.Trim()), TrimType.Low_Trim);
        }

        private void lstHighTrim_Click(string label, EventArgs e)
        {
            ShowSensorTrimForm(HartUtils.GetDDLabel(label.Trim()), TrimType.High_Trim);
        }

        private void lstSingleTrim_Click(string label, EventArgs e)
        {
            ShowSensorTrimForm(HartUtils.GetDDLabel(label.Trim()), TrimType.Single_Trim);
        }

        /// <summary>
        /// The parameter is looked up again when tapped rather than taken from the item. If it is
        /// missing or has no write command, nothing happens. After the user confirms, the write
        /// command is sent with its own request data. Success is silent. On failure the popup shows
        /// GetErrorMessage's text, or the response code description when that text is empty. The
        /// icon is Information for Warning-class responses and Warning for all others.
        /// </summary>
        private void lstTrimReset_Click(object sender, EventArgs e)
        {
            Param p = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SensorTrimRestore");
            if (p != null && p.WriteCommand != null)
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("HART_Confirm"),
                     HartUtils.GetDDLabel(p.Label),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    HartError error = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(
                        p.WriteCommand, p.WriteCommand.GetRequestData());
                    if (!error.IsNoError)
                    {
                        ResponseCode response;

                        response = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(
                            error, p.WriteCommand);
                        string errorMsg = HartUtils.GetErrorMessage(
                            HartService.Entity.HART.OnlineHartDDDevice, error, p.WriteCommand);
                        GlobalPopupManager.ShowMessagePopup((string.IsNullOrEmpty(errorMsg) ? response.Description : errorMsg),
                            StringsManager.GetString("HART"),
                            MessageBoxButtons.OK,
                            response.CodeType == ResponseCodeClass.Warning ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as lstTrimReset_Click, applied to the first sensor's restore parameter.
        /// </summary>
        private void lstTrimReset01_Click(object sender, EventArgs e)
        {
            Param p = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SensorTrimRestore01");
            if (p != null && p.WriteCommand != null)
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("HART_Confirm"),
                     HartUtils.GetDDLabel(p.Label),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    HartError error = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(
                        p.WriteCommand, p.WriteCommand.GetRequestData());
                    if (!error.IsNoError)
                    {
                        ResponseCode response;

                        response = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(
                            error, p.WriteCommand);
                        string errorMsg = HartUtils.GetErrorMessage(
                            HartService.Entity.HART.OnlineHartDDDevice, error, p.WriteCommand);
                        GlobalPopupManager.ShowMessagePopup((string.IsNullOrEmpty(errorMsg) ? response.Description : errorMsg),
                            StringsManager.GetString("HART"),
                            MessageBoxButtons.OK,
                            response.CodeType == ResponseCodeClass.Warning ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as lstTrimReset_Click, applied to the second sensor's restore parameter. It is
        /// reached only through the temperature branch.
        /// </summary>
        private void lstTrimReset02_Click(object sender, EventArgs e)
        {
            Param p = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SensorTrimRestore02");
            if (p != null && p.WriteCommand != null)
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("HART_Confirm"),
                     HartUtils.GetDDLabel(p.Label),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    HartError error = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(
                        p.WriteCommand, p.WriteCommand.GetRequestData());
                    if (!error.IsNoError)
                    {
                        ResponseCode response;

                        response = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(
                            error, p.WriteCommand);
                        string errorMsg = HartUtils.GetErrorMessage(
                            HartService.Entity.HART.OnlineHartDDDevice, error, p.WriteCommand);
                        GlobalPopupManager.ShowMessagePopup((string.IsNullOrEmpty(errorMsg) ? response.Description : errorMsg),
                            StringsManager.GetString("HART"),
                            MessageBoxButtons.OK,
                            response.CodeType == ResponseCodeClass.Warning ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                    }
                }
            }
        }

        // 显示进行传感器校准界面
        private void ShowSensorTrimForm(string title, TrimType type)
        {
            // Returns silently when no device is online; no splash or error is shown.
            if (HartService.Entity.HART.OnlineHartDDDevice == null) return;

            // A splash popup stays up during the blocking sensor read. The key it returns is
            // needed to close that exact popup afterwards.
            Guid tipKey = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("HART_Initial_Sensor_Trim_Proceed"), 
                 StringsManager.GetString("HART_Initial_Sensor_Trim_Proceed_Title"));

            float measurement;
            string[] units;
            Param unit;
            int decimalDigits;
            Exception error;

            bool result;
            {
                // Reads the current measurement, unit choices, unit parameter and decimal digits
                // that SensorTrimForm needs for the given trim type. On failure the reason comes
                // back in error.
                result = HartUIHelper.ReadingSensorInfo(
                    type, out measurement, out units, out unit, out decimalDigits, out error);
            }

            // Closed before either branch below, so the splash never stays on top of the trim form
            // or an error popup.
            GlobalPopupManager.CloseSplashingPopup(tipKey);

            if (result)
            {
                // The trim form is opened modelessly with Show, and this menu stays open
                // underneath it.
                SensorTrimForm form = new SensorTrimForm(title, type, measurement, units, unit, decimalDigits);
                form.Show();
            }
            else
            {
                // A failed read with no exception shows nothing to the user.
                if (error != null)
                {
                    Sound.Error();
                    if (error is HartException)
                    {
                        HartException hartE = (HartException)error;
                        // The message is looked up as a string resource keyed "HART_Error_" plus
                        // the raw error message. If the lookup returns empty, or returns the key
                        // itself, the raw message is shown instead. For example, a message "Busy"
                        // looks up "HART_Error_Busy" and falls back to "Busy".
                        string errorMsg = "HART_Error_" + hartE.Error.Message;
                        string message = StringsManager.GetString(errorMsg);
                        message = string.IsNullOrEmpty(message) || errorMsg == message ? hartE.Error.Message : message;
                        // The caption comes from a separate resource keyed by the numeric error
                        // code. The icon is Warning when the error is flagged as a warning and
                        // Information otherwise.
                        GlobalPopupManager.ShowMessagePopup(
                            message,
                            StringsManager.GetString("HART_Error_" + Convert.ToInt32(hartE.Error.ErrorCode).ToString()),
                            MessageBoxButtons.OK,
                            hartE.Error.IsWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Any non-HART exception is shown with its message as the text and its
                        // type name as the caption.
                        GlobalPopupManager.ShowMessagePopup(
                             error.Message,
                             error.GetType().ToString(),
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Information);
                    }
                }
            }
        }

        #region 控件事件处理

        // 向上翻页
        private void btnPagePrev_Tapped(object sender, EventArgs e)
        {
            // Steps one page back. Bounds handling is left to the page list's SetCurrentPage.
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        // 向下翻页
        private void btnPageNext_Tapped(object sender, EventArgs e)
        {
            // Steps one page forward, leaving the upper bound to SetCurrentPage.
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        // 跳页
        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // Opens a numeric entry limited to 1 through the page count, starting at the current
            // page shown 1-based. For example, with 3 pages it shows "(1~3)".
            NumericBox numericBox = new NumericBox();
            numericBox.Title = StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pageList.TotalPageCount;
            numericBox.Style = TextStyle.Integer;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pageList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = delegate(object entity, bool result)
            {
                // Only a confirmed entry moves the list; the 1-based number is turned back into a
                // 0-based index.
                if (result)
                {
                    int page = (int)numericBox.Value;
                    _pageList.SetCurrentPage(page - 1);
                }
            };
            numericBox.Show();
        }

        // 标题栏点击事件
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The title bar acts as a back button: it closes the form, then tells any listener the
            // form ended with a false result.
            Close();
            if (ModalessFormResult != null) ModalessFormResult(this, false);
        }

        #endregion //控件事件处理

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the shared background over the whole client area, passing Black to the
            // color-key drawing helper, before ArcForm.Entity.DrawAllBmp runs.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        private ucTitleBar titleBar;
        private ucIconButton btnPageNext;
        private ucIconButton btnPagePrev;
        private ucIconButton btnPage;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Disposes the designer components container only on explicit disposal; the base class
        /// handles everything else.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        // <summary>
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        // </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnPageNext = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnPagePrev = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnPage = new VALDENOR.Windows.Controls.ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnPageNext
            // 
            this.btnPageNext.Location = new System.Drawing.Point(680, 150);
            this.btnPageNext.Name = "btnPageNext";
            this.btnPageNext.Size = new System.Drawing.Size(120, 500);
            this.btnPageNext.TabIndex = 21;
            this.btnPageNext.TransParent = false;
            this.btnPageNext.Tapped += new System.EventHandler(this.btnPageNext_Tapped);
            // 
            // btnPagePrev
            // 
            this.btnPagePrev.Location = new System.Drawing.Point(0, 150);
            this.btnPagePrev.Name = "btnPagePrev";
            this.btnPagePrev.Size = new System.Drawing.Size(120, 500);
            this.btnPagePrev.TabIndex = 22;
            this.btnPagePrev.TransParent = false;
            this.btnPagePrev.Tapped += new System.EventHandler(this.btnPagePrev_Tapped);
            // 
            // btnPage
            // 
            this.btnPage.Location = new System.Drawing.Point(0, 654);
            this.btnPage.Name = "btnPage";
            this.btnPage.Size = new System.Drawing.Size(800, 146);
            this.btnPage.TabIndex = 23;
            this.btnPage.TransParent = false;
            this.btnPage.Tapped += new System.EventHandler(this.btnPage_Tapped);
            // 
            // SensorTrimSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnPage);
            this.Controls.Add(this.btnPagePrev);
            this.Controls.Add(this.btnPageNext);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorTrimSelectForm";
            this.Text = "SensorTrimSelectForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}

/*
 * Shows one level of a HART device menu as a paged, touch-driven list, where submenus open a
 * nested form and writable parameters open an editor popup. The menu's children become
 * `HartItemInfo` rows in `_items`, and `ucPageList` pulls them six at a time through
 * `pnlList_GetListPageData` and draws each one with `pnlList_DrawItem`. Parameters whose value is
 * not yet good are queued on the service's shared `AsyncWorker`. Its callback reads each one from
 * the online device and redraws the current page on the UI thread. After an edit is confirmed,
 * `SetParamValue` sends the write command, `FreshRelatedItem` queues re-reads of dependent
 * parameters and `RefreshParam` redraws the page and closes the splash popup. `_HartNoResponse`
 * counts consecutive no-response replies across reads and writes and drives the device-offline
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD.Parser.Common;


using VALDENOR.Module.Electricity.HartHelper;

using VALDENOR.Resources;

using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;


namespace VALDENOR.UI.HART
{
    /// <summary>
    /// Full-screen modeless form. One instance exists per menu level, and each submenu tap opens a
    /// new instance on top of the current one.
    /// </summary>
    public class HartSettingForm : ucModalessForm
    {
        private ucTitleBar titleBar;
        /// <summary>
        /// Paged list control created in `InitialPageList`. Its callbacks read `_items`, so it must
        /// not be set up before `InitialItems` has filled that list.
        /// </summary>
        private ucPageList<HartItemInfo> _pageList= null;
        private ucIconButton btnPage;
        private ucIconButton btnPagePrev;
        private ucIconButton btnPageNext;
        /// <summary>
        /// Static, so every instance shows and closes the "applying setting" splash under the same
        /// ID. `SetParamValue` opens it; `RefreshParam`, the error branch of `SetParamValue` or the
        /// catch in `ParmItem_Click` closes it.
        /// </summary>
        private static Guid _SetParamPopupID = System.Guid.NewGuid();
        /// <summary>
        /// Shared background image, used both as the page buttons' backdrop and as the whole client
        /// area in `OnPaint`.
        /// </summary>
        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.FullBackground;

        /// <summary>
        /// Rows in display order: submenus and parameters in the menu's child order, plus a
        /// trailing "Display" row on the first level. Page `n` shows indices from `n*6` up to
        /// `n*6+5`.
        /// </summary>
        private List<HartItemInfo> _items = new List<HartItemInfo>();
        /// <summary>
        /// Consecutive no-response count for this form, reset to 0 by any successful read or write.
        /// The read callback raises the offline notification when it reaches exactly 3, and
        /// `RefreshParam` raises it whenever the count is above 0.
        /// </summary>
        private int _HartNoResponse = 0;
        /// <summary>
        /// True only for the form built with the two-argument constructor and `isFirst` true. It
        /// adds the "Display" row and lets `item_Click` recognise it.
        /// </summary>
        private bool isFirstLevel = false;
        /// <summary>
        /// Blocks parameter clicks while `ParmItem_Click` is building an editor. It is reset at the
        /// end of that method whether the setup succeeded or threw.
        /// </summary>
        private bool clickDisabled = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor used for nested levels (`MenuItem_Click`), leaving `isFirstLevel` false so
        /// no "Display" row is added. The title is looked up under the key "HART_" plus the trimmed
        /// menu label.
        /// </summary>
        public HartSettingForm(HartMenu menu)
        {
            InitializeComponent();

            this.SuspendLayout();

            this.titleBar.Title = VALDENOR.Resources.StringsManager.GetString("HART_" + menu.Label.Trim());
            this.titleBar.Style = TitleBarStyle.CloseButton;
            this.titleBar.Tapped+=new EventHandler(titleBar_Tapped);

            btnPage.BackgroundImage = _background;
            btnPage.IsUseLocationDrawBackbmp = true;
            btnPagePrev.BackgroundImage = _background;
            btnPagePrev.IsUseLocationDrawBackbmp = true;
            btnPagePrev.Image = VALDENOR.Resources.ImagesManager.General.LeftArrow;
            btnPageNext.BackgroundImage = _background;
            btnPageNext.IsUseLocationDrawBackbmp = true;
            btnPageNext.Image = VALDENOR.Resources.ImagesManager.General.RightArrow;

            // Items must exist before the page list is built, because `InitialPageList` sets
            // `TotalItemCount` from `_items.Count`.
            this.InitialItems(menu);
            this.InitialPageList();

            // The three paging controls appear only when there is more than one page. With 6 rows
            // per page, 6 items give one page and hide them, while 7 items give two pages and show
            // them.
            btnPage.Visible = btnPagePrev.Visible = btnPageNext.Visible =  _pageList.TotalPageCount > 1;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Same setup as the one-argument constructor, but it records `isFirst` so the top-level
        /// form can offer the "Display" entry.
        /// </summary>
        public HartSettingForm(HartMenu menu,bool isFirst)
        {
            InitializeComponent();

            this.SuspendLayout();

            this.titleBar.Title = VALDENOR.Resources.StringsManager.GetString("HART_" + menu.Label.Trim());
            this.titleBar.Style = TitleBarStyle.CloseButton;
            this.titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnPage.BackgroundImage = _background;
            btnPage.IsUseLocationDrawBackbmp = true;
            btnPagePrev.BackgroundImage = _background;
            btnPagePrev.IsUseLocationDrawBackbmp = true;
            btnPagePrev.Image = VALDENOR.Resources.ImagesManager.General.LeftArrow;
            btnPageNext.BackgroundImage = _background;
            btnPageNext.IsUseLocationDrawBackbmp = true;
            btnPageNext.Image = VALDENOR.Resources.ImagesManager.General.RightArrow;

            // Must be set before `InitialItems`, which reads it to decide whether to append the
            // "Display" row.
            isFirstLevel = isFirst;

            this.InitialItems(menu);

            this.InitialPageList();

            btnPage.Visible = btnPagePrev.Visible = btnPageNext.Visible = _pageList.TotalPageCount > 1;

            this.ResumeLayout(false);
        }

        private void InitialItems(HartMenu menu)
        {
            // Called on the shared worker before this form queues any reads of its own.
            VALDENOR.Module.Electricity.Hart.HartService.Entity.AsyncWorker.ClearList();

            foreach (HartMenu subMenu in menu.ChildMenuList)
            {
                // HartMenu
                if (subMenu.MenuType == MenuType.Standard)
                {
                    // Standard-type children become menu rows (`IsMenu` true) tagged with their
                    // `HartMenu`, which `MenuItem_Click` later casts back.
                    HartItemInfo itemInfo = new HartItemInfo(subMenu.Name,subMenu.Label, true);
                    itemInfo.Tag = subMenu;
                    _items.Add(itemInfo);
                }
                else // Param
                {
                    // Any non-standard child is treated as a parameter carried in `Tag`. Children
                    // with a null tag are skipped and get no row.
                    Param param = (Param)subMenu.Tag;

                    if (param == null)
                    {
                        continue;
                    }

                    HartItemInfo itemInfo = new HartItemInfo(subMenu.Name,subMenu.Label, false);
                    itemInfo.Tag = param;
                    // Only writable parameters are drawn as editable, and `ParmItem_Click` checks
                    // `IsCanWrite` again before opening an editor.
                    itemInfo.IsCanEdit = param.IsCanWrite;
                    _items.Add(itemInfo);

                    // Parameters that already hold a good value are shown directly. The others are
                    // queued by name so the worker reads them in the background. The third
                    // argument is -1 for static storage and 1 otherwise.
                    if (!param.IsGood)
                    {
                        SelreFen.OS.Async.XAsyncCall call = new SelreFen.OS.Async.XAsyncCall(param.Name, new SelreFen.OS.Async.XAsyncCallBack(this.GetProcessValueTextNew), (param.Storeage == StoreType.Static ? -1 : 1));
                        VALDENOR.Module.Electricity.Hart.HartService.Entity.AsyncWorker.Add(call);
                    }
                }
            }

            if (isFirstLevel)
            {
                // The "Display" row has a null `Tag` and `IsMenu` true. `item_Click` matches it by
                // name before any menu handling, so it never reaches `MenuItem_Click`.
                HartItemInfo itemInfo = new HartItemInfo("Display", "Display", true);
                _items.Add(itemInfo);
            }
        }


        /// <summary>
        /// Worker callback for the rows on this form. It looks up the parameter by name and sends
        /// its read command if the value is not good yet. It reports `Success` only when the
        /// parameter is good afterwards. A `NoResponse` error bumps `_HartNoResponse`, and reaching
        /// exactly 3 raises the device-offline event once. A 4th or later failure does not raise it
        /// again until a success resets the count. Other errors leave the result as `Failure`.
        /// </summary>
        public void GetProcessValueTextNew(SelreFen.OS.Async.XAsyncCall call, out SelreFen.OS.Async.XAsyncCallResult callResult)
        {
            SelreFen.OS.UIThreadDelegate refreshList = null;
            string name = (string)call.Param;
            callResult = SelreFen.OS.Async.XAsyncCallResult.Failure;

            try
            {
                Param param = VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.FindParam(name);

                if (param.IsGood)
                    callResult = SelreFen.OS.Async.XAsyncCallResult.Success;
                else
                {
                    if (param.ReadCommand != null)
                    {
                        HartError error = VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.SendCommand(param.ReadCommand);

                        if (error.IsNoError && param.IsGood)
                        {
                            _HartNoResponse = 0;
                            callResult = SelreFen.OS.Async.XAsyncCallResult.Success;
                        }
                        else if (error.ErrorCode == HartErrorCode.NoResponse)
                        {
                            _HartNoResponse++;

                            if (_HartNoResponse == 3)
                                VALDENOR.Module.Electricity.Hart.HartService.Entity.TriggerOnNotifyDeviceOfflineEventHandler(VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.DeviceType);
                        }
                    }
                }
            }
            catch (VALDENOR.FieldBus.HART.HartException)
            {
                callResult = SelreFen.OS.Async.XAsyncCallResult.Failure;
            }
            finally
            {
                {
                    // The finally block runs on every outcome, so the visible page is redrawn
                    // through the UI thread after each read attempt, whether it succeeded or
                    // failed.
                    if (refreshList == null)
                        refreshList = () =>
                        {
                            _pageList.UpdateCurrentPage();
                        };

                    SelreFen.OS.UIHelper.UIThread(this, refreshList, () => { });
                }
            }
        }

        /// <summary>
        /// Same read logic as `GetProcessValueTextNew` but with no offline counting and no redraw.
        /// `FreshRelatedItem` uses it for unit-related parameters, which need not appear on this
        /// form.
        /// </summary>
        public void GetRelatedParamFresh(SelreFen.OS.Async.XAsyncCall call, out SelreFen.OS.Async.XAsyncCallResult callResult)
        {
            string name = (string)call.Param;
            callResult = SelreFen.OS.Async.XAsyncCallResult.Failure;

            try
            {
                Param param = VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.FindParam(name);

                if (param.IsGood)
                    callResult = SelreFen.OS.Async.XAsyncCallResult.Success;
                else
                {
                    if (param.ReadCommand != null)
                    {
                        HartError error = VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.SendCommand(param.ReadCommand);

                        if (error.IsNoError && param.IsGood)
                            callResult = SelreFen.OS.Async.XAsyncCallResult.Success;
                    }
                }
            }
            catch (VALDENOR.FieldBus.HART.HartException)
            {
                callResult = SelreFen.OS.Async.XAsyncCallResult.Failure;
            }
        }

        /// <summary>
        /// Configures the list as 6 rows of 80 pixels, which fills the 480-pixel height exactly,
        /// and sits it between the side arrow buttons. It wires the list to this form's paging,
        /// drawing and click handlers.
        /// </summary>
        private void InitialPageList()
        {
            if (_pageList == null) _pageList = new ucPageList<HartItemInfo>();
            _pageList.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;
            _pageList.FirstBorder = true;
            _pageList.RowHeight = 80;
            _pageList.RowsPerPage = 6;
            _pageList.ItemStyle = ListItemStyle.Bottom;
            _pageList.Location = new Point(150, 160);
            _pageList.Size = new Size(500, 480);
            _pageList.OnItemClicked = this.item_Click;
            _pageList.OnPageIndexChanged = this.pnlList_PageIndexChanged;
            _pageList.GetPageData = this.pnlList_GetListPageData;
            _pageList.OnDrawItem = this.pnlList_DrawItem;
            _pageList.TotalItemCount = _items.Count;
            _pageList.Parent = this;

            // Called directly so the page button shows the right text (for example "1/2") as soon
            // as the form opens.
            this.pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        /// <summary>
        /// Draws one row. Parameter rows show the label plus the value formatted by parameter type.
        /// Menu rows pass null value texts and no static flag.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, HartItemInfo obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {
            string label = HartUtils.GetDDLabel(obj.Label.Trim());

            if (!obj.IsMenu && obj.Tag != null)
            {
                Param param = (Param)obj.Tag;
                string readValue = param.ToString();

                if (readValue == null)
                    readValue = string.Empty;

                // Trailing blanks are cut off the value text before it is formatted or drawn.
                readValue = readValue.TrimEnd();

                // Enum values go through the DD label lookup. Date values are re-rendered as a
                // date string, and float or double values are passed through
                // `TextConverter.Format` with 4. If a parse fails, the trimmed raw text is shown
                // unchanged.
                if (param is EnumParam)
                    readValue = HartUtils.GetDDLabel(readValue);
                else if (param is DateParam)
                {
                    try
                    {
                        DateTime settingDate = DateTime.Parse(readValue);
                        readValue = SelreFen.Application.Core.DateTimeEx.ToDateString(settingDate);
                    }
                    catch
                    {
                    }
                }
                else if ((param is SingleParam) || (param is DoubleParam))
                {
                    try
                    {
                        double value = double.Parse(param.ToString());
                        readValue = SelreFen.Conversion.TextConverter.Format(value, 4);
                    }
                    catch
                    { }
                }

                // The last argument is true unless the row reaches the bottom band of the list.
                // With a height of 480 and rows of 80, a row whose bottom is 480 gives false,
                // while one whose bottom is 400 gives true.
                HartUIHelper.DrawNormalItem(g, itemRect, 
                    label, string.Empty, string.Empty, readValue,
                    obj.IsCanEdit, param.Storeage == StoreType.Static, (itemRect.Bottom <= _pageList.Height - itemRect.Height));
            }
            else
            {
                HartUIHelper.DrawNormalItem(g, itemRect, label, null, null, null, true, false, (itemRect.Bottom <= _pageList.Height - itemRect.Height));
            }
        }

        /// <summary>
        /// Returns the slice of `_items` for a zero-based page. For example, with 14 items and 6
        /// rows, page 2 starts at index 12 and has 14-12=2 rows left, so the slice is `GetRange(12,
        /// 2)`. A full page is capped at 6, and a negative remainder becomes 0.
        /// </summary>
        private List<HartItemInfo> pnlList_GetListPageData(int pageIndex)
        {
            int index = pageIndex * _pageList.RowsPerPage;
            int count = _items.Count - index;
            
            return _items.GetRange(index, (count < 0 ? 0 : (count < _pageList.RowsPerPage ? count : _pageList.RowsPerPage)));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Converts the zero-based page index to one-based text. A total of 0 is shown as 1, so
            // an empty list reads "1/1".
            btnPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        private void item_Click(HartItemInfo info)
        {
            // The "Display" row is handled first and ignores `clickDisabled`. All other rows are
            // dispatched by `IsMenu`.
            if (isFirstLevel && info.Name == "Display")
            {
                HartResolutionForm form = new HartResolutionForm();
                form.Show();
            }
            else
            {
                if (clickDisabled)
                    return;

                if (info.IsMenu)
                {
                    this.MenuItem_Click(info);
                }
                else
                {
                    this.ParmItem_Click(info);
                }
            }
        }

        private void MenuItem_Click(HartItemInfo bindingObj)
        {
            HartMenu menu = (HartMenu)bindingObj.Tag;

            if (menu != null)
            {
                // On a temperature HART device, the menu named "SensorMenu" (in any letter case)
                // does nothing when tapped.
                if (VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.IsTemperatureHart
                    && menu.Name.Equals("SensorMenu", StringComparison.OrdinalIgnoreCase))
                    return;

                // Nested levels use the one-argument constructor, so they never get the "Display"
                // row.
                HartSettingForm form = new HartSettingForm(menu);
                form.Show();
            }
        }

        /// <summary>
        /// Opens the editor that matches the parameter's runtime type name. Read-only or untagged
        /// rows are ignored.
        /// </summary>
        private void ParmItem_Click(HartItemInfo sender)
        {
            try
            {
                Param param = (Param)sender.Tag;

                if (param == null || !param.IsCanWrite)
                    return;
                
                clickDisabled = true;

                // Editors receive this clone `p`, not the `Param` held in the row's `Tag`.
                Param p = param.Clone();

                // The match is on the exact class name, so any type not listed falls to `default`
                // and opens nothing. For numeric types, the current text is parsed with
                // `float.Parse`, and the type's range is passed as the editor's default limits.
                // For example, `UInt8Param` gets 0 to 255.
                switch (p.GetType().Name)
                {
                    case "AsciiParam":
                    case "PAsciiParam":
                        this.EditStringParam(p);
                        break;
                    case "BitEnumParam":
                    case "EnumParam":
                        this.EditEnumParam(p);
                        break;
                    case "UnitEnumParam":
                        this.EditEnumParam(p);
                        break;
                    case "SingleParam":
                        this.EditNumericParam(p, TextStyle.Flowing, float.Parse(p.ToString()), float.MinValue, float.MaxValue);
                        break;
                    case "DoubleParam":
                        this.EditNumericParam(p, TextStyle.Flowing, float.Parse(p.ToString()), float.MinValue, float.MaxValue);
                        break;
                    case "Int8Param":
                        this.EditNumericParam(p, TextStyle.Display, float.Parse(p.ToString()), -127, 127);
                        break;
                    case "Int16Param":
                        this.EditNumericParam(p, TextStyle.Display, float.Parse(p.ToString()), -32767, 32767);
                        break;
                    case "UInt8Param":
                        this.EditNumericParam(p, TextStyle.Display, float.Parse(p.ToString()), 0, 255);
                        break;
                    case "UInt16Param":
                        this.EditNumericParam(p, TextStyle.Display, float.Parse(p.ToString()), 0, 65535);
                        break;
                    case "UInt24Param":
                        this.EditNumericParam(p, TextStyle.Display, float.Parse(p.ToString()), 0, 16777215);
                        break;
                    case "DateParam":
                        this.EditDateParam(p);
                        break;
                    case "TimeParam":
                        this.EditTimeParam(p);
                        break;
                    case "PropertyParam":
                        this.EditPropertyParam(p);
                        break;
                    case "PropertyEnumParam":
                        this.EditPropertyEnumParam(p);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                GlobalPopupManager.CloseSplashingPopup(_SetParamPopupID);
            }

            clickDisabled = false;
        }


        /// <summary>
        /// Runs after every confirmed edit, whether or not the write succeeded. It redraws the page
        /// and closes the splash. If any write or read has gone unanswered since the last success,
        /// it raises the device-offline event.
        /// </summary>
        private void RefreshParam()
        {
            _pageList.UpdateCurrentPage();
            GlobalPopupManager.CloseSplashingPopup(_SetParamPopupID);

            if (_HartNoResponse > 0)
                VALDENOR.Module.Electricity.Hart.HartService.Entity.TriggerOnNotifyDeviceOfflineEventHandler(VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.DeviceType);
        }

        /// <summary>
        /// Writes `data` to the device. It returns false without showing anything when the
        /// parameter has no write command or `SetValue` returns 0. Otherwise it shows the splash
        /// popup and sends the write command with its request data.
        /// </summary>
        private bool SetParamValue(Param param, object data)
        {
            if (param == null || param.WriteCommand == null)
                return false;

            if (param.SetValue(data) == 0)
                return false;

            GlobalPopupManager.ShowSplashingPopup(_SetParamPopupID, StringsManager.GetString("HART_Apply_Setting"), StringsManager.GetString("HART"));

            HartError error = VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());

            if (error.IsNoError)
            {
                // A successful write also clears the no-response streak built up by reads.
                _HartNoResponse = 0;
                return true;
            }
            else
            {
                // On no response, the splash is left open for `RefreshParam` to close, and that
                // method then raises the offline event because the count is now above 0.
                if (error.ErrorCode == HartErrorCode.NoResponse)
                {
                    _HartNoResponse++;
                }
                else
                {
                    ResponseCode rc = VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(error, param.WriteCommand);
                    string errMsg = HartUtils.GetErrorMessage(VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice, error, param.WriteCommand);

                    // Any other error closes the splash and shows the device's error message. A
                    // response code of class `Warning` gets the Information icon, and every other
                    // class gets the Warning icon.
                    GlobalPopupManager.CloseSplashingPopup(_SetParamPopupID);
                    GlobalPopupManager.ShowMessagePopup(errMsg, StringsManager.GetString("HART"),
                        MessageBoxButtons.OK, rc.CodeType == ResponseCodeClass.Warning ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                }

                return false;
            }
        }

        /// <summary>
        /// Called after a successful write to re-read parameters that depend on it. Refresh-related
        /// parameters are queued with the redrawing callback, but only when one of this form's rows
        /// holds that exact object. A parameter held by two rows is queued twice. Unit-related
        /// parameters are always queued, through the callback that does not redraw. Parameters that
        /// are already good are skipped in both loops.
        /// </summary>
        private void FreshRelatedItem(Param param)
        {
            if (param.RefreshRelatedParams != null && param.RefreshRelatedParams.Count > 0)
            {
                if (param.RefreshRelatedParams != null)
                {
                    foreach (Param p in param.RefreshRelatedParams)
                    {
                        if (!p.IsGood)
                        {
                            foreach (HartItemInfo item in _items)
                            {
                                if (item.IsMenu || item.Tag == null)
                                    continue;

                                if (item.Tag == p)
                                {
                                    SelreFen.OS.Async.XAsyncCall call = new SelreFen.OS.Async.XAsyncCall(p.Name, new SelreFen.OS.Async.XAsyncCallBack(this.GetProcessValueTextNew), (1));
                                    VALDENOR.Module.Electricity.Hart.HartService.Entity.AsyncWorker.Add(call);
                                }
                            }
                        }
                    }
                }
            }

            if (param.UnitRelatedParams != null && param.UnitRelatedParams.Count > 0)
            {
                if (param.UnitRelatedParams != null)
                {
                    foreach (Param p in param.UnitRelatedParams)
                    {
                        if (!p.IsGood)
                        {
                            SelreFen.OS.Async.XAsyncCall call = new SelreFen.OS.Async.XAsyncCall(p.Name, new SelreFen.OS.Async.XAsyncCallBack(this.GetRelatedParamFresh), (1));
                            VALDENOR.Module.Electricity.Hart.HartService.Entity.AsyncWorker.Add(call);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// String editor. Underscores in the label become spaces, and the input length is capped at
        /// the parameter's `Size`. On confirm, the typed text is written.
        /// </summary>
        private void EditStringParam(Param param)
        {
            string name = HartUtils.GetDDLabel(param.Label.Replace('_', ' '));
            KeypadBox keyBox = new KeypadBox(false,false);
            keyBox.Title = name;
            keyBox.PadText = param.ToString().Trim();
            keyBox.MaxLength = (int)param.Size;
            keyBox.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    if (this.SetParamValue(param, keyBox.PadText))
                        this.FreshRelatedItem(param);

                    this.RefreshParam();
                }
            };
            keyBox.Show();
        }

        /// <summary>
        /// Shows the enum choices as a radio list. `choices` holds the display texts, and
        /// `choicesList` maps each list position back to the enum key that gets written.
        /// </summary>
        private void EditEnumParam(Param param)
        {
            EnumParam p = param as EnumParam;

            if (p == null)
                return;

            List<string> choices = new List<string>();
            Dictionary<int, uint> choicesList = new Dictionary<int, uint>();

            int index = 0;
            int selectedIndex = -1;

            if (p.Tables != null || p.Tables.Count != 0)
            {
                // "PVUnit" (in any letter case) gets its choices, key map and selection from
                // `HartUtils.GetHartPVUnitDisplayTables` instead of the raw table.
                if (param.Name.Equals("PVUnit", StringComparison.OrdinalIgnoreCase))
                {
                    HartUtils.GetHartPVUnitDisplayTables(VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice, p, out choices, out choicesList, out selectedIndex);
                }
                else
                {
                    // Positions follow the table's order. For example, with the table {0:"A",
                    // 5:"B"} and a current value of 5, "B" sits at position 1, that position is
                    // preselected, and picking it writes key 5. If the current value is not in the
                    // table, nothing is preselected (-1).
                    foreach (KeyValuePair<uint, string> kvp in p.Tables)
                    {
                        choices.Add(HartUtils.GetDDLabel(p.Tables[kvp.Key]));
                        choicesList.Add(index, kvp.Key);

                        if (kvp.Key == p.Value) selectedIndex = index;

                        index++;
                    }
                }
                
                // No list form opens when there are no choices.
                if (choices != null && choices.Count > 0)
                {
                    RadioListForm listForm = new RadioListForm(HartUtils.GetDDLabel(param.Label), choices.ToArray(), selectedIndex);
                    listForm.ModalessFormResult = (entity, result) =>
                    {
                        if (result)
                        {
                            if (this.SetParamValue(param, choicesList[listForm.SelectedIndex]))
                                this.FreshRelatedItem(param);

                            this.RefreshParam();
                        }
                    };

                    listForm.Show();
                }
            }
        }

        /// <summary>
        /// Numeric editor. It starts from the type's range (`lower`, `upper`), with all values
        /// rounded to 7 decimals. If the parameter declares limits, these replace the range, and a
        /// NaN bound is treated as open.
        /// </summary>
        private void EditNumericParam(Param param, TextStyle style, float value, float lower, float upper)
        {
            NumericBox numericBox = new NumericBox();
            numericBox.Title = HartUtils.GetDDLabel(param.Label.Replace('_', ' '));
            numericBox.Style = style;
            numericBox.Value = Math.Round((double)value, 7);
            numericBox.LowLimit = Math.Round((double)lower, 7);
            numericBox.HighLimit = Math.Round((double)upper, 7);

            string message = string.Empty;

            if (param.HasLimit)
            {
                numericBox.LowLimit = Math.Round((double)param.Lower, 7);
                numericBox.HighLimit = Math.Round((double)param.Upper, 7);

                // Trace of the hint text: Lower 0 and Upper 100 give "(0 ~ 100)". A NaN lower
                // gives "(<= 100)" with the low limit set to `float.MinValue`, and a NaN upper
                // gives "(>= 0)". When both are NaN, the upper branch runs last, so its "(>= …)"
                // text is kept.
                if (float.IsNaN(param.Lower))
                {
                    numericBox.LowLimit = float.MinValue;
                    message = string.Format("(<= {0})", numericBox.HighLimit);
                }

                if (float.IsNaN(param.Upper))
                {
                    numericBox.HighLimit = float.MaxValue;
                    message = string.Format("(>= {0})", numericBox.LowLimit);
                }
                else if (!float.IsNaN(param.Lower))
                {
                    message = string.Format("({0} ~ {1})", numericBox.LowLimit, numericBox.HighLimit);
                }
            }

            numericBox.Message = message;
            numericBox.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    string valude = numericBox.Value.ToString();

                    // For integer types (`Display` style), the fraction is dropped before writing,
                    // so 12.7 is sent as "12". Floating types send the full `double` text.
                    if (style == TextStyle.Display)
                        valude = ((int)numericBox.Value).ToString();
                    if (this.SetParamValue(param, valude))
                        this.FreshRelatedItem(param);

                    this.RefreshParam();
                }
            };

            numericBox.Show();
        }

        /// <summary>
        /// Opens a date editor seeded from the parameter's date and, on confirm, writes only the
        /// date part of the chosen value.
        /// </summary>
        private void EditDateParam(Param param)
        {
            DateParam date = param as DateParam;
            if (date == null)
                return;

            EditDateForm dateForm = new EditDateForm(new SelreFen.Application.Core.DateTimeEx(date.Date),false); 
            dateForm.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    if (this.SetParamValue(param, dateForm.CurrentDate.Date))
                        this.FreshRelatedItem(param);

                    this.RefreshParam();
                }
            };

            dateForm.Show();
        }

        /// <summary>
        /// Opens a time-span editor with an empty title, seeded from the parameter's milliseconds,
        /// and writes the resulting `TimeSpan` on confirm.
        /// </summary>
        private void EditTimeParam(Param param)
        {
            TimeParam time = param as TimeParam;
            if (time == null)
                return;

            TimeSpanEditForm timeBox = new TimeSpanEditForm("", TimeSpan.FromMilliseconds(time.Millisecond));

            timeBox.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    if (this.SetParamValue(param, timeBox.TimeSpan))
                        this.FreshRelatedItem(param);

                    this.RefreshParam();
                }
            };

            timeBox.Show();
        }

        private void EditPropertyParam(Param param)
        {
            PropertyParam propertyParam = param as PropertyParam;

            if (propertyParam == null)
                return;
            
            // Only a value whose runtime type is exactly `Byte` opens an editor. Values of any
            // other type open nothing.
            if (propertyParam.Value.GetType() == typeof(System.Byte))
            {
                NumericBox numericBox = new NumericBox();
                numericBox.Title = HartUtils.GetDDLabel(param.Label.Replace('_', ' '));
                numericBox.Style = TextStyle.Display;
                numericBox.Value = Convert.ToDouble(propertyParam.Value);
                // The default range is 0 to 127. Declared limits replace it as given, with no NaN
                // handling, and are shown as "(lo ~ hi)".
                numericBox.LowLimit = 0;
                numericBox.HighLimit = 127;

                string message = string.Empty;

                if (param.HasLimit)
                {
                    numericBox.LowLimit = (double)param.Lower;
                    numericBox.HighLimit = (double)param.Upper;
                    message = string.Format("({0} ~ {1})", numericBox.LowLimit, numericBox.HighLimit);
                }

                numericBox.Message = message;
                numericBox.ModalessFormResult = (entity, result) =>
                {
                    if (result)
                    {
                        // The entered value is cast to `byte` before it is written.
                        byte valude = (byte)numericBox.Value;
                        if (this.SetParamValue(param, valude))
                            this.FreshRelatedItem(param);

                        this.RefreshParam();
                    }
                };

                numericBox.Show();
            }
        }

        private void EditPropertyEnumParam(Param param)
        {
            PropertyEnumParam enumParam = param as PropertyEnumParam;

            if (enumParam == null)
                return;

            // Only parameters without unit-related parameters can be edited here. Otherwise
            // nothing opens.
            if (enumParam.UnitRelatedParams == null || enumParam.UnitRelatedParams.Count == 0)
            {
                List<RadioListItem> list = new List<RadioListItem>();
                int selectedIndex = -1;
                int i = 0;

                foreach (KeyValuePair<uint,string> kvp in enumParam.Tables)
                {
                    // Each radio item carries the table text, used without the DD label lookup,
                    // and its key. The item whose key equals the current value is preselected.
                    list.Add(new RadioListItem(kvp.Value, (int)kvp.Key));

                    if (kvp.Key == Convert.ToUInt32(enumParam.Value)) selectedIndex = i;
                    i++;
                }

                RadioListForm listForm = new RadioListForm(HartUtils.GetDDLabel(param.Label.Replace('_', ' ')), list.ToArray(), selectedIndex, false);

                listForm.ModalessFormResult = (entity, result) =>
                {
                    if (result)
                    {
                        // The written value is the selected list position, not the table key. For
                        // example, with keys {1, 2}, choosing the second entry writes 1.
                        byte valude = (byte)listForm.SelectedIndex;

                        if (this.SetParamValue(param, valude))
                            this.FreshRelatedItem(param);

                        this.RefreshParam();
                    }
                };

                listForm.Show();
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

        /// <summary>
        /// Lets the user type a page number, shown as 1 to the total page count. For example, 3 is
        /// converted to the zero-based page 2.
        /// </summary>
        private void btnPage_Tapped(object sender, EventArgs e)
        {
            NumericBox numericBox = new NumericBox();
            numericBox.Title = VALDENOR.Resources.StringsManager.GetString("PageNumber");
            numericBox.LowLimit = 1;
            numericBox.HighLimit = _pageList.TotalPageCount;
            numericBox.Style = TextStyle.Display;
            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
            numericBox.Value = _pageList.CurrentPageIndex + 1;
            numericBox.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    int page = (int)numericBox.Value;
                    _pageList.SetCurrentPage(page - 1);
                }
            };
            numericBox.Show();
        }

        /// <summary>
        /// Closes the form first, then reports a false result to whoever set `ModalessFormResult`,
        /// if anyone did.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            this.Close();

            if (this.ModalessFormResult != null)
                this.ModalessFormResult(this, false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the whole client area with the background image, passing black as the color
            // key, then calls `ArcForm.Entity.DrawAllBmp`.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the 800×800 form: a title bar at the top, 120-pixel-wide previous and next
        /// strips at x 0 and 680, and a 146-pixel page button along the bottom. The list added
        /// later occupies the gap between these controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnPage = new ucIconButton();
            this.btnPagePrev = new ucIconButton();
            this.btnPageNext = new ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnPage
            // 
            this.btnPage.Location = new Point(0, 654);
            this.btnPage.Name = "btnPage";
            this.btnPage.Size = new Size(800, 146);
            this.btnPage.TabIndex = 17;
            this.btnPage.TransParent = false;
            this.btnPage.Tapped += new EventHandler(this.btnPage_Tapped);
            // 
            // btnPagePrev
            // 
            this.btnPagePrev.Location = new Point(0, 150);
            this.btnPagePrev.Name = "btnPagePrev";
            this.btnPagePrev.Size = new Size(120, 500);
            this.btnPagePrev.TabIndex = 18;
            this.btnPagePrev.TransParent = false;
            this.btnPagePrev.Tapped += new EventHandler(this.btnPagePrev_Tapped);
            // 
            // btnPageNext
            // 
            this.btnPageNext.Location = new Point(680, 150);
            this.btnPageNext.Name = "btnPageNext";
            this.btnPageNext.Size = new Size(120, 500);
            this.btnPageNext.TabIndex = 19;
            this.btnPageNext.TransParent = false;
            this.btnPageNext.Tapped += new EventHandler(this.btnPageNext_Tapped);
            // 
            // HartSettingForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.btnPageNext);
            this.Controls.Add(this.btnPagePrev);
            this.Controls.Add(this.btnPage);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "HartSettingForm";
            this.Text = "HartSettingForm";
            this.ResumeLayout(false);
        }

    }
}

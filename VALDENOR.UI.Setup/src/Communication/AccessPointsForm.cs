/*
 * Lists the Wi-Fi access points found by a scan of the WLAN module and connects to the one the
 * user picks. Loading the form drops any current connection, starts a scan and shows a busy
 * animation. When the module reports that the scan has finished, the results are deduplicated by
 * SSID and fed into a paged list. Tapping an entry connects with a saved password or asks for a
 * new one, and the saved profile is updated. The profile is loaded once in the constructor and
 * saved after each change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.FullForm;
using VALDENOR.Communication;
using SelreFen.Conversion;
using SelreFen.OS;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using VALDENOR.Wlan.WGM110;
using VALDENOR.Windows.Helper;
using VALDENOR.Core;
using Settings = VALDENOR.Core.Settings;
using PopupForms = VALDENOR.UI.Components.PopupForms;

namespace VALDENOR.UI.Setup.Communication
{
    public partial class AccessPointsForm : VALDENOR.Windows.Forms.ucForm
    {

        /// <summary>
        /// Painted behind the whole form in OnPaint and also used as the background of both page
        /// arrows, so the arrows blend into the screen.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;

        #region Fields

        /// <summary>
        /// Created lazily by the first RefreshForm and reused after that. It is shown while a scan
        /// runs and hidden once the scan finishes.
        /// </summary>
        private ucAnimation _animationBox = null;
        /// <summary>
        /// Created by InitialListBox. It does not hold the items itself; it calls back into
        /// GetPageData, OnDrawItem and the other handlers below.
        /// </summary>
        private ucPageList<wifi_msg_sme_scan_sort_result_evt_t> _pageList = null;
        /// <summary>
        /// Scan results with duplicate SSIDs removed; GetListPageData slices pages out of this
        /// list.
        /// </summary>
        List<wifi_msg_sme_scan_sort_result_evt_t> _accessPoints = new List<wifi_msg_sme_scan_sort_result_evt_t>();
        /// <summary>
        /// Saved access points, each an Ssid with its Password. They decide which rows get a star
        /// and which password a tap connects with.
        /// </summary>
        AccessPointsConfig _config = null;

        #endregion

        #region Constructor

        public AccessPointsForm()
        {
            InitializeComponent();
            this.SuspendLayout();

            titleBar.Title = StringsManager.GetString("WLAN_AccessPoints_Title");
            titleBar.Style = TitleBarStyle.Back;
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

            // The profile is read only here; later edits change _config in memory and write it
            // back with SaveProfile.
            AccessPointsConfig.LoadProfile(out _config);

            // The handler is removed in OnClosing; without that, the module would keep calling
            // into a closed form.
            WifiModule.Entity.OnWGM_WifiModuleScanFinished += new OnWGM_WifiModuleScanFinishedEventHandler(Entity_OnWGM_WifiModuleScanFinished);

            this.ResumeLayout(false);
        }

        private void Entity_OnWGM_WifiModuleScanFinished()
        {
            // The event is marshalled to the UI thread because the handler changes controls.
            this.UIThreadSafe(() =>
            {
                this.SuspendLayout();

                if (_animationBox != null)
                    _animationBox.Visible = false;

                // The list is rebuilt from scratch, keeping only the first result for each SSID.
                // For example, results A, B, A give the two rows A, B.
                _accessPoints.Clear();
                for (int i = 0; i < WifiModule.Entity.AccessPoints.Count; i++)
                    if (_accessPoints.FindIndex(x => x.SSID == WifiModule.Entity.AccessPoints[i].SSID) < 0)
                        _accessPoints.Add(WifiModule.Entity.AccessPoints[i]);
                _pageList.TotalItemCount = _accessPoints.Count;
                _pageList.UpdateFirstPage();
                // Called directly so the page label is correct even if UpdateFirstPage does not
                // raise the page-changed callback.
                pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
                _pageList.Visible = btnPrevPage.Visible = btnNextPage.Visible = lblPage.Visible = true;

                this.ResumeLayout();
            });
        }

        #endregion

        #region Event Handlers

        private void AccessPointsForm_Load(object sender, EventArgs e)
        {
            RefreshForm();
        }

        /// <summary>
        /// 重新整理画面与重新搜寻Wifi网路。
        /// </summary>
        private void RefreshForm()
        {
            // Runs before StartScan so that _pageList exists by the time the scan-finished handler
            // uses it.
            InitialListBox();

            this.SuspendLayout();
            
            // Retry is switched off and any connection dropped before the scan starts.
            // btnBack_Tapped later reconnects to the last network saved in Settings.
            if (WifiModule.Entity.IsRetryOn)
                WifiModule.Entity.IsRetryOn = false;

            if (WifiModule.Entity.Connected)
                WifiModule.Entity.DisConnect();
            System.Threading.Thread.Sleep(100);
            WifiModule.Entity.StartScan();

            if (_animationBox == null)
            {
                _animationBox = new ucAnimation();
                _animationBox.Size = new Size(100, 100);
                // Centred in the form: on the 800x800 designer size this puts the 100x100 box at
                // (350, 350).
                _animationBox.Location = new Point((this.Width - _animationBox.Width) / 2, (this.Height - _animationBox.Height) / 2);
                _animationBox.Parent = this;
            }

            _animationBox.Visible = true;
            // The list and paging controls stay hidden until the scan-finished handler shows them
            // again.
            _pageList.Visible = btnPrevPage.Visible = btnNextPage.Visible = lblPage.Visible = false;

            this.ResumeLayout();
        }

        private void InitialListBox()
        {
            // The list is created only once. Its settings and parent are applied again on each
            // refresh, which is harmless.
            if (_pageList == null)
                _pageList = new ucPageList<wifi_msg_sme_scan_sort_result_evt_t>();
            _pageList.FirstBorder = true;
            _pageList.RowHeight = 80;
            _pageList.RowsPerPage = 6;
            _pageList.ItemStyle = ListItemStyle.Border;
            _pageList.Location = new Point(125, 140);
            _pageList.Size = new Size(550, 480);
            _pageList.OnItemClicked = item_Click;
            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;
            _pageList.Parent = this;
        }

        private void pnlList_DrawItem(Graphics g, wifi_msg_sme_scan_sort_result_evt_t obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {
            Image image = null;
            // A star marks SSIDs that already have a saved profile entry. The text is always
            // shifted 48 pixels right, so starred and unstarred names line up.
            int accessPointIndex = _config.AccessPoints.FindIndex(t => t.Ssid == obj.SSID);

            if (accessPointIndex >= 0)
                image = ImagesManager.General.Star;

            if (image != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, image, 0, itemRect.Y + (itemRect.Height - image.Height) / 2);

            g.DrawString(obj.SSID, textFont, textBrush, new Rectangle(itemRect.Left + 48, itemRect.Top, itemRect.Width - 48, itemRect.Height), ucGenericPageList<wifi_msg_sme_scan_sort_result_evt_t, wifi_msg_sme_scan_sort_result_evt_t>.MiddleLeftFormat);
        }

        private List<wifi_msg_sme_scan_sort_result_evt_t> pnlList_GetListPageData(int pageIndex)
        {
            // Example with 6 rows per page and 14 access points: page 1 gives first 6 and count 8,
            // which is capped to 6; page 2 gives first 12 and count 2, so only 2 rows are
            // returned.
            int first = pageIndex * _pageList.RowsPerPage;
            int count = _accessPoints.Count - first;

            return _accessPoints.GetRange(first, count < 0 ? 0 : count < _pageList.RowsPerPage ? count : _pageList.RowsPerPage);
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Converts the zero-based index to one-based for display, and shows a total of 0 pages
            // as 1, so an empty scan reads "1/1".
            lblPage.Text = string.Format("{0}/{1}", currentPage + 1, count == 0 ? 1 : count);
        }

        private void item_Click(wifi_msg_sme_scan_sort_result_evt_t info)
        {
            // Matches by SSID only, so a tap uses the first saved entry with that name.
            int index = _config.AccessPoints.FindIndex(t => t.Ssid == info.SSID);

            if (index >= 0) //包含这个连线
            {
                DialogResult result;
                // The dialog is disposed before its result is used; only the DialogResult value is
                // kept.
                using (AccessPointConfigForm acform = new AccessPointConfigForm(info.SSID))
                {
                    result = acform.ShowDialog();
                }

                // OK connects with the stored password and records it as the last network, so
                // btnBack_Tapped and later sessions can reconnect to it. The form then closes with
                // OK.
                if (result == DialogResult.OK)
                {
                    Settings.Configs.WLANSettings.LastSSIDName = info.SSID;
                    Settings.Configs.WLANSettings.LastPassword = _config.AccessPoints[index].Password;
                    WifiModule.Entity.Connect(info.SSID, _config.AccessPoints[index].Password);
                    this.DialogResult = DialogResult.OK;
                }
                else if (result == DialogResult.Abort)
                {
                    // Abort deletes the saved entry and saves the profile. Redrawing the current
                    // page removes the star from the row.
                    _config.AccessPoints.RemoveAt(index);
                    AccessPointsConfig.SaveProfile(_config);

                    _pageList.UpdateCurrentPage();
                }
                else if (result == DialogResult.Retry) //修改密码
                {
                    // Retry removes the old entry before asking for a new password. If the keypad
                    // is cancelled, the entry stays removed from the saved profile.
                    _config.AccessPoints.RemoveAt(index);
                    AccessPointsConfig.SaveProfile(_config);

                    KeypadBox keypad = new KeypadBox(false, false);
                    keypad.Title = StringsManager.GetString("WLAN_AccessPoint_Password");
                    keypad.PadText = string.Empty;
                    // The keypad is limited to 63 characters, the upper length limit of a WPA/WPA2
                    // passphrase.
                    keypad.MaxLength = 63;
                    // The keypad is modeless, so this callback runs after item_Click has returned.
                    keypad.ModalessFormResult = (entity, result1) =>
                    {
                        if (result1)
                        {
                            Settings.Configs.WLANSettings.LastSSIDName = info.SSID;
                            Settings.Configs.WLANSettings.LastPassword = keypad.PadText;
                            WifiModule.Entity.Connect(info.SSID, keypad.PadText);

                            _config.AccessPoints.Add(new AccessPoint(info.SSID, keypad.PadText));
                            AccessPointsConfig.SaveProfile(_config);

                            WlanConnectingForm wlanForm = new WlanConnectingForm();
                            wlanForm.ShowDialog();
                            wlanForm.Dispose();

                            // Only Yes closes this form with OK; any other result shows the
                            // failure message and leaves the list open.
                            if (wlanForm.DialogResult == DialogResult.Yes)
                            {
                                DialogResult = DialogResult.OK;
                            }
                            else
                            {
                                PopupForms.GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Wlan_Connect_Fail_Tip"), StringsManager.GetString("WLAN"));
                            }
                        }
                    };
                    keypad.Show();
                }
            }
            else //尚未设定连线
            {
                KeypadBox keypad = new KeypadBox(false, false);
                keypad.Title = StringsManager.GetString("WLAN_AccessPoint_Password");
                keypad.PadText = string.Empty;
                keypad.MaxLength = 63;
                // The flow is the same as changing a password, except the new SSID is added rather
                // than replaced.
                keypad.ModalessFormResult = (entity, result) =>
                {
                    if (result)
                    {
                        Settings.Configs.WLANSettings.LastSSIDName = info.SSID;
                        Settings.Configs.WLANSettings.LastPassword = keypad.PadText;
                        WifiModule.Entity.Connect(info.SSID, keypad.PadText);

                        _config.AccessPoints.Add(new AccessPoint(info.SSID, keypad.PadText));
                        AccessPointsConfig.SaveProfile(_config);

                        WlanConnectingForm wlanForm = new WlanConnectingForm();
                        wlanForm.ShowDialog();
                        wlanForm.Dispose();

                        if (wlanForm.DialogResult == DialogResult.Yes)
                        {
                            DialogResult = DialogResult.OK;
                        }
                        else if (wlanForm.DialogResult == DialogResult.Retry)
                        {
                            PopupForms.GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Wlan_Connect_Fail_Tip"), StringsManager.GetString("WLAN"));
                        }
                    }
                };
                keypad.Show();
            }
        }

        private void btnPrevPage_Tapped(object sender, EventArgs e)
        {
            // Whether index -1 or an index past the last page is allowed is left to
            // SetCurrentPage.
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex - 1);
        }

        private void btnNextPage_Tapped(object sender, EventArgs e)
        {
            _pageList.SetCurrentPage(_pageList.CurrentPageIndex + 1);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Leaving stops any scan still running and reconnects to the last saved network,
            // undoing the disconnect done in RefreshForm. Nothing is reconnected if either the
            // name or the password is empty.
            WifiModule.Entity.StopScan();

            string lastSSIDName = Settings.Configs.WLANSettings.LastSSIDName;
            string lastSSIDPassword = Settings.Configs.WLANSettings.LastPassword;

            if (!string.IsNullOrEmpty(lastSSIDName) && !string.IsNullOrEmpty(lastSSIDPassword))
                WifiModule.Entity.Connect(lastSSIDName, lastSSIDPassword);

            this.DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // The third argument is the FuncCode that the switch below reads back.
            List<PopMenuItem> menuList = new List<PopMenuItem>() { 
                new PopMenuItem("Menu_EditPageNumber",ImagesManager.Control.Menu.EditPageNum,0),
                new PopMenuItem("Menu_Refresh",ImagesManager.Control.Menu.Reset,1) 
            };

            MenuForm.Entity.Initial(menuList);
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0:
                            NumericBox numericBox = new NumericBox();
                            numericBox.Title = StringsManager.GetString("PageNumber");
                            numericBox.LowLimit = 1;
                            // The box works with one-based page numbers, from 1 to TotalPageCount.
                            // The chosen value is converted back to a zero-based index when it is
                            // applied.
                            numericBox.HighLimit = _pageList.TotalPageCount;
                            numericBox.Style = VALDENOR.Windows.Helper.TextStyle.W18_TITLE;
                            numericBox.Message = string.Format("({0}~{1})", (int)numericBox.LowLimit, (int)numericBox.HighLimit);
                            numericBox.Value = _pageList.CurrentPageIndex + 1;
                            numericBox.ModalessFormResult = (box, result1) =>
                            {
                                if (result1)
                                {
                                    int pageIndex = (int)numericBox.Value;
                                    _pageList.SetCurrentPage(pageIndex - 1);
                                }
                            };
                            numericBox.Show();
                            break;
                        case 1:
                            // Refresh stops the current scan first, then rebuilds the list and
                            // starts a new scan.
                            WifiModule.Entity.StopScan();
                            RefreshForm();
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();

        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The hook is static and optional; tapping the title bar does nothing unless something
            // has set it.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // A new delegate for the same instance and method is equal to the one added in the
            // constructor, so this removes that subscription.
            WifiModule.Entity.OnWGM_WifiModuleScanFinished -= new OnWGM_WifiModuleScanFinishedEventHandler(Entity_OnWGM_WifiModuleScanFinished);
            base.OnClosing(e);
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            // Black is passed as the colour key for drawing the background, and the whole client
            // rectangle is repainted on every paint.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

    }
}

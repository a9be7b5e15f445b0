/*
 * Lets the user pick a HART wiring mode, then polls the fieldbus address by address and lists each
 * device that answers, so one can be opened. The constructor shows three wiring buttons; a
 * successful channel load swaps them for the search controls and starts SearchDevice. SearchDevice
 * queues XAsyncCall jobs on the shared HartService AsyncWorker, and PollingHartDevcieCallBack runs
 * each poll, sending UI updates and list additions back through UIHelper. The isSerarchStarted
 * flag is shared by both sides, and clearing it, together with clearing the worker queue, is how a
 * search stops. Tapping a listed device connects to it and closes the form with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

using SelreFen.OS;
using SelreFen.OS.Async;

using VALDENOR.Core;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Module.Channels;
using VALDENOR.Resources;
using VALDENOR.FieldBus.HARTDD;

namespace VALDENOR.UI.HART
{
    public class PollingForm : ucForm
    {
        #region HART
        /// <summary>
        /// Reads the Hart instance from HartService.Entity on each access rather than keeping its
        /// own copy.
        /// </summary>
        public Hart HART
        {
            get
            {
                return HartService.Entity.HART;
            }
        }
        #endregion

        /// <summary>
        /// Painted over the whole client area in OnPaint, with black as the transparent color key.
        /// </summary>
        Image _background = ImagesManager.MainScreen.BackGround;
        
        ucAnimation searchAnimation = null;

        ucListBox _listBox;

        /// <summary>
        /// Backing store that the list box pages through via GetData; AddDevice keeps at most one
        /// entry per polling address.
        /// </summary>
        List<PollingItem> _items = new List<PollingItem>();
        ucMainMenuBar _menuBar;

        ucTitleBar titleBar;
        ucButton btnIPIR = null;
        ucButton btnEPIR = null;
        ucButton btnEPER = null;
        ucIconButton btnSearch;
        ucIconButton btnBack;
        ucLabel lblAddress;

        /// <summary>
        /// With startAddress 0, SearchDevice queues only address 0, and addresses 1..endAddress are
        /// queued later only if address 0 gives no device; a nonzero start would queue
        /// startAddress..endAddress at once.
        /// </summary>
        byte startAddress = 0;
        byte endAddress = Hart.POLLING_ADDRESS_MAX;

        /// <summary>
        /// Shared by the UI thread and the poll callback: the retry loop and the UI delegates check
        /// it, so clearing it stops work still in flight.
        /// </summary>
        bool isSerarchStarted = false;

        /// <summary>
        /// Polling attempts per address; with 1, a silent address is tried once.
        /// </summary>
        int retryTimes = 1;
        /// <summary>
        /// Milliseconds to sleep before polling address 0 only; 0 skips the sleep.
        /// </summary>
        int delayTime = 0;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Starts in wiring-selection mode: only the menu bar and the three wiring buttons are
        /// visible until a channel loads.
        /// </summary>
        public PollingForm()
        {
            InitializeComponent();
            this.SuspendLayout();

            #region TitleBar
            titleBar.Title = StringsManager.GetString("HART_Polling");
            titleBar.Style = TitleBarStyle.LevelMode;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            #endregion

            #region MainMenu
            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(btnMenu);
            _menuBar.Parent = this;
            #endregion

            #region Back Button
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            #endregion

            #region Search Button
            btnSearch.Image = ImagesManager.General.SearchStop;
            btnSearch.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnSearch.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnSearch.IsUseLocationDrawBackbmp = false;
            btnSearch.ImageRec = new Rectangle(65, 35, 40, 40);
            #endregion

            #region Address Label
            lblAddress.Font = new Font("Arial", 30, FontStyle.Bold);
            lblAddress.Transparent = false;
            lblAddress.BackColor = ThemesManager.Theme.MainScreenBackColor;
            #endregion

            #region SearchAnimation
            searchAnimation = new ucAnimation(new Image[] {ImagesManager.MainScreen.HartSearch1,
                                                           ImagesManager.MainScreen.HartSearch2,
                                                           ImagesManager.MainScreen.HartSearch3,
                                                           ImagesManager.MainScreen.HartSearch4,
                                                           ImagesManager.MainScreen.HartSearch5});
            searchAnimation.Size = new Size(120, 120);
            searchAnimation.Location = new Point(656, 340);
            searchAnimation.Parent = this;
            #endregion

            #region HART wiring Button
            #region HART wiring_IPIR
            btnIPIR = new ucButton();
            btnIPIR.Size = new Size(564, 150);
            btnIPIR.Location = new Point(118, 150);
            btnIPIR.Tag = EInternalChannelCode.HART_IPIR;
            btnIPIR.TextRect = new Rectangle(17,0,160,150);
            // The button for the channel already loaded on HARTChannel gets the Active image, so
            // the current wiring is marked when the form opens.
            if (Electricity.Entity.HARTChannel.InternalElectricItemCode == EInternalChannelCode.HART_IPIR)
                btnIPIR.Image = ImagesManager.MainScreen.HartWiringIPIRActive;
            else
                btnIPIR.Image = ImagesManager.MainScreen.HartWiringIPIR;
            btnIPIR.Text = StringsManager.GetString("HART_IPIR");
            btnIPIR.Tapped += new EventHandler(btnHARTType_Tapped);
            btnIPIR.Parent = this;
            #endregion

            #region HART wiring_EPIR
            btnEPIR = new ucButton();
            btnEPIR.Size = new Size(564, 150);
            btnEPIR.Location = new Point(118, 325);
            btnEPIR.Tag = EInternalChannelCode.HART_EPIR;
            btnEPIR.TextRect = new Rectangle(17, 0, 160, 150);
            if (Electricity.Entity.HARTChannel.InternalElectricItemCode == EInternalChannelCode.HART_EPIR)
                btnEPIR.Image = ImagesManager.MainScreen.HartWiringEPIRActive;
            else
                btnEPIR.Image = ImagesManager.MainScreen.HartWiringEPIR;
            btnEPIR.Text = StringsManager.GetString("HART_EPIR");
            btnEPIR.Tapped += new EventHandler(btnHARTType_Tapped);
            btnEPIR.Parent = this;
            #endregion

            #region HART wiring_EPER
            btnEPER = new ucButton();
            btnEPER.Size = new Size(564, 150);
            btnEPER.Location = new Point(118, 500);
            btnEPER.Tag = EInternalChannelCode.HART_EPER;
            btnEPER.TextRect = new Rectangle(17, 0, 160, 150);
            if (Electricity.Entity.HARTChannel.InternalElectricItemCode == EInternalChannelCode.HART_EPER)
                btnEPER.Image = ImagesManager.MainScreen.HartWiringEPERActive;
            else
                btnEPER.Image = ImagesManager.MainScreen.HartWiringEPER;
            btnEPER.Text = StringsManager.GetString("HART_EPER");
            btnEPER.Tapped += new EventHandler(btnHARTType_Tapped);
            btnEPER.Parent = this;
            #endregion
            #endregion

            #region List Box
            InitialListBox();
            #endregion

            _menuBar.Visible = true;
            // The search controls stay hidden until btnHARTType_Tapped has loaded a channel.
            searchAnimation.Visible = lblAddress.Visible = btnBack.Visible = btnSearch.Visible = false;

            // PollingDisaEnable stays true while this form is open; PollingForm_Closing sets it
            // back to false.
            HartService.Entity.PollingDisaEnable = true;
            // Drops any jobs queued on the shared worker before this form queues its own polls.
            HartService.Entity.AsyncWorker.ClearList();
            this.Closing += new System.ComponentModel.CancelEventHandler(PollingForm_Closing);
                        
            this.ResumeLayout(false);
        }
        /// <summary>
        /// The button's Tag holds its EInternalChannelCode, which selects which HARTChannel variant
        /// LoadChannel receives; a failed load plays the error sound and stays in selection mode.
        /// </summary>
        void btnHARTType_Tapped(object sender, EventArgs e)
        {
            bool isChannelSwitch = false;
            switch ((EInternalChannelCode)((sender as ucButton).Tag))
            {
                case EInternalChannelCode.HART_IPIR:
                    if (Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel, Electricity.Entity.HARTChannel.HartIPIR))
                        isChannelSwitch = true;
                    break;
                case EInternalChannelCode.HART_EPIR:
                    if(Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel, Electricity.Entity.HARTChannel.HartEPIR))
                        isChannelSwitch = true;
                    break;
                case EInternalChannelCode.HART_EPER:
                    if (Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel, Electricity.Entity.HARTChannel.HartEPER))
                        isChannelSwitch = true;
                    break;
                default:
                    break;
            }
            if (isChannelSwitch)
            {
                btnIPIR.Visible = btnEPIR.Visible = btnEPER.Visible = false;
                _menuBar.Visible = false;
                btnSearch.Visible = btnBack.Visible = lblAddress.Visible = searchAnimation.Visible = true;
                // Both the connected-device state and the device list are cleared, so devices from
                // the previous wiring are not mixed with the new poll.
                HartService.Entity.HART.ClearAllConnectedDevices();
                HartService.Entity.HART.Devices.Clear();
                // Passing false means "not running yet", so SearchDevice starts a fresh search.
                SearchDevice(false);
            }
            else
                Sound.Error();
        }
        /// <summary>
        /// Undoes the constructor's setup: resets PollingDisaEnable and removes queued polls so no
        /// callback keeps running after the form closes.
        /// </summary>
        void PollingForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            HartService.Entity.PollingDisaEnable = false;
            HartService.Entity.AsyncWorker.ClearList();
        }
        #region InitialListBox
        /// <summary>
        /// The null check makes repeat calls harmless; the list box is built and wired once.
        /// </summary>
        private void InitialListBox()
        {
            if (_listBox == null)
            {
                _listBox = new ucListBox(true);
                _listBox.FirstBorder = true;
                _listBox.BackColor = ThemesManager.Theme.MainScreenBackColor;
                _listBox.GetData = new ucListBox.GetDataHandler(GetData);
                _listBox.DrawItem = new ucListBox.DrawItemHandler(DrawItem);
                _listBox.OnItemClicked = new ucListBox.OnItemClickedHanlder(OnItemClicked);
                _listBox.GetTailImage = new ucListBox.GetTailImageHandler(GetTailImage);
                _listBox.Location = new Point(150, 160);
                _listBox.Size = new Size(500, 480);
                // With a height of 480, rows of 80 leave room for six items.
                _listBox.ItemHeight = 80;
                _listBox.Parent = this;
            }
        }
        /// <summary>
        /// Draws "address tag", for example "3 PT-101", with a 10 pixel left inset; the item
        /// rectangle is narrowed by 20 on the right, which keeps text out of that strip.
        /// </summary>
        void DrawItem(Graphics g, LBItem lbItem)
        {
            PollingItem pi = (lbItem.BindingContext as PollingItem);
            string text = string.Format("{0} {1}", pi.Device.PollingAddress, pi.Tag);
            Rectangle rect = new Rectangle(lbItem.Rect.X, lbItem.Rect.Y, lbItem.Rect.Width - 20, lbItem.Rect.Height);
            g.DrawString(text, lbItem.TextFont, lbItem.TextBrush, new Rectangle(rect.Left + 10, rect.Top, rect.Width - 10, rect.Height), ucGenericPageList<PollingItem, PollingItem>.MiddleLeftFormat);
        }
        /// <summary>
        /// Returns the page the list box asks for, trimmed at the end of _items: with 5 items,
        /// index 4 and count 3, Length is 5 - 4 = 1, so one item is returned. An empty list returns
        /// an empty page.
        /// </summary>
        List<object> GetData(int index, int count)
        {
            int Total = _items.Count;
            if (Total == 0)
                return new List<object>();

            int Length = (index + count > Total) ? Total - index : count;

            List<PollingItem> list = _items.GetRange(index, Length);

            return list.ConvertAll<object>(delegate(PollingItem x) { return x; });
        }
        /// <summary>
        /// Opens the tapped device: builds a HartDDDevice from its identifier, checks for a DD
        /// file, connects, then closes the form.
        /// </summary>
        void OnItemClicked(LBItem item)
        {
            HartUniversalDevice hartDevice = (item.BindingContext as PollingItem).Device;
            if (hartDevice == null)
                return;

            HartDDDevice hartddDevice = new HartDDDevice(HartService.Entity.HART, hartDevice.IdentifierInfo);
            
            // When no DD file path is found, the user can still go on; answering No returns and
            // leaves the form open.
            if (string.IsNullOrEmpty(hartddDevice.FindDDfilePath()))
            {
                // The '*' characters in the resource string become line breaks in the popup.
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("HART_DDNotFound").Replace("*", "\r\n"), StringsManager.GetString("HART"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
            }

            // A failed connection returns and leaves the form open so another device can be
            // chosen.
            if (!HartService.Entity.ConnectToHartDevice(hartddDevice, false))
               return;
          
            // Passing true stops the running search, which clears the worker queue before the form
            // closes.
            if (isSerarchStarted)
                SearchDevice(true);
            
            DialogResult = DialogResult.OK;
        }
        Image GetTailImage(LBItem item)
        {
            return ImagesManager.General.DetailArrow;
        }
        #endregion

        #region SearchDevice
        /// <summary>
        /// Works as a toggle, with the argument as the current state: false starts a new search and
        /// true stops one. Either way the shared worker queue is cleared first, so pending polls
        /// from an earlier run are dropped.
        /// </summary>
        private void SearchDevice(bool searchStarted)
        {
            isSerarchStarted = searchStarted;
            HartService.Entity.AsyncWorker.ClearList();
            if (!isSerarchStarted)
            {
                _items.Clear();
                // Set before queuing because the callback and its retry loop do nothing while the
                // flag is false.
                isSerarchStarted = true;
                if (startAddress == 0)
                {
                    // Only address 0 is queued here; the callback queues 1..endAddress if nobody
                    // answers at 0.
                    HartService.Entity.AsyncWorker.Add(new XAsyncCall((byte)0, new XAsyncCallBack(PollingHartDevcieCallBack), 1, 1, null));
                }
                else
                {
                    for (byte paddress = startAddress; paddress <= endAddress; paddress++)
                        HartService.Entity.AsyncWorker.Add(new XAsyncCall(paddress, new XAsyncCallBack(PollingHartDevcieCallBack), 1, 1, null));
                }
            }
            else
            {
                // Stopping hides the progress display and sets the start icon; starting never
                // changes the icon here, so btnSearch_Tapped sets it afterwards.
                isSerarchStarted = false;
                searchAnimation.Visible = false;
                lblAddress.Visible = false;
                btnSearch.Image = ImagesManager.General.SearchStart;
            }
        }
        /// <summary>
        /// Runs one poll for the address in call.Param. On the UI thread it shows that address,
        /// then polls up to retryTimes while the search is running. A hit at address 0 adds the
        /// device and ends the search; a miss at 0 queues 1..endAddress. Reaching endAddress also
        /// ends the search.
        /// </summary>
        void PollingHartDevcieCallBack(XAsyncCall call, out XAsyncCallResult callResult)
        {
            // Stays at the -1 value unless a device answers, when it becomes Succeed.
            callResult = (XAsyncCallResult)(-1);
            byte pollingAddress = (byte)call.Param;
            // Label updates go through UIHelper because this method may run on the worker rather
            // than on the UI thread; the flag is checked so a stopped search shows nothing.
            UIHelper.UIThreadSafe(this, delegate
            {
                if (isSerarchStarted)
                {
                    if (searchAnimation.Visible == false)
                    {
                        searchAnimation.Visible = true;
                        lblAddress.Visible = true;
                    }
                    lblAddress.Text = pollingAddress.ToString();
                }
            });
            try
            {
                HartUniversalDevice hartDevice = null;

                int retry = 0;
                // Checking isSerarchStarted on each pass lets a stop end the retries early.
                while (retry < retryTimes && isSerarchStarted)
                {
                    retry++;
                    // Address 0 gets its own branch because a device found there ends the whole
                    // search, while hits at other addresses let polling go on.
                    if (pollingAddress == 0)
                    {
                        if (delayTime > 0)
                            Thread.Sleep(delayTime);
                        hartDevice = HartService.Entity.StartToPollDevice(pollingAddress);
                        if (hartDevice != null)
                        {
                            callResult = XAsyncCallResult.Succeed;
                            string tag = string.Empty, deviceType = string.Empty;

                            try
                            {
                                // DeviceType and Tag are read by property name through reflection;
                                // any failure is swallowed and leaves the string empty, so the
                                // device is still listed with a blank tag.
                                deviceType = hartDevice.GetType().GetProperty("DeviceType").GetGetMethod().Invoke(hartDevice, null).ToString();
                                tag = hartDevice.GetType().GetProperty("Tag").GetGetMethod().Invoke(hartDevice, null).ToString();
                            }
                            catch
                            { }

                            // The device is added and the search stopped on the UI thread, since
                            // both touch _items and controls.
                            UIHelper.UIThreadInvoke(this, delegate
                            {
                                AddDevice(hartDevice, deviceType, tag);
                                if (isSerarchStarted)
                                    SearchDevice(true);
                            }, delegate
                            {
                            });
                            break;
                        }
                    }
                    else
                    {
                        hartDevice = HartService.Entity.StartToPollDevice(pollingAddress);
                        if (hartDevice != null)
                        {
                            callResult = XAsyncCallResult.Succeed;
                            string tag = string.Empty, deviceType = string.Empty;

                            try
                            {
                                deviceType = hartDevice.GetType().GetProperty("DeviceType").GetGetMethod().Invoke(hartDevice, null).ToString();
                                tag = hartDevice.GetType().GetProperty("Tag").GetGetMethod().Invoke(hartDevice, null).ToString();
                            }
                            catch
                            { }

                            UIHelper.UIThreadInvoke(this, delegate
                            {
                                AddDevice(hartDevice, deviceType, tag);
                            }, delegate
                             {
                             });
                            break;
                        }
                    }
                }

                // If nothing answered at address 0, the remaining addresses are queued on the UI
                // thread, but only while the search is still on, so a stop during the poll queues
                // nothing.
                if (hartDevice == null)
                {
                    if (pollingAddress == 0)
                    {
                        UIHelper.UIThreadInvoke(this, new UIThreadDelegate(delegate
                        {
                            if (isSerarchStarted)
                            {
                                for (byte paddress = 1; paddress <= endAddress; paddress++)
                                    HartService.Entity.AsyncWorker.Add(new XAsyncCall(paddress, new XAsyncCallBack(PollingHartDevcieCallBack), 1, 1, null));
                            }
                        }), delegate
                        {
                        }
                        );
                    }                    
                }

                // The last address in the sweep ends the search whether or not a device answered
                // there, so the animation and label are hidden and the start icon comes back.
                if (pollingAddress == endAddress)
                {
                    UIHelper.UIThread(this, delegate
                                 {
                                     if (isSerarchStarted)
                                         SearchDevice(true);
                                 });
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Ignores null devices and duplicates by polling address, so an address that answers twice
        /// is listed once.
        /// </summary>
        private void AddDevice(HartUniversalDevice hartDevice, string deviceType, string tag)
        {
            if ((hartDevice != null) && !IsDeviceExist(hartDevice))
            {
                PollingItem pi = new PollingItem(deviceType, tag, hartDevice);
                _items.Add(pi);
                RefreshListBox();
            }
        }
        /// <summary>
        /// Linear scan comparing PollingAddress only; other identity fields are not checked.
        /// </summary>
        private bool IsDeviceExist(HartUniversalDevice hartDevice)
        {
            foreach (PollingItem pi in _items)
            {
                if (pi.Device.PollingAddress == hartDevice.PollingAddress)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// The list box is told the new count before it is redrawn, so GetData is asked for ranges
        /// that fit inside _items.
        /// </summary>
        private void RefreshListBox()
        {
            _listBox.TotalItemCount = _items.Count;
            _listBox.Update();
            _listBox.Refresh();
        }
        #endregion

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        private void btnMenu()
        {
            DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Passes the current state so SearchDevice toggles it, then sets the icon from the new
        /// state: stop while running, start while idle.
        /// </summary>
        private void btnSearch_Tapped(object sender, EventArgs e)
        {
            SearchDevice(isSerarchStarted);
            btnSearch.Image = isSerarchStarted ? ImagesManager.General.SearchStop : ImagesManager.General.SearchStart;
        }
        /// <summary>
        /// Hands the form to the static OnCallControlCenter callback only when one has been set.
        /// </summary>
        private void titleBar_Tapped(object sender, System.EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        /// <summary>
        /// Paints the background first and then has ArcForm draw its bitmaps on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(
                    e.Graphics, _background,
                    this.ClientRectangle, this.ClientRectangle, Color.Black);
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

        /// <summary>
        /// Builds the title bar, the back and search icon buttons and the address label, and hooks
        /// their Tapped handlers, before the constructor applies images and fonts.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnSearch = new ucIconButton();
            this.btnBack = new ucIconButton();
            this.lblAddress = new ucLabel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new Point(405, 664);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(395, 136);
            this.btnSearch.TabIndex = 7;
            this.btnSearch.TransParent = false;
            this.btnSearch.Tapped += new EventHandler(this.btnSearch_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(395, 136);
            this.btnBack.TabIndex = 6;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new EventHandler(this.btnBack_Tapped);
            // 
            // lblAddress
            // 
            this.lblAddress.DashBorder = false;
            this.lblAddress.Location = new Point(24, 354);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new Size(92, 92);
            this.lblAddress.TabIndex = 16;
            this.lblAddress.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblAddress.Transparent = false;
            // 
            // PollingForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PollingForm";
            this.Text = "PollingForm";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Immutable row for the polling list: the type and tag strings read at poll time plus the
    /// device object used to connect; the setters are private, so the values are fixed by the
    /// constructor.
    /// </summary>
    public class PollingItem
    {
        public PollingItem(string deviceType, string tag, HartUniversalDevice device)
        {
            DeviceType = deviceType;
            Tag = tag;
            Device = device;
        }
        string deviceType;
        public string DeviceType
        {
            get { return deviceType; }
            private set { deviceType = value; }
        }
        string tag;
        public string Tag
        {
            get { return tag; }
            private set { tag = value; }
        }
        HartUniversalDevice device;
        public HartUniversalDevice Device
        {
            get { return device; }
            private set { device = value; }
        }
    }
}

/*
 * A full-screen modeless HART polling page. The user first picks one of three wiring types, and
 * the matching channel is loaded into the electricity module. The page then scans HART polling
 * addresses through the shared HartService async worker. Each device that answers is listed once
 * per polling address. Tapping a listed device connects to it and closes the page with a true
 * result. The scan flag isSerarchStarted is shared between the UI thread and the worker callbacks,
 * and each callback checks it before it does more work.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.FieldBus.HART.Device;
using SelreFen.OS.Async;
using VALDENOR.Resources;
using VALDENOR.FieldBus.HARTDD;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Module.Electricity;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using SelreFen.OS;
using VALDENOR.Windows.Helper;
using VALDENOR.FieldBus.HART;



namespace VALDENOR.UI.HART
{
    /// <summary>
    /// The wiring buttons and the search animation are created in the constructor rather than in
    /// InitializeComponent, and the list box is created in InitialListBox.
    /// </summary>
    public class SearchingForm : ucModalessForm
    {
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucLabel lblAddress;
        private VALDENOR.Windows.Controls.ucIconButton btnSearch;
        private VALDENOR.Windows.Controls.ucListBox _listBox;

        /// <summary>
        /// Releases the designer container before the base form is disposed; the HartService
        /// clean-up is done separately in SearchingForm_Disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the 800x800 borderless page: the title bar at the top, the address label in the
        /// middle and an 800x146 search toggle button along the bottom edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.lblAddress = new VALDENOR.Windows.Controls.ucLabel();
            this.btnSearch = new VALDENOR.Windows.Controls.ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // lblAddress
            //             
            this.lblAddress.DashBorder = false;
            this.lblAddress.Location = new System.Drawing.Point(24, 354);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(92, 92);
            this.lblAddress.TabIndex = 15;
            this.lblAddress.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Default;
            this.lblAddress.Transparent = false;
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(0, 654);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(800, 146);
            this.btnSearch.TabIndex = 16;
            this.btnSearch.TransParent = false;
            this.btnSearch.Tapped += new System.EventHandler(this.btnSearch_Tapped);
            // 
            // SearchingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SearchingForm";
            this.Text = "SearchingForm";
            this.ResumeLayout(false);

        }
        #region Readonly & Static Fields

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// A five-frame animation centred on the page that is shown while a scan runs.
        /// </summary>
        private VALDENOR.Windows.Controls.ucAnimation searchAnimation = null;

        private VALDENOR.Windows.Controls.ucButton btnIPIR = null;

        private VALDENOR.Windows.Controls.ucButton btnEPIR = null;

        private VALDENOR.Windows.Controls.ucButton btnEPER = null;              

        /// <summary>
        /// Drawn as the page background in OnPaint and also used as the search button's background.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.FullBackground;

        /// <summary>
        /// Backs the list box in the order devices were found; AddDevice keeps polling addresses
        /// unique and GetData pages through it.
        /// </summary>
        private List<PollingItem> _items = new List<PollingItem>();

        #endregion

        #region Public Properties

        /// <summary>
        /// A shortcut to the HART instance owned by HartService.
        /// </summary>
        public VALDENOR.FieldBus.HART.Hart HART
        {
            get
            {
                return VALDENOR.Module.Electricity.Hart.HartService.Entity.HART;
            }
        }

        #endregion       

        #region Private Fields
        private byte startAddress = 0;

        /// <summary>
        /// Last address scanned; the callback for this address ends the scan.
        /// </summary>
        private byte endAddress = Hart.POLLING_ADDRESS_MAX;

        /// <summary>
        /// True while a scan runs. Worker callbacks read it to stop retrying and to stop queuing
        /// more addresses.
        /// </summary>
        private bool isSerarchStarted = false;

        /// <summary>
        /// Number of polls per address in PollingHartDevcieCallBack; 1 means a single attempt.
        /// </summary>
        private int retryTimes = 1;

        /// <summary>
        /// Milliseconds to sleep before each poll of address 0 only; 0 skips the sleep.
        /// </summary>
        private int delayTime = 0;
        #endregion

        #region Constructors

        /// <summary>
        /// Builds the wiring choice screen. The search controls stay hidden until a wiring type
        /// loads successfully.
        /// </summary>
        public SearchingForm() : base()
        {
            InitializeComponent();
            this.SuspendLayout();
            this.BackColor = ThemesManager.Theme.FullScreenBackColor ;
           
            titleBar.Title = StringsManager.GetString("HART_Polling");
			titleBar.Style = TitleBarStyle.Close;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            lblAddress.Font = new Font("Arial", 30, FontStyle.Bold);
            lblAddress.Transparent = false;
            lblAddress.BackColor = ThemesManager.Theme.FullScreenBackColor;

            btnSearch.BackgroundImage = _background;
            btnSearch.IsUseLocationDrawBackbmp = true;
            btnSearch.Image = ImagesManager.General.SearchStop;

            searchAnimation = new ucAnimation(new Image[] {ImagesManager.MainScreen.HartSearch1,
                                                    ImagesManager.MainScreen.HartSearch2,ImagesManager.MainScreen.HartSearch3,
                                                    ImagesManager.MainScreen.HartSearch4, ImagesManager.MainScreen.HartSearch5});
            searchAnimation.Size = new System.Drawing.Size(120, 120);
            searchAnimation.Location = new Point(340, 340);
            searchAnimation.Parent = this;

            #region //hart 类型
            // Each wiring button's Tag holds its channel code, which btnHARTType_Tapped casts back
            // to choose the channel to load.
            btnIPIR = new ucButton();
            btnIPIR.Size = new Size(564, 150);
            btnIPIR.Location = new Point(118, 150); 
            btnIPIR.Tag = EInternalChannelCode.HartIPIR;
            btnIPIR.TextRect = new Rectangle(17, 0, 160, 150);                     
            btnIPIR.DrawImageWithDefaultClrKey = true;
            btnIPIR.BackColor = btnIPIR.ActivedBackColor = ThemesManager.Theme.FullScreenBackColor;
            // The button for the channel code the HART channel currently uses gets the active
            // image.
            if (Electricity.Entity.HARTChannel.InternalElectricItemCode == EInternalChannelCode.HartIPIR)
            {
                btnIPIR.Image = ImagesManager.MainScreen.HartWiringIPIRActive;
            }
            else
            {
                btnIPIR.Image = ImagesManager.MainScreen.HartWiringIPIR;
            }
            btnIPIR.Text = StringsManager.GetString("HART_IPIR");
            btnIPIR.Tapped += new EventHandler(btnHARTType_Tapped);
            btnIPIR.Parent = this;
            

            btnEPIR = new ucButton();
            btnEPIR.Size = new Size(564, 150);
            btnEPIR.Location = new Point(118, 325);
            btnEPIR.Tag = EInternalChannelCode.HartEPIR;
            btnEPIR.TextRect = new Rectangle(17, 0, 160, 150);
            btnEPIR.DrawImageWithDefaultClrKey = true;
            btnEPIR.BackColor = btnEPIR.ActivedBackColor = ThemesManager.Theme.FullScreenBackColor;
            if (Electricity.Entity.HARTChannel.InternalElectricItemCode == EInternalChannelCode.HartEPIR)
            {

                btnEPIR.Image = ImagesManager.MainScreen.HartWiringEPIRActive;
            }
            else
            {
                btnEPIR.Image = ImagesManager.MainScreen.HartWiringEPIR;
            }
            btnEPIR.Text = StringsManager.GetString("HART_EPIR");
            btnEPIR.Tapped += new EventHandler(btnHARTType_Tapped);
            btnEPIR.Parent = this;
            

            btnEPER = new ucButton();
            btnEPER.Size = new Size(564, 150);
            btnEPER.Location = new Point(118, 500);
            btnEPER.Tag = EInternalChannelCode.HartEPER;
            btnEPER.TextRect = new Rectangle(17, 0, 160, 150);
            btnEPER.DrawImageWithDefaultClrKey = true;
            btnEPER.BackColor = btnEPER.ActivedBackColor = ThemesManager.Theme.FullScreenBackColor;
            if (Electricity.Entity.HARTChannel.InternalElectricItemCode == EInternalChannelCode.HartEPER)
            {
                btnEPER.Image = ImagesManager.MainScreen.HartWiringEPERActive;                
            }
            else
            {
                btnEPER.Image = ImagesManager.MainScreen.HartWiringEPER;
            }
            btnEPER.Text = StringsManager.GetString("HART_EPER");
            btnEPER.Tapped += new EventHandler(btnHARTType_Tapped);
            btnEPER.Parent = this;
            #endregion

            InitialListBox();
            
            // Only the three wiring buttons are visible at first; btnHARTType_Tapped swaps them
            // for the search controls.
            searchAnimation.Visible = lblAddress.Visible = btnSearch.Visible = false;
            // Set for as long as this page exists and cleared again in SearchingForm_Disposed.
            HartService.Entity.PollingDisaEnable = true;
            // Drops any calls still queued on the shared worker so that no earlier polling runs
            // into this page.
            HartService.Entity.AsyncWorker.ClearList();
            this.Disposed += new EventHandler(SearchingForm_Disposed);            
            this.ResumeLayout(false);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Loads the HART channel variant named by the tapped button's Tag. Only when LoadChannel
        /// returns true does the page switch to searching.
        /// </summary>
        private void btnHARTType_Tapped(object sender, EventArgs e)
        {
            ucButton btnHARTType = sender as ucButton;
            bool wiringEnable = false;
            // The cast assumes the sender is one of the three wiring buttons, whose Tags are set
            // in the constructor.
            switch ((EInternalChannelCode)btnHARTType.Tag)
            {
                case EInternalChannelCode.HartIPIR:
                    if (Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel, 
                        Electricity.Entity.HARTChannel.HartIPIR))
                    {
                        wiringEnable = true;
                    }
                    break;
                case EInternalChannelCode.HartEPIR:
                    if (Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel,
                        Electricity.Entity.HARTChannel.HartEPIR))
                    {
                        wiringEnable = true;
                    }
                    break;
                case EInternalChannelCode.HartEPER:
                    if (Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel,
                        Electricity.Entity.HARTChannel.HartEPER))
                    {
                        wiringEnable = true;
                    }
                    break;
            }                        
            if(wiringEnable)
            {                
                btnIPIR.Visible = btnEPIR.Visible = btnEPER.Visible = false;
                btnSearch.Visible = searchAnimation.Visible = lblAddress.Visible = true;

                // Earlier connections and devices are dropped before the new scan starts, and the
                // connection is reported as lost.
                HartService.Entity.HART.ClearAllConnectedDevices();      
                HartService.Entity.HART.Devices.Clear();
                // Reading is stopped so that it does not compete with the polling calls queued
                // next.
                HartService.Entity.StopToReadHart();
                // Passing false starts a new scan (see SearchDevice).
                SearchDevice(false);
            }
            else
            {
                // Loading failed, so the wiring buttons stay in place for another choice.
                Sound.Error();
            }
        }
        /// <summary>
        /// Undoes the constructor's HartService settings and drops queued polling calls when the
        /// page goes away.
        /// </summary>
        private void SearchingForm_Disposed(object sender,EventArgs e)
        {
            HartService.Entity.PollingDisaEnable = false;
            HartService.Entity.AsyncWorker.ClearList();                                   
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the list box once and connects it to this form's data, drawing, click and tail
        /// image callbacks.
        /// </summary>
        private void InitialListBox()
        {
            if (_listBox == null)
            {
                _listBox = new ucListBox(true);
                _listBox.FirstBorder = true;
                _listBox.BackColor = ThemesManager.Theme.FullScreenBackColor;
                _listBox.GetData = new ucListBox.GetDataHandler(GetData);
                _listBox.DrawItem = new ucListBox.DrawItemHandler(DrawItem);
                _listBox.OnItemClicked = new ucListBox.OnItemClickedHanlder(OnItemClicked);
                _listBox.GetTailImage = new ucListBox.GetTailImageHandler(GetTailImage);
                _listBox.Location = new Point(150, 160);
                _listBox.Size = new System.Drawing.Size(500,480);

                // With 480 pixels of height and 80 per item, six rows fit on screen.
                _listBox.ItemHeight = 80;
                _listBox.Parent = this;
            }
        }

        /// <summary>
        /// Draws one row as "&lt;polling address&gt; &lt;tag&gt;", left aligned and vertically
        /// centred.
        /// </summary>
        private void DrawItem(Graphics g, LBItem lbItem)
        {
            PollingItem item = lbItem.BindingContext as PollingItem;
            string strData = string.Format("{0} {1}", 
                item.Device.PollingAddress,item.Tag);
            // The text area starts 10 pixels in from the item's left edge and ends 20 pixels short
            // of its right edge.
            Rectangle rectText = new Rectangle(lbItem.Rect.X, lbItem.Rect.Y, lbItem.Rect.Width - 20, lbItem.Rect.Height);
            g.DrawString(strData, lbItem.TextFont, lbItem.TextBrush, new Rectangle(rectText.Left + 10, rectText.Top, rectText.Width - 10, rectText.Height), ucGenericPageList<PollingItem,PollingItem>.MiddleLeftFormat);
        }

        /// <summary>
        /// Page source for the list box: returns up to count items starting at index, cut off at
        /// the end of _items.
        /// </summary>
        private List<object> GetData(int index, int count)
        {
            int DBCount = _items.Count;
            if (DBCount == 0)
            {
                return new List<object>();
            }
            // For example, with 5 items, index 3 and count 4, index + count = 7 > 5, so realCount
            // = 2 and items 3 and 4 are returned.
            int realCount = index + count > DBCount ? DBCount - index : count;
            List<PollingItem> selectedData = _items.GetRange(index, realCount);
            List<object> retData = selectedData.ConvertAll<object>(x => x);

            return retData;
        }

        /// <summary>
        /// Opens the tapped device. A missing DD file only asks for confirmation, and a failed
        /// connection leaves the page open.
        /// </summary>
        private void OnItemClicked(LBItem item)
        {
            HartUniversalDevice device = (item.BindingContext as PollingItem).Device;
            if (device == null) return;

            HartDDDevice hartDDDevice = new HartDDDevice(VALDENOR.Module.Electricity.Hart.HartService.Entity.HART, device.IdentifierInfo);
            string filePath = hartDDDevice.FindDDfilePath();
            if (string.IsNullOrEmpty(filePath))
            {
                // The "*" markers in the resource string become line breaks. Answering No cancels
                // the connection.
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("HART_DDNotFound").Replace(@"*", "\r\n"),
                    StringsManager.GetString("HART"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }

            if (!VALDENOR.Module.Electricity.Hart.HartService.Entity.ConnectToHartDevice(hartDDDevice, false))
            {
                return;
            }
            // SearchDevice(true) stops a running scan before the page closes.
            if (isSerarchStarted)
            {
                SearchDevice(true);
            }
            Close();
            if (ModalessFormResult != null)
            {
                ModalessFormResult(this, true);
            }
        }

        /// <summary>
        /// Every row shows the same detail arrow.
        /// </summary>
        private Image GetTailImage(LBItem item)
        {
            return ImagesManager.General.DetailArrow;
        }

        /// <summary>
        /// The parameter means "a scan is already running". False starts a scan and true stops one,
        /// so btnSearch_Tapped toggles by passing the current flag.
        /// </summary>
        private void SearchDevice(bool searchStarted)
        {
            searchAnimation.Visible = true;
            lblAddress.Visible = true;
            isSerarchStarted = searchStarted;
            // Runs in both branches, so stopping also drops every address still queued.
            HartService.Entity.AsyncWorker.ClearList();           
            if (!isSerarchStarted)
            {
                _items.Clear();
                isSerarchStarted = true;
                // With startAddress 0, only address 0 is queued. The callback for address 0 queues
                // addresses 1 to endAddress only if no device answers there.
                if (startAddress == 0)
                {
                    HartService.Entity.AsyncWorker.Add(new XAsyncCall((byte)0, PollingHartDevcieCallBack,1,1,null));
                }
                else
                {
                    for (byte pollingAddress = startAddress; pollingAddress <= endAddress; pollingAddress++)
                    {
                        HartService.Entity.AsyncWorker.Add(new XAsyncCall(pollingAddress, PollingHartDevcieCallBack,1,1,null));
                    }
                }
            }
            else
            {
                // Stopping hides the progress display and shows the start icon so that the next
                // tap starts a new scan.
                isSerarchStarted = false;
                searchAnimation.Visible = false;
                this.lblAddress.Visible = false;
                btnSearch.Image = ImagesManager.General.SearchStart;
            }
        }

        /// <summary>
        /// Runs on the async worker for one polling address, passed in call.Param. The address
        /// label is updated on the UI thread, and list changes are made through UIHelper.
        /// </summary>
        private void PollingHartDevcieCallBack(XAsyncCall call, out XAsyncCallResult callResult)
        {
            // Stays Failed unless a device answers.
            callResult = XAsyncCallResult.Failed;
            byte tempAddress = (byte)call.Param;
            // Shows the address being polled. The animation is shown again in case a stop hid it
            // while a callback was already running.
            UIHelper.UIThreadSafe(this, delegate
            {
                if (isSerarchStarted)
                {
                    if (!searchAnimation.Visible)
                    {
                        searchAnimation.Visible = true;
                        this.lblAddress.Visible = true;
                    }

                    this.lblAddress.Text = tempAddress.ToString();
                }                
            });
            try
            {
                HartUniversalDevice device = null;
                int index = 0;
                // Each pass polls once. The loop stops after retryTimes attempts, when the scan is
                // stopped, or with break once a device answers.
                while (index < retryTimes && isSerarchStarted)
                {
                    index++;
                    if (tempAddress == 0)
                    {                        
                        // The delay applies only to address 0, before each attempt on it.
                        if (delayTime > 0)
                        {
                            Thread.Sleep(delayTime);
                        }

                        device = HartService.Entity.StartToPollDevice(tempAddress);
                        if (device != null)
                        {
                            callResult = XAsyncCallResult.Successed;
                            string tag = string.Empty;
                            string deviceType = string.Empty;
                            try
                            {
                                // DeviceType and Tag are read by reflection. If either property is
                                // missing or null, the exception is swallowed and the empty string
                                // is kept.
                                deviceType = device.GetType().GetProperty("DeviceType").GetGetMethod().Invoke(device, null).ToString();
                                tag = device.GetType().GetProperty("Tag").GetGetMethod().Invoke(device, null).ToString();
                            }
                            catch
                            {
                            }

                            // A device at address 0 is added and the scan is then stopped, so no
                            // other addresses are queued.
                            UIHelper.UIThreadInvoke(this, delegate
                            {
                                this.AddDevice(device, deviceType, tag);
                                if (isSerarchStarted)
                                {
                                    SearchDevice(true);
                                }
                            },
                            delegate
                            {
                            });
                            break;
                        }
                    }
                    else
                    {
                        device = VALDENOR.Module.Electricity.Hart.HartService.Entity.StartToPollDevice(tempAddress);
                        if (device != null)
                        {
                            callResult = XAsyncCallResult.Successed;
                            string tag = string.Empty;
                            string deviceType = string.Empty;
                            try
                            {
                                deviceType = device.GetType().GetProperty("DeviceType").GetGetMethod().Invoke(device, null).ToString();
                                tag = device.GetType().GetProperty("Tag").GetGetMethod().Invoke(device, null).ToString();
                            }
                            catch
                            {
                            }
                            // A device at a nonzero address is added and the scan goes on to the
                            // next queued address.
                            UIHelper.UIThreadInvoke(this, delegate
                            {
                                this.AddDevice(device, deviceType, tag);
                            },
                            delegate
                            {
                            });
                            break;
                        }
                    }
                }
                // When address 0 stays silent and the scan still runs, addresses 1 to endAddress
                // are queued one call each.
                if (device == null)
                {
                    if (tempAddress == 0)
                    {
                        UIHelper.UIThreadInvoke(this, delegate
                        {
                            if (isSerarchStarted)
                            {
                                for (byte pollingAddress = 1; pollingAddress <= endAddress; pollingAddress++)
                                {
                                    HartService.Entity.AsyncWorker.Add(new XAsyncCall(pollingAddress, PollingHartDevcieCallBack,1,1,null));
                                }
                            }
                        },
                        delegate
                        {
                        });
                    }
                }

                // The call for the last address ends the scan whether or not a device answered
                // there. Calls already queued are dropped by SearchDevice's ClearList.
                if (tempAddress == endAddress)
                {
                    UIHelper.UIThread(this, delegate
                    {
                        if (isSerarchStarted)
                        {
                            SearchDevice(true);
                        }
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds one row per polling address; a second answer from an address already listed is
        /// ignored.
        /// </summary>
        private void AddDevice(HartUniversalDevice hartDevice,string deviceType,string tag)
        {
            if (hartDevice != null && !IsDeviceExist(hartDevice))
            {
                var item = new PollingItem(deviceType, tag, hartDevice);
                _items.Add(item);
                RefreshListBox();
            }
        }

        /// <summary>
        /// A linear search over _items that compares only polling addresses.
        /// </summary>
        private bool IsDeviceExist(HartUniversalDevice hartDevice)
        {
            foreach (var item in _items)
            {
                if (item.Device.PollingAddress == hartDevice.PollingAddress)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// TotalItemCount tells the list box how far it may page through GetData, and the repaint
        /// then shows the new row.
        /// </summary>
        private void RefreshListBox()
        {
            _listBox.TotalItemCount = _items.Count;
            _listBox.Update();
            _listBox.Refresh();
        }
        #endregion

        /// <summary>
        /// Toggles the scan: a running scan is stopped, and an idle page starts a new one. The icon
        /// then shows the action the next tap will take (stop while scanning).
        /// </summary>
        private void btnSearch_Tapped(object sender, EventArgs e)
        {
            SearchDevice(isSerarchStarted);
            btnSearch.Image = isSerarchStarted ? ImagesManager.General.SearchStop : ImagesManager.General.SearchStart;
        }

        /// <summary>
        /// Closing from the title bar reports false to the ModalessFormResult listener, unlike the
        /// true sent after a successful device connection.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            Close();
            if (ModalessFormResult != null)
            {
                ModalessFormResult(this, false);
            }
        }

        /// <summary>
        /// Paints the background with black as the colour key, then has ArcForm redraw its bitmaps.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

    }
}

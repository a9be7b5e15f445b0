/*
 * A touch menu of hardware tests that other processes also drive by window messages. Entity hands
 * out one MainForm, building a new one when none exists or the last was disposed. Menu buttons and
 * WM_COPYDATA commands both reach the same tap handlers, which show a test form's own Entity
 * through ShowEntityForm and remember it in Preform. Results come back through WriterTestStatus,
 * which keeps the per-slot status bytes, republishes all of them to shared memory and relabels the
 * matching button.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Resources.Themes;
using VALDENOR.Windows.Controls;
using Tools.Forms;
using Tools.ScreenCheck;
using SelreFen.OS;

namespace Tools.ScreenCheck
{
    /// <summary>
    /// Test menu, created on demand through Entity. Other programs drive it with WM_COPYDATA text
    /// commands.
    /// </summary>
    public class MainForm : ucWndProcForm
    {
        /// <summary>
        /// Backing field for Entity. It is null until first access, and after btnClose it still
        /// refers to the disposed form until Entity is read again.
        /// </summary>
        static MainForm entity = null;
        public static MainForm Entity
        {
            get
            {
                // A disposed menu counts as missing. The new MainForm has a fresh all-zero status
                // array, and its constructor publishes it, so earlier results in shared memory are
                // reset.
                if (entity == null || entity.IsDisposed)
                {
                    entity = new MainForm();
                }
                return entity;
            }
        }
        /// <summary>
        /// Read only by the constructor. True hides the key and audio buttons; false shows them.
        /// </summary>
        public static bool IsScreenCheckOnly = false;
        /// <summary>
        /// One byte per test slot, published to shared memory: 0 untested, 1 pass, 2 fail. Slots
        /// are 0 DeadPixel, 1 Drawer, 2 Audio, 3 Light, 4 WiFi, 6 Ble, 7 USBMemory, 8 KeyTest.
        /// </summary>
        byte[] _testStatus = new byte[9];
        public void WriterTestStatus(int index, bool testPassed)
        {
            // An out-of-range index is ignored, and nothing is written.
            if (index < 0 || index > 8) return;
            // A later call for the same slot overwrites the earlier result. For example,
            // WriterTestStatus(3, false) sets slot 3 to 2, so the array published below is
            // 0,0,0,2,0,0,0,0,0.
            _testStatus[index] = testPassed ? (byte)1 : (byte)2;
            // The whole 9-byte array is rewritten each time, so readers always see every slot
            // together.
            MappedMemoryWriter.Write(_testStatus);

            // The label is rebuilt from a fixed name each time, so a second result replaces the
            // first. For example, slot 3 failing gives "Light(Fail)".
            string strResult = testPassed ? "PASS" : "Fail";
            // Slot 5 is stored and published but has no button label to update.
            switch (index)
            {
                case 0: btnDeadPixels.Text = string.Format("{0}({1})", "DeadPixel", strResult); break;
                case 1: btnDrawer.Text = string.Format("{0}({1})", "Drawer", strResult); break;
                case 2: btnAudio.Text = string.Format("{0}({1})", "Audio", strResult); break;
                case 3: btnLight.Text = string.Format("{0}({1})", "Light", strResult); break;
                case 4: btnWiFi.Text = string.Format("{0}({1})", "WiFi", strResult); break;
                case 6: btnBle.Text = string.Format("{0}({1})", "Ble", strResult); break;
                case 7: btnUSBMenory.Text = string.Format("{0}({1})", "USBMemory", strResult); break;
                case 8: btnKey.Text = string.Format("{0}({1})", "KeyTest", strResult); break;
            }
        }

        /// <summary>
        /// The test form shown most recently, or null until one is opened. The MainForm command
        /// hides it, and unrecognised command text is passed to it.
        /// </summary>
        ucForm Preform = null;
        /// <summary>
        /// Only one test form is visible at a time. The previous one is hidden, not disposed, so
        /// its singleton keeps its state.
        /// </summary>
        private void ShowEntityForm(ucForm form)
        {
            // When the same form is shown again, it is hidden and then shown once more.
            if (Preform != null) Preform.Hide();
            Preform = form;
            form.Show();
            // Refresh repaints the form at once instead of waiting for a later paint message.
            form.Refresh();
        }
        public MainForm()
        {
            InitializeComponent();
            // Read in the constructor, so IsScreenCheckOnly must be set before Entity is first
            // accessed.
            if (IsScreenCheckOnly)
            {
                // The designer creates both buttons hidden, so each branch sets their visibility
                // explicitly.
                btnKey.Visible = false;
                btnAudio.Visible = false;
            }
            else
            {
                btnKey.Visible = true;
                btnAudio.Visible = true;
            }
            // Publishes the starting status, with every slot 0, as soon as the menu exists.
            MappedMemoryWriter.Write(_testStatus);
        }

        #region designer Methods
        /// <summary>
        /// Each handler reads its test form's Entity at tap time, so that form is created on first
        /// use. DefWndProc calls these same handlers for the matching text commands.
        /// </summary>
        private void btnDeadPixels_Tapped(object sender, EventArgs e)
        {
            ShowEntityForm(DeadPixelsForm.Entity);
        }
        private void btnDrawer_Tapped(object sender, EventArgs e)
        {
            ShowEntityForm(DrawerForm.Entity);
        }
        private void btnAudio_Tapped(object sender, EventArgs e)
        {
            ShowEntityForm(AudioTestForm.Entity);
        }
        private void btnLight_Tapped(object sender, EventArgs e)
        {
            ShowEntityForm(LightForm.Entity);
        }
        private void btnWiFi_Tapped(object sender, EventArgs e)
        {
            ShowEntityForm(WiFiTestForm.Entity);
        }
        private void btnLAN_Tapped(object sender, EventArgs e)
        {
        }
        private void btnBle_Tapped(object sender, EventArgs e)
        {
            ShowEntityForm(BleTestForm.Entity);
        }
        private void btnUSBMenory_Tapped(object sender, EventArgs e)
        {
            ShowEntityForm(USBMemoryTestForm.Entity);
        }
        private void btnKey_Tapped(object sender, EventArgs e)
        {
            ShowEntityForm(KeyTestForm.Entity);
        }
        /// <summary>
        /// Every WM_COPYDATA is handled here, and other messages go straight to the saved
        /// procedure. The base class's exit command, DESTROY and notify handling therefore do not
        /// run for this form.
        /// </summary>
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM.COPYDATA)
            {
                // lParam points to the sender's COPYDATASTRUCT. cbData bytes are copied from
                // lpData, so a zero-length payload decodes to an empty string. That matches no
                // command and falls to the final branch.
                COPYDATASTRUCT cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                byte[] data = new byte[cds.cbData];
                Marshal.Copy(cds.lpData, data, 0, data.Length);
                string str = Encoding.Default.GetString(data, 0, data.Length);

                // MainForm hides the key test and the current test form, then shows the menu.
                if (!String.IsNullOrEmpty(str) && "MainForm".Equals(str))
                {
                    if (KeyTestForm.Entity != null) KeyTestForm.Entity.Hide();
                    if (Preform != null) Preform.Hide();
                    // Show brings the menu back after the test forms are hidden. Preform keeps its
                    // value, so unrecognised text still goes to that form.
                    Show();
                }
                else if (!String.IsNullOrEmpty(str) && "DEAD_PIXEL_TEST".Equals(str)) btnDeadPixels_Tapped(this, new EventArgs());
                else if (!String.IsNullOrEmpty(str) && "DRAWER_TEST".Equals(str)) btnDrawer_Tapped(this, new EventArgs());
                else if (!String.IsNullOrEmpty(str) && "AUDIO_TEST".Equals(str)) btnAudio_Tapped(this, new EventArgs());
                else if (!String.IsNullOrEmpty(str) && "LIGHT_TEST".Equals(str)) btnLight_Tapped(this, new EventArgs());
                else if (!String.IsNullOrEmpty(str) && "WIFI_TEST".Equals(str)) btnWiFi_Tapped(this, new EventArgs());
                else if (!String.IsNullOrEmpty(str) && "LAN_TEST".Equals(str)) btnLAN_Tapped(this, new EventArgs());
                else if (!String.IsNullOrEmpty(str) && "BLE_TEST".Equals(str)) btnBle_Tapped(this, new EventArgs());
                else if (!String.IsNullOrEmpty(str) && "USB_TEST".Equals(str)) btnUSBMenory_Tapped(this, new EventArgs());
                else if (!String.IsNullOrEmpty(str) && "KEY_TEST".Equals(str)) btnKey_Tapped(this, new EventArgs());
                else
                {
                    // Unrecognised text is offered to the current test form. The reply is zero
                    // whether or not it was handled.
                    bool retValue = Preform != null && Preform.ReceiveSCPI(str);
                    if (!retValue)
                        return IntPtr.Zero;
                }
                return IntPtr.Zero;
            }
            else
                return Native.CallWindowProc(prevWndProc, hWnd, msg, wParam, lParam);
        }
        #endregion

        /// <summary>
        /// Only this button is wired through Click. The ucButton controls use their Tapped event.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Disposing the menu closes it, and Entity builds a new one on next access.
            this.Dispose();
        }

        #region Designer
        private VALDENOR.Windows.Controls.ucButton btnDeadPixels;
        private VALDENOR.Windows.Controls.ucButton btnDrawer;
        private VALDENOR.Windows.Controls.ucButton btnAudio;
        private VALDENOR.Windows.Controls.ucButton btnLight;
        private VALDENOR.Windows.Controls.ucButton btnWiFi;
        private VALDENOR.Windows.Controls.ucButton btnBle;
        private VALDENOR.Windows.Controls.ucButton btnUSBMenory;
        private System.Windows.Forms.Button btnClose;
        private VALDENOR.Windows.Controls.ucButton btnKey;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases this class's own components container, then runs the base class's Dispose,
        /// which handles its separate field of the same name.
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
        /// The large buttons form a column at x 206. WiFi, Ble and USBMemory are smaller buttons
        /// near x 595 that start disabled and hidden, and nothing in this class enables them.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDeadPixels = new VALDENOR.Windows.Controls.ucButton();
            this.btnDrawer = new VALDENOR.Windows.Controls.ucButton();
            this.btnAudio = new VALDENOR.Windows.Controls.ucButton();
            this.btnLight = new VALDENOR.Windows.Controls.ucButton();
            this.btnWiFi = new VALDENOR.Windows.Controls.ucButton();
            this.btnBle = new VALDENOR.Windows.Controls.ucButton();
            this.btnUSBMenory = new VALDENOR.Windows.Controls.ucButton();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnKey = new VALDENOR.Windows.Controls.ucButton();
            this.SuspendLayout();
            // 
            // btnDeadPixels
            // 
            this.btnDeadPixels.Border = true;
            this.btnDeadPixels.Location = new System.Drawing.Point(206, 107);
            this.btnDeadPixels.Name = "btnDeadPixels";
            this.btnDeadPixels.Size = new System.Drawing.Size(366, 90);
            this.btnDeadPixels.TabIndex = 2;
            this.btnDeadPixels.Text = "DeadPixels";
            this.btnDeadPixels.TransParent = false;
            this.btnDeadPixels.Tapped += new System.EventHandler(this.btnDeadPixels_Tapped);
            // 
            // btnDrawer
            // 
            this.btnDrawer.Border = true;
            this.btnDrawer.Location = new System.Drawing.Point(206, 302);
            this.btnDrawer.Name = "btnDrawer";
            this.btnDrawer.Size = new System.Drawing.Size(366, 90);
            this.btnDrawer.TabIndex = 3;
            this.btnDrawer.Text = "Drawer";
            this.btnDrawer.TransParent = false;
            this.btnDrawer.Tapped += new System.EventHandler(this.btnDrawer_Tapped);
            // 
            // btnAudio
            // 
            this.btnAudio.Border = true;
            this.btnAudio.Location = new System.Drawing.Point(206, 478);
            this.btnAudio.Name = "btnAudio";
            this.btnAudio.Size = new System.Drawing.Size(366, 75);
            this.btnAudio.TabIndex = 4;
            this.btnAudio.Text = "Audio";
            this.btnAudio.TransParent = false;
            this.btnAudio.Visible = false;
            this.btnAudio.Tapped += new System.EventHandler(this.btnAudio_Tapped);
            // 
            // btnLight
            // 
            this.btnLight.Border = true;
            this.btnLight.Location = new System.Drawing.Point(206, 206);
            this.btnLight.Name = "btnLight";
            this.btnLight.Size = new System.Drawing.Size(366, 90);
            this.btnLight.TabIndex = 5;
            this.btnLight.Text = "Light";
            this.btnLight.TransParent = false;
            this.btnLight.Tapped += new System.EventHandler(this.btnLight_Tapped);
            // 
            // btnWiFi
            // 
            this.btnWiFi.Border = true;
            this.btnWiFi.Enabled = false;
            this.btnWiFi.Location = new System.Drawing.Point(595, 400);
            this.btnWiFi.Name = "btnWiFi";
            this.btnWiFi.Size = new System.Drawing.Size(150, 75);
            this.btnWiFi.TabIndex = 6;
            this.btnWiFi.Text = "WiFi";
            this.btnWiFi.TransParent = false;
            this.btnWiFi.Visible = false;
            this.btnWiFi.Tapped += new System.EventHandler(this.btnWiFi_Tapped);
            // 
            // btnBle
            // 
            this.btnBle.Border = true;
            this.btnBle.Enabled = false;
            this.btnBle.Location = new System.Drawing.Point(594, 318);
            this.btnBle.Name = "btnBle";
            this.btnBle.Size = new System.Drawing.Size(150, 75);
            this.btnBle.TabIndex = 8;
            this.btnBle.Text = "Ble";
            this.btnBle.TransParent = false;
            this.btnBle.Visible = false;
            this.btnBle.Tapped += new System.EventHandler(this.btnBle_Tapped);
            // 
            // btnUSBMenory
            // 
            this.btnUSBMenory.Border = true;
            this.btnUSBMenory.Enabled = false;
            this.btnUSBMenory.Location = new System.Drawing.Point(594, 237);
            this.btnUSBMenory.Name = "btnUSBMenory";
            this.btnUSBMenory.Size = new System.Drawing.Size(150, 75);
            this.btnUSBMenory.TabIndex = 10;
            this.btnUSBMenory.Text = "USBMemory";
            this.btnUSBMenory.TransParent = false;
            this.btnUSBMenory.Visible = false;
            this.btnUSBMenory.Tapped += new System.EventHandler(this.btnUSBMenory_Tapped);
            // 
            // btnClose
            // 
            this.btnClose.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold);
            this.btnClose.Location = new System.Drawing.Point(289, 570);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(227, 90);
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnKey
            // 
            this.btnKey.Border = true;
            this.btnKey.Location = new System.Drawing.Point(206, 397);
            this.btnKey.Name = "btnKey";
            this.btnKey.Size = new System.Drawing.Size(366, 75);
            this.btnKey.TabIndex = 13;
            this.btnKey.Text = "KeyTest";
            this.btnKey.TransParent = false;
            this.btnKey.Visible = false;
            this.btnKey.Tapped += new System.EventHandler(this.btnKey_Tapped);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnDeadPixels);
            this.Controls.Add(this.btnDrawer);
            this.Controls.Add(this.btnAudio);
            this.Controls.Add(this.btnLight);
            this.Controls.Add(this.btnWiFi);
            this.Controls.Add(this.btnBle);
            this.Controls.Add(this.btnUSBMenory);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnKey);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MainForm";
            this.Text = "ScreenAndAudioChecker";
            this.ResumeLayout(false);
        }
        #endregion
    }
}

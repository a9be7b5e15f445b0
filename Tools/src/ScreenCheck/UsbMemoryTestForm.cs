/*
 * USB storage test screen. It waits for a USB disk, writes a short ASCII marker to a file on it
 * and reads the file back. Whether the bytes match is reported in status slot 7 of MainForm.Entity
 * before returning to the main form. Attach and removal events from DeviceMonitor start and stop a
 * 500 ms timer that polls for the disk folder, and the first tick that finds it runs the check.
 * Both the check and the Failed button stop the timer and detach from DeviceMonitor before
 * reporting, so later plug events no longer reach this form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using VALDENOR.Core;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;

using SelreFen.IO.Profile;
using SelreFen.OS;
using SelreFen.Media;

using SelreFen.Application.Core;

using Tools.Forms;

namespace Tools.ScreenCheck
{
    public class USBMemoryTestForm : ucForm
    {
        private static USBMemoryTestForm _entity = null;
        private ucLabel lblMSG;
        private ucButton btnFailed;

        private System.Windows.Forms.Timer timer = null;
        private IContainer components = null;

        public static USBMemoryTestForm Entity
        {
            get
            {
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new USBMemoryTestForm();
                }
                return _entity;
            }
        }

        /// <summary>
        /// Outcome reported to slot 7. It stays false until MemoryTest reads back a matching
        /// marker.
        /// </summary>
        public bool _testResult = false;

        /// <summary>
        /// Timer ticks spent waiting for the disk folder, reset by each attach or detach event.
        /// </summary>
        private int tickCount = 0;

        public USBMemoryTestForm()
        {
            InitializeComponent();

            this.lblMSG.Font = this.btnFailed.Font = new Font("Lucida Sans Unicode", 14, FontStyle.Regular);

            this.timer = new System.Windows.Forms.Timer();
            this.timer.Interval = 500;
            this.timer.Tick += new EventHandler(timer_Tick);

            DeviceMonitor.OnUSBDetectNotificaton += new OnUSBDetectNotificatonHandler(DeviceMonitor_OnUSBDetectNotificaton);
            // Calling the handler with the current attach state lets an already plugged-in disk
            // start polling without waiting for an event.
            this.DeviceMonitor_OnUSBDetectNotificaton(this, "", DeviceMonitor.IsUsbDiskAttached);
        }

        void DeviceMonitor_OnUSBDetectNotificaton(object sender, string diskName, bool bAttached)
        {
            // Notifications may arrive off the UI thread, so label and timer changes are
            // marshalled onto the form's thread.
            SelreFen.OS.UIHelper.UIThreadSafe(this, () =>
            {
                this.tickCount = 0;
                if (bAttached)
                {
                    this.lblMSG.Text = "Exporting";
                    this.timer.Enabled = true;
                }
                else
                {
                    this.lblMSG.Text = "USBRemoved";
                    this.timer.Enabled = false;

                    this.lblMSG.Visible = true;
                }
            });
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // The attach event can come before the disk folder appears, so the folder is polled.
            if (Directory.Exists(FilePath.UDisk))
            {
                this.tickCount = 0;
                this.timer.Enabled = false;
                this.MemoryTest();
            }
            else
            {
                this.tickCount++;
                // Gives up after 21 failed ticks, about 10.5 s at 500 ms, and shows the not-found
                // message. Polling restarts only on a new attach event.
                if (this.tickCount > 20)
                {
                    this.timer.Enabled = false;
                    this.lblMSG.LocalizableTextKeyword = "USBNotFound";
                    this.tickCount = 0;
                }
            }
        }

        private void MemoryTest()
        {
            string file = string.Format(@"{0}\TUSB.txt", FilePath.UDisk);
            FileStream fs;
            // An existing file is opened with Truncate, so old content is dropped and the
            // read-back sees only the new marker.
            FileMode fm = FileMode.Truncate;

            if (!Directory.Exists(FilePath.UDisk))
            {
                this._testResult = false;
            }

            try
            {
                if (!File.Exists(file))
                {
                    string dir = Path.GetDirectoryName(file);

                    if (dir.Length > 0) Directory.CreateDirectory(dir);
                    fs = new FileStream(file, FileMode.Create);
                }
                else
                {
                    fs = new FileStream(file, fm);
                }

                string mTest = "USBTEST";
                var btest = System.Text.Encoding.ASCII.GetBytes(mTest);
                fs.Write(btest, 0, btest.Length);
                fs.Close();

                // The file is reopened and read in full, so any bytes besides the 7 written make
                // the comparison fail.
                FileStream fr = new FileStream(file, FileMode.Open);
                byte[] result = new byte[fr.Length];
                fr.Position = 0;
                fr.Read(result, 0, result.Length);
                fr.Close();

                string strResult = System.Text.Encoding.ASCII.GetString(result, 0, result.Length);

                // Requires an exact, case-sensitive match of the 7 ASCII bytes.
                this._testResult = strResult == mTest;
                this.DialogResult = DialogResult.OK;
            }
            catch
            {
                // Any I/O error, such as the disk being pulled mid-test, counts as a failure.
                this._testResult = false;
                this.DialogResult = DialogResult.OK;
            }
            finally
            {
                this.timer.Enabled = false;
                // A new delegate for the same method and target removes the earlier subscription,
                // because delegate equality compares both.
                DeviceMonitor.OnUSBDetectNotificaton -= new OnUSBDetectNotificatonHandler(DeviceMonitor_OnUSBDetectNotificaton);
                // finally runs after both success and failure, so the result is reported and
                // control returns to the main form either way.
                MainForm.Entity.WriterTestStatus(7, this._testResult);
                this.DialogResult = DialogResult.OK;
                MainForm.Entity.Show();
            }
        }

        private void btnFailed_Tapped(object sender, EventArgs e)
        {
            this.timer.Enabled = false;
            DeviceMonitor.OnUSBDetectNotificaton -= new OnUSBDetectNotificatonHandler(DeviceMonitor_OnUSBDetectNotificaton);
            // Reports whatever _testResult holds, which is false unless a completed check already
            // passed.
            MainForm.Entity.WriterTestStatus(7, this._testResult);
            this.DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The polling timer is not held in components, so it is disposed here on its own and
            // nulled.
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMSG = new ucLabel();
            this.btnFailed = new ucButton();
            this.SuspendLayout();

            this.lblMSG.DashBorder = false;
            this.lblMSG.Location = new Point(155, 306);
            this.lblMSG.Name = "lblMSG";
            this.lblMSG.Size = new Size(498, 50);
            this.lblMSG.TabIndex = 0;
            this.lblMSG.Text = "ucLabel1";
            this.lblMSG.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;

            this.btnFailed.Location = new Point(334, 426);
            this.btnFailed.Name = "btnFailed";
            this.btnFailed.Size = new Size(100, 80);
            this.btnFailed.TabIndex = 1;
            this.btnFailed.Text = "Failed";
            this.btnFailed.TransParent = false;
            this.btnFailed.Tapped += new EventHandler(btnFailed_Tapped);

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.btnFailed);
            this.Controls.Add(this.lblMSG);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "USBMemoryTestForm";
            this.Text = "USBMemoryTest";
            this.ResumeLayout(false);
        }
    }
}

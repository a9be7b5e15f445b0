/*
 * A Bluetooth check form whose only control is Close, which records _testResult for the Bluetooth
 * entry on the main form, ends the dialog and shows the main form again. Nothing in this class
 * sets the result to true. When VALDENORHost.BTEnable is true, the constructor forces the result
 * to false and presets DialogResult before the form is shown.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;

using SelreFen.OS;

using Tools.Forms;
using Microsoft.Win32;

namespace Tools.ScreenCheck
{    
    public class BleTestForm : ucForm
    {
        /// <summary>
        /// Hands out the shared form, creating a new one when none exists or the last one was
        /// disposed.
        /// </summary>
        public static BleTestForm Entity
        {
            get
            {
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new BleTestForm();
                }
                return _entity;
            }
        }

        public bool _testResult = false;
        private System.ComponentModel.IContainer components = null;
        private RegistryKey regDeviceName = null;
        private VALDENOR.Windows.Controls.ucButton btnClose;

        public BleTestForm()
        {
            this.InitializeComponent();

            this.SuspendLayout();
            // With BTEnable true, the result is fixed at false and DialogResult is already OK at
            // construction.
            if (VALDENORHost.BTEnable)
            {
                this._testResult = false;
                DialogResult = DialogResult.OK;
            }
            this.ResumeLayout(false);

        }

        void btnClose_Tapped(object sender, EventArgs e)
        {
            MainForm.Entity.WriterTestStatus((int)MenuIndex.BluetoothTest, this._testResult);
            DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnClose = new ucButton();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(358, 586);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 80);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.TransParent = false;
            this.btnClose.Tapped += new System.EventHandler(this.btnClose_Tapped);
            // 
            // BleTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None; 
            this.Name = "BleTestForm";
            this.Text = "BleTestForm";
            this.ResumeLayout(false);

        }

        private static BleTestForm _entity = null;
    }
}

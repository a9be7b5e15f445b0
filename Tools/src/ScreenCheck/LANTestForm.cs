/*
 * An Ethernet check: the constructor opens the "CPSW3G1" adapter, turns DHCP on if it is off,
 * listens for IP-address changes and shows the current IP and gateway. Each change event reads the
 * adapter info again and updates both labels through UIHelper.UIThreadSafe. Tapping Ping waits
 * half a second and passes only when the link is connected and the IP label does not read 0.0.0.0.
 * It then records the result for the LAN entry on the main form, ends the dialog and shows the
 * main form. No network packet is sent along this path.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.Threading;

using VALDENOR.Core;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;

using SelreFen.OS;
using SelreFen.OS.Net;

using Tools.Forms;

namespace Tools.ScreenCheck
{    
    public class LANTestForm : ucForm
    {
        private ucButton btnPing;
        private ucLabel lblGateway;
        private ucLabel lblIP;

        public LANTestForm()
        {
            this.InitializeComponent();

            // If the adapter cannot be opened, the constructor returns early with a false result
            // and DialogResult OK; the Ping handler is then not attached, LanMonitor stays null
            // and both labels keep their designer text.
            try
            {
                adapter = new EthernetClass("CPSW3G1");                
            }
            catch
            {
                DialogResult = DialogResult.OK;
                this._testResult = false;                
                return;
            }
            if (!adapter.DhcpEnabled)
                adapter.SetDHCPEnabled(true);
            btnPing.Tapped += new EventHandler(btnPing_Tapped);
            // The event is static, so the subscription is not tied to this instance;
            // LANTestForm_Closing removes it.
            EthernetClass.OnIPAddressChanged += new OnIPAddressChangedEventHandler(EthernetClass_OnIPAddressChanged);
            LanMonitor = new NICMediaStateMonitor("CPSW3G1");
            IP_ADAPTER_INFO info = Native.GetAdapterInfo(adapter.AdapterName);            
            this.SuspendLayout();
            this.lblGateway.Font = this.lblIP.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold);
            this.btnPing.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold);
            lblGateway.Text = "Gateway:" + info.GatewayList.IpAddress.Address;
            lblIP.Text = "IP:" + info.IpAddressList.IpAddress.Address;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adapter info is read on the raising thread, and only the label updates go through
        /// UIThreadSafe.
        /// </summary>
        void EthernetClass_OnIPAddressChanged()
        {
            IP_ADAPTER_INFO info = Native.GetAdapterInfo(adapter.AdapterName);
            UIHelper.UIThreadSafe(this, delegate()
            {
                lblIP.Text = "IP:" + info.IpAddressList.IpAddress.Address;
                lblGateway.Text = "Gateway:" + info.GatewayList.IpAddress.Address;
            });
        }

        private void Ping()
        { 
            // Waits 500 ms before sampling the media state.
            Thread.Sleep(500);
            if (LanMonitor.IsMediaStateConnected && !string.Equals(lblIP.Text, "IP:0.0.0.0"))
                this._testResult = true;
            else
            {
                this._testResult = false;
            }
        }

        void btnPing_Tapped(object sender, EventArgs e)
        {
            this.Ping();
            MainForm.Entity.WriterTestStatus((int)MenuIndex.LANTest, this._testResult);
            DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        void LANTestForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // earlier subscription.
            EthernetClass.OnIPAddressChanged -= new OnIPAddressChangedEventHandler(EthernetClass_OnIPAddressChanged);
        }

        public static LANTestForm Entity
        {
            get
            {
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new LANTestForm();
                }
                return _entity;
            }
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
            this.btnPing = new ucButton();
            this.lblGateway = new ucLabel();
            this.lblIP = new ucLabel();
            this.SuspendLayout();
            // 
            // btnPing
            // 
            this.btnPing.Alignment = VALDENOR.Windows.Helper.Alignment.Center;
            this.btnPing.Location = new System.Drawing.Point(319, 473);
            this.btnPing.Name = "btnPing";
            this.btnPing.Size = new System.Drawing.Size(100, 80);
            this.btnPing.TabIndex = 0;
            this.btnPing.Text = "Ping"; 
            this.btnPing.TransParent = false;
            // 
            // lblGateway
            // 
            this.lblGateway.Alignment = VALDENOR.Windows.Helper.Alignment.Center;
            this.lblGateway.DashBorder = false;
            this.lblGateway.Location = new System.Drawing.Point(190, 269);
            this.lblGateway.Name = "lblGateway";
            this.lblGateway.Size = new System.Drawing.Size(400, 50);
            this.lblGateway.TabIndex = 1;
            this.lblGateway.Text = "ucLabel1"; 
            this.lblGateway.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            // 
            // lblIP
            // 
            this.lblIP.Alignment = VALDENOR.Windows.Helper.Alignment.Center;
            this.lblIP.DashBorder = false;
            this.lblIP.Location = new System.Drawing.Point(190, 390);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(400, 50);
            this.lblIP.TabIndex = 2;
            this.lblIP.Text = "ucLabel1"; 
            this.lblIP.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            // 
            // LANTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(798, 775);
            this.Controls.Add(this.lblGateway);
            this.Controls.Add(this.btnPing);
            this.Controls.Add(this.lblIP);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LANTestForm";
            this.Text = "LANTestForm"; 
            this.ResumeLayout(false);

        }        

        private static LANTestForm _entity = null;

        /// <summary>
        /// Set by Ping, or to false when the adapter cannot be opened.
        /// </summary>
        public bool _testResult;
        private System.ComponentModel.IContainer components = null;
        private EthernetClass adapter;
        private NICMediaStateMonitor LanMonitor;        
    }
}

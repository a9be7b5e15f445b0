/*
 * A borderless 800 by 800 form with a MAC info label and a button whose tap shows MainForm's
 * Entity instance. Callers obtain the form through the static Entity property, which keeps one
 * live instance in a static field. The constructor builds the controls, presets the result when no
 * WiFi module is present, applies one bold font, and starts a thread that later runs
 * btnPassed_Click on the UI thread.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Windows.Controls;
using Tools.Forms;
using SelreFen.OS;

namespace Tools.ScreenCheck
{
    /// <summary>
    /// Single-instance test form obtained through Entity.
    /// </summary>
    public class WiFiTestForm : ucForm
    {
        #region Designer
        private VALDENOR.Windows.Controls.ucLabel lblMacInfo;
        private VALDENOR.Windows.Controls.ucButton btnSucceed;
        /// <summary>
        /// Disposes the components container only on the disposing path and only when it is
        /// non-null, then lets the base form release the rest.
        /// </summary>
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
            this.lblMacInfo = new VALDENOR.Windows.Controls.ucLabel();
            this.btnSucceed = new VALDENOR.Windows.Controls.ucButton();
            this.SuspendLayout();
            // 
            // lblMacInfo	
            // 
            this.lblMacInfo.DashBorder = false;
            this.lblMacInfo.Location = new System.Drawing.Point(195, 306);
            this.lblMacInfo.Name = "lblMacInfo";
            this.lblMacInfo.Size = new System.Drawing.Size(400, 50);
            this.lblMacInfo.TabIndex = 1;
            this.lblMacInfo.Text = "MacInfo";
            this.lblMacInfo.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            // 
            // btnSucceed
            // 
            this.btnSucceed.Location = new System.Drawing.Point(359, 411);
            this.btnSucceed.Name = "btnSucceed";
            this.btnSucceed.Size = new System.Drawing.Size(103, 71);
            this.btnSucceed.TabIndex = 3;
            this.btnSucceed.Text = "Close";
            this.btnSucceed.TransParent = false;
            this.btnSucceed.Tapped += new System.EventHandler((s, e) => MainForm.Entity.Show());
            // 
            // WiFiTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnSucceed);
            this.Controls.Add(this.lblMacInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WiFiTestForm";
            this.Text = "WiFiTestForm";
            this.ResumeLayout(false);
        }
        #endregion
        public static WiFiTestForm Entity
        {
            get
            {
                // A fresh form replaces one that has been disposed, so callers never receive a
                // disposed instance.
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new WiFiTestForm();
                }
                return _entity;
            }
        }
        private System.ComponentModel.IContainer components = null;
        public bool _testResult = false;
        System.Threading.Thread _thread = null;
        public WiFiTestForm()
        {
            InitializeComponent();
            // Layout is suspended so the font changes below are applied as one batch;
            // ResumeLayout(false) then skips forcing an immediate layout pass.
            SuspendLayout();

            // Without a WiFi module, the result stays false and DialogResult is preset to OK.
            if (VALDENORHost.ExternalModule != ExternalModuleType.WiFi)
            {
                _testResult = false;
                this.DialogResult = DialogResult.OK;
            }
            // The chained assignment gives the label and the button the same Font instance.
            btnSucceed.Font = lblMacInfo.Font = new Font("Arial", 18, FontStyle.Bold);
            ResumeLayout(false);

            // About one second after construction, a background thread marshals a btnPassed_Click
            // call onto the UI thread. Each new instance made by Entity starts its own thread.
            ThreadStart threadCallback = new ThreadStart(() =>
                {
                    Thread.Sleep(1000);
                    UIHelper.UIThreadSafe(this, delegate
                                                    {
                                                        btnPassed_Click(this, new EventArgs());
                                                    });
                });
            // A new Thread is a foreground thread by default, so it keeps the process running
            // until its sleep and callback finish.
            new Thread(threadCallback).Start();
        }


        #region designer Methods
        private void btnPassed_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Backing field for Entity; being static, it is shared by every caller.
        /// </summary>
        static WiFiTestForm _entity = null;
        #endregion
    }
}

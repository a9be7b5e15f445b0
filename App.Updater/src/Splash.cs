/*
 * Borderless, topmost splash form with one label for status text. It is created lazily through
 * Entity and shown on first access. ShowMessage updates the label, makes the form visible and
 * repaints it at once.
 */
using VALDENOR.Resources;
using VALDENOR.Windows;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Updater {
    public class Splash : ucForm {
        private System.ComponentModel.IContainer components = null;

        private VALDENOR.Windows.Controls.ucLabel lblMessage;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblMessage = new VALDENOR.Windows.Controls.ucLabel();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(100, 250);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(600, 300);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splash";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The first access both constructs and shows the form; there is no lock, so it is meant to
        /// be reached from one thread.
        /// </summary>
        public static Splash Entity {
            get {
                if (_entity == null) {
                    _entity = new Splash();
                    _entity.Show();
                }
                return _entity;
            }
        }

        private Image _background = ImagesManager.MainScreen.BackGround_Circle;

        private string _Message = string.Empty;

        private static Splash _entity = null;
        
        private Splash() {
            InitializeComponent();
            Image = _background;
            lblMessage.Transparent = false;
            lblMessage.BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;
        }

        /// <summary>
        /// Refresh repaints synchronously, so the new text appears even while the calling thread
        /// keeps working afterwards.
        /// </summary>
        public void ShowMessage(string message) {
            _Message = message;
            lblMessage.Text = message;
            if (!Visible) {
                Visible = true;
            }
            this.Refresh();
        }
    }
}

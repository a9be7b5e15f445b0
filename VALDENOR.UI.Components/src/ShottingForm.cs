/*
 * Keeps one borderless 800 x 800 form, filled with the theme's back colour, reachable through
 * Entity; the constructor is private, so Entity is the only way to get it. A close message that
 * arrives while another modal form is active disposes the form directly instead of going through
 * the normal close.
 */
namespace VALDENOR.UI.Components
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using VALDENOR.Resources;

    public class ShottingForm : Form
    {
        private static object syncObject = new object();
        private static ShottingForm _entity = null;
        private System.ComponentModel.IContainer components = null;

        public static ShottingForm Entity
        {
            get
            {
                lock (syncObject)
                {
                    // The instance is recreated under the lock when none exists or the previous
                    // one was disposed, including by the WM_CLOSE path below, so callers must
                    // re-read Entity rather than keep a reference.
                    if (_entity == null || _entity.IsDisposed)
                        _entity = new ShottingForm();
                }
                return _entity;
            }
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private const int WM_CLOSE = 0x0010;

        /// <summary>
        /// Mono's Form ignores a close while another form is modal and active, as the screen under
        /// the control centre is once the centre has gone; the overlay closes all the same, as on CE.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            Form active = ActiveForm;
            if (m.Msg == WM_CLOSE && active != null && active != this && active.Modal)
            {
                Dispose();
                return;
            }
            base.WndProc(ref m);
        }

        private ShottingForm()
        {
            InitializeComponent();
            this.BackColor = ThemesManager.Theme.BackColor;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ShottingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ShottingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ShottingForm";
            this.ResumeLayout(false);

        }
    }
}

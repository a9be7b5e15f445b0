using System;
using System.Drawing;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Core;

namespace VALDENOR.Windows.Forms
{
    public partial class ArcForm : ucForm
    {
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
            this.timer_Arc = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            this.timer_Arc.Enabled = true;
            this.timer_Arc.Interval = 300;
            this.timer_Arc.Tick += new System.EventHandler(this.timer_Arc_Tick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ArcForm";
            this.Text = "ArcForm";
            this.ResumeLayout(false);
        }
    }
}

namespace VALDENOR.UI.Base.SettingForms
{
    partial class PressureMenuFormC
    {
        private System.ComponentModel.IContainer components = null;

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
            this.btnSettings = new VALDENOR.Windows.Controls.ucButton();
            this.btnUnit = new VALDENOR.Windows.Controls.ucButton();
            this.btnFilter = new VALDENOR.Windows.Controls.ucButton();
            this.btnPeak = new VALDENOR.Windows.Controls.ucButton();
            this.btnZero = new VALDENOR.Windows.Controls.ucButton();
            this.btnResolution = new VALDENOR.Windows.Controls.ucButton();
            this.titleBar = new VALDENOR.Windows.Controls.ucButton();
            this.SuspendLayout();
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new System.Drawing.Point(405, 268);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(180, 112);
            this.btnSettings.TabIndex = 15;
            this.btnSettings.Text = "Settings";
            this.btnSettings.TransParent = false;
            this.btnSettings.Tapped += new System.EventHandler(this.btnSettings_Tapped);
            // 
            // btnUnit
            // 
            this.btnUnit.Location = new System.Drawing.Point(215, 268);
            this.btnUnit.Name = "btnUnit";
            this.btnUnit.Size = new System.Drawing.Size(180, 112);
            this.btnUnit.TabIndex = 14;
            this.btnUnit.Text = "Unit";
            this.btnUnit.TransParent = false;
            this.btnUnit.Tapped += new System.EventHandler(this.btnUnit_Tapped);
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(405, 146);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(180, 112);
            this.btnFilter.TabIndex = 13;
            this.btnFilter.Text = "Filter";
            this.btnFilter.TransParent = false;
            this.btnFilter.Tapped += new System.EventHandler(this.btnFilter_Tapped);
            // 
            // btnPeak
            // 
            this.btnPeak.Location = new System.Drawing.Point(215, 146);
            this.btnPeak.Name = "btnPeak";
            this.btnPeak.Size = new System.Drawing.Size(180, 112);
            this.btnPeak.TabIndex = 12;
            this.btnPeak.Text = "Peak";
            this.btnPeak.TransParent = false;
            this.btnPeak.Tapped += new System.EventHandler(this.btnPeak_Tapped);
            // 
            // btnZero
            // 
            this.btnZero.Location = new System.Drawing.Point(595, 146);
            this.btnZero.Name = "btnZero";
            this.btnZero.Size = new System.Drawing.Size(205, 234);
            this.btnZero.TabIndex = 11;
            this.btnZero.Text = "Zero";
            this.btnZero.TransParent = false;
            this.btnZero.Tapped += new System.EventHandler(this.btnZero_Tapped);
            // 
            // btnResolution
            // 
            this.btnResolution.Location = new System.Drawing.Point(0, 146);
            this.btnResolution.Name = "btnResolution";
            this.btnResolution.Size = new System.Drawing.Size(205, 234);
            this.btnResolution.TabIndex = 10;
            this.btnResolution.TransParent = false;
            this.btnResolution.Tapped += new System.EventHandler(this.btnResolution_Tapped);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Size = new System.Drawing.Size(800, 136);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 16;
            this.titleBar.TransParent = false;
            this.titleBar.Tapped += new System.EventHandler(this.titleBar_Tapped);
            // 
            // PressureMenuFormC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.btnUnit);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.btnPeak);
            this.Controls.Add(this.btnZero);
            this.Controls.Add(this.btnResolution);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PressureMenuFormC";
            this.Text = "PressureMenuFormC";
            this.ResumeLayout(false);
        }

        private VALDENOR.Windows.Controls.ucButton btnZero;
        private VALDENOR.Windows.Controls.ucButton btnResolution;
        private VALDENOR.Windows.Controls.ucButton btnSettings;
        private VALDENOR.Windows.Controls.ucButton btnUnit;
        private VALDENOR.Windows.Controls.ucButton btnFilter;
        private VALDENOR.Windows.Controls.ucButton btnPeak;
        private VALDENOR.Windows.Controls.ucButton titleBar;
    }
}

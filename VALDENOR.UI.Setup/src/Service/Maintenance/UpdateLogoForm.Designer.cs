namespace VALDENOR.UI.Setup.Service.Maintenance
{
    partial class UpdateLogoForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.liUpdateBootLogo = new VALDENOR.Windows.Controls.ucListItem();
            this.liUpdateStartLogo = new VALDENOR.Windows.Controls.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liUpdateBootLogo
            // 
            this.liUpdateBootLogo.HeadText = "Maintenance_UpdateBootLogo";
            this.liUpdateBootLogo.LocalizableHeadTextKeyword = "Maintenance_UpdateBootLogo";
            this.liUpdateBootLogo.Location = new System.Drawing.Point(150, 240);
            this.liUpdateBootLogo.Name = "liUpdateBootLogo";
            this.liUpdateBootLogo.Size = new System.Drawing.Size(500, 80);
            this.liUpdateBootLogo.TabIndex = 9;
            this.liUpdateBootLogo.Tapped += new System.EventHandler(this.liUpdateBootLogo_Tapped);
            // 
            // liUpdateStartLogo
            // 
            this.liUpdateStartLogo.HeadText = "Maintenance_UpdateLogo";
            this.liUpdateStartLogo.LocalizableHeadTextKeyword = "Maintenance_UpdateLogo";
            this.liUpdateStartLogo.Location = new System.Drawing.Point(150, 160);
            this.liUpdateStartLogo.Name = "liUpdateStartLogo";
            this.liUpdateStartLogo.Size = new System.Drawing.Size(500, 80);
            this.liUpdateStartLogo.TabIndex = 8;
            this.liUpdateStartLogo.Tapped += new System.EventHandler(this.liUpdateStartLogo_Tapped);
            // 
            // UpdateLogoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.liUpdateBootLogo);
            this.Controls.Add(this.liUpdateStartLogo);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UpdateLogoForm";
            this.Text = "UpdateLogoForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucListItem liUpdateBootLogo;
        private VALDENOR.Windows.Controls.ucListItem liUpdateStartLogo;
    }
}

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    partial class CalibrationRecordMgrForm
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
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.liElectric = new VALDENOR.Windows.Controls.ucListItem();
            this.liIPM = new VALDENOR.Windows.Controls.ucListItem();
            this.liBMP = new VALDENOR.Windows.Controls.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liElectric
            // 
            this.liElectric.HeadText = "Calibration_History_Electric";
            this.liElectric.LocalizableHeadTextKeyword = "Calibration_History_Electric";
            this.liElectric.Location = new System.Drawing.Point(125, 310);
            this.liElectric.Name = "liElectric";
            this.liElectric.Size = new System.Drawing.Size(550, 80);
            this.liElectric.TabIndex = 1;
            this.liElectric.Text = "ucListItem1";
            this.liElectric.Tapped += new System.EventHandler(this.liElectric_Tapped);
            // 
            // liIPM
            // 
            this.liIPM.HeadText = "Calibration_History_IPM";
            this.liIPM.LocalizableHeadTextKeyword = "Calibration_History_IPM";
            this.liIPM.Location = new System.Drawing.Point(125, 150);
            this.liIPM.Name = "liIPM";
            this.liIPM.Size = new System.Drawing.Size(550, 80);
            this.liIPM.TabIndex = 2;
            this.liIPM.Text = "ucListItem2";
            this.liIPM.Tapped += new System.EventHandler(this.liIPM_Tapped);
            // 
            // liBMP
            // 
            this.liBMP.HeadText = "Calibration_History_ATM";
            this.liBMP.LocalizableHeadTextKeyword = "Calibration_History_ATM";
            this.liBMP.Location = new System.Drawing.Point(125, 230);
            this.liBMP.Name = "liBMP";
            this.liBMP.Size = new System.Drawing.Size(550, 80);
            this.liBMP.TabIndex = 3;
            this.liBMP.Text = "ucListItem3";
            this.liBMP.Tapped += new System.EventHandler(this.liBMP_Tapped);
            // 
            // CalibrationRecordMgrForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.liBMP);
            this.Controls.Add(this.liIPM);
            this.Controls.Add(this.liElectric);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CalibrationRecordMgrForm";
            this.Text = "CalibrationRecordMgrForm";
            this.ResumeLayout(false);
        }

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucListItem liElectric;
        private VALDENOR.Windows.Controls.ucListItem liIPM;
        private VALDENOR.Windows.Controls.ucListItem liBMP;
    }
}

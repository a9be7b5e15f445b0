namespace VALDENOR.UI.Base.SettingForms.Electric
{
    partial class EPeakFuncForm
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
            this.liAvg = new VALDENOR.Windows.Controls.ucListItem();
            this.liMin = new VALDENOR.Windows.Controls.ucListItem();
            this.liMax = new VALDENOR.Windows.Controls.ucListItem();
            this.btnEnable = new VALDENOR.Windows.Controls.ucSwitchButton();
            this.btnReset = new VALDENOR.Windows.Controls.ucIconButton();
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();

            // 
            // liAvg
            // 
            this.liAvg.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.Normal;
            this.liAvg.LocalizableHeadTextKeyword = "";
            this.liAvg.Location = new System.Drawing.Point(180, 176);
            this.liAvg.Name = "liAvg";
            this.liAvg.Size = new System.Drawing.Size(440, 88);
            this.liAvg.TabIndex = 10;
            this.liAvg.Text = "ucListItem2";
            // 
            // liMin
            // 
            this.liMin.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.Normal;
            this.liMin.LocalizableHeadTextKeyword = "";
            this.liMin.Location = new System.Drawing.Point(180, 0);
            this.liMin.Name = "liMin";
            this.liMin.Size = new System.Drawing.Size(440, 88);
            this.liMin.TabIndex = 9;
            this.liMin.Text = "ucListItem1";
            // 
            // liMax
            // 
            this.liMax.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.Normal;
            this.liMax.LocalizableHeadTextKeyword = "";
            this.liMax.Location = new System.Drawing.Point(180, 88);
            this.liMax.Name = "liMax";
            this.liMax.Size = new System.Drawing.Size(440, 88);
            this.liMax.TabIndex = 11;
            // 
            // btnEnable
            // 
            this.btnEnable.Location = new System.Drawing.Point(0, 18);
            this.btnEnable.Name = "btnEnable";
            this.btnEnable.Size = new System.Drawing.Size(180, 236);
            this.btnEnable.SwitchOptionsState = false;
            this.btnEnable.TabIndex = 12;
            this.btnEnable.TransParent = false;
            this.btnEnable.Tapped += new System.EventHandler(this.btnEnable_Tapped);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(620, 18);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(180, 246);
            this.btnReset.TabIndex = 13;
            this.btnReset.TransParent = false;
            this.btnReset.Tapped += new System.EventHandler(this.btnReset_Tapped);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 264);
            this.titleBar.Name = "titleBar";
            this.titleBar.Title = "";
            this.titleBar.TabIndex = 1;
            // 
            // EPeakFuncForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liAvg);
            this.Controls.Add(this.liMin);
            this.Controls.Add(this.liMax);
            this.Controls.Add(this.btnEnable);
            this.Controls.Add(this.btnReset);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 400);
            this.Name = "EPeakFuncForm";
            this.Text = "EPeakFuncForm";
            this.ResumeLayout(false);
        }
        private VALDENOR.Windows.Controls.ucListItem liAvg;
        private VALDENOR.Windows.Controls.ucListItem liMin;
        private VALDENOR.Windows.Controls.ucListItem liMax;
        private VALDENOR.Windows.Controls.ucSwitchButton btnEnable;
        private VALDENOR.Windows.Controls.ucIconButton btnReset;

        #endregion

        VALDENOR.UI.Components.ucTitleBar titleBar;


    }
}

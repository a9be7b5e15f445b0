namespace VALDENOR.App.LeakTest
{
    partial class LeakTestRunningForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.lblPValue = new VALDENOR.Windows.Controls.ucLabel();
            this.lblPUnit = new VALDENOR.Windows.Controls.ucLabel();
            this.lblWaitTime = new VALDENOR.Windows.Controls.ucLabel();
            this.lblTestTime = new VALDENOR.Windows.Controls.ucLabel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 12;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 11;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // lblPValue
            // 
            this.lblPValue.DashBorder = false;
            this.lblPValue.Location = new System.Drawing.Point(120, 185);
            this.lblPValue.Name = "lblPValue";
            this.lblPValue.Size = new System.Drawing.Size(280, 80);
            this.lblPValue.TabIndex = 13;
            this.lblPValue.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            this.lblPValue.Transparent = false;
            // 
            // lblPUnit
            // 
            this.lblPUnit.DashBorder = false;
            this.lblPUnit.Location = new System.Drawing.Point(120, 148);
            this.lblPUnit.Name = "lblPUnit";
            this.lblPUnit.Size = new System.Drawing.Size(300, 45);
            this.lblPUnit.TabIndex = 14;
            this.lblPUnit.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            this.lblPUnit.Transparent = false;
            // 
            // lblWaitTime
            // 
            this.lblWaitTime.DashBorder = false;
            this.lblWaitTime.Location = new System.Drawing.Point(400, 185);
            this.lblWaitTime.Name = "lblWaitTime";
            this.lblWaitTime.Size = new System.Drawing.Size(280, 40);
            this.lblWaitTime.TabIndex = 15;
            this.lblWaitTime.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            this.lblWaitTime.Transparent = false;
            this.lblWaitTime.Alignment = VALDENOR.Windows.Helper.Alignment.MiddleRight;
            // 
            // lblTestTime
            // 
            this.lblTestTime.DashBorder = false;
            this.lblTestTime.Location = new System.Drawing.Point(400, 225);
            this.lblTestTime.Name = "lblTestTime";
            this.lblTestTime.Size = new System.Drawing.Size(280, 40);
            this.lblTestTime.TabIndex = 16;
            this.lblTestTime.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            this.lblTestTime.Transparent = false;
            this.lblTestTime.Alignment = VALDENOR.Windows.Helper.Alignment.MiddleRight;
            // 
            // LeakTestRunningForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lblTestTime);
            this.Controls.Add(this.lblWaitTime);
            this.Controls.Add(this.lblPUnit);
            this.Controls.Add(this.lblPValue);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LeakTestRunningForm";
            this.Text = "LeakTestRunningForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;
        private VALDENOR.Windows.Controls.ucLabel lblPValue;
        private VALDENOR.Windows.Controls.ucLabel lblPUnit;
        private VALDENOR.Windows.Controls.ucLabel lblWaitTime;
        private VALDENOR.Windows.Controls.ucLabel lblTestTime;
    }
}

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    partial class RepairRecordMgrForm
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnPagePrev = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnPageNext = new VALDENOR.Windows.Controls.ucIconButton();
            this.lblPage = new VALDENOR.Windows.Controls.ucLabel();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnPagePrev
            // 
            this.btnPagePrev.Location = new System.Drawing.Point(0, 150);
            this.btnPagePrev.Name = "btnPagePrev";
            this.btnPagePrev.Size = new System.Drawing.Size(125, 500);
            this.btnPagePrev.TabIndex = 1;
            this.btnPagePrev.TransParent = false;
            this.btnPagePrev.Tapped += new System.EventHandler(this.btnPagePrev_Tapped);
            // 
            // btnPageNext
            // 
            this.btnPageNext.Location = new System.Drawing.Point(675, 150);
            this.btnPageNext.Name = "btnPageNext";
            this.btnPageNext.Size = new System.Drawing.Size(125, 500);
            this.btnPageNext.TabIndex = 2;
            this.btnPageNext.TransParent = false;
            this.btnPageNext.Tapped += new System.EventHandler(this.btnPageNext_Tapped);
            // 
            // lblPage
            // 
            this.lblPage.DashBorder = false;
            this.lblPage.Location = new System.Drawing.Point(300, 624);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(200, 40);
            this.lblPage.TabIndex = 3;
            this.lblPage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageAboveText;
            this.lblPage.Transparent = false;
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 7;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 6;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // RepairRecordMgrForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.btnPageNext);
            this.Controls.Add(this.btnPagePrev);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RepairRecordMgrForm";
            this.Text = "RepairRecordMgrForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucIconButton btnPagePrev;
        private VALDENOR.Windows.Controls.ucIconButton btnPageNext;
        private VALDENOR.Windows.Controls.ucLabel lblPage;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;
    }
}

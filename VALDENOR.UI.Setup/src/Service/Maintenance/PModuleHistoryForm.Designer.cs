using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    partial class PModuleHistoryForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnNextPage = new ucIconButton();
            this.btnPrevPage = new ucIconButton();
            this.lblPage = new ucLabel();
            this.btnMenu = new ucIconButton();
            this.btnBack = new ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnNextPage
            // 
            this.btnNextPage.Location = new System.Drawing.Point(675, 150);
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.Size = new System.Drawing.Size(125, 500);
            this.btnNextPage.TabIndex = 14;
            this.btnNextPage.TransParent = false;
            this.btnNextPage.Tapped += new System.EventHandler(this.btnNextPage_Tapped);
            // 
            // btnPrevPage
            // 
            this.btnPrevPage.Location = new System.Drawing.Point(0, 150);
            this.btnPrevPage.Name = "btnPrevPage";
            this.btnPrevPage.Size = new System.Drawing.Size(125, 500);
            this.btnPrevPage.TabIndex = 13;
            this.btnPrevPage.TransParent = false;
            this.btnPrevPage.Tapped += new System.EventHandler(this.btnPrevPage_Tapped);
            // 
            // lblPage
            // 
            this.lblPage.DashBorder = false;
            this.lblPage.Location = new System.Drawing.Point(300, 624);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(200, 40);
            this.lblPage.TabIndex = 12;
            this.lblPage.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblPage.Transparent = false;
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 11;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 10;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // PModuleHistoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.btnNextPage);
            this.Controls.Add(this.btnPrevPage);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PModuleHistoryForm";
            this.Text = "PModuleHistoryForm";
            this.ResumeLayout(false);
        }

        #endregion

        private ucTitleBar titleBar;
        private ucIconButton btnNextPage;
        private ucIconButton btnPrevPage;
        private ucLabel lblPage;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;
    }
}

using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.UI.Components;

namespace VALDENOR.UI.Snapshot
{
    partial class SnapshotMgrForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnUp = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnDown = new VALDENOR.Windows.Controls.ucIconButton();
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
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(675, 150);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(125, 500);
            this.btnUp.TabIndex = 3;
            this.btnUp.TransParent = false;
            this.btnUp.Tapped += new System.EventHandler(this.btnUp_Tapped);
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(0, 150);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(125, 500);
            this.btnDown.TabIndex = 4;
            this.btnDown.TransParent = false;
            this.btnDown.Tapped += new System.EventHandler(this.btnDown_Tapped);
            // 
            // lblPage
            // 
            this.lblPage.DashBorder = false;
            this.lblPage.Location = new System.Drawing.Point(300, 624);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(200, 40);
            this.lblPage.TabIndex = 6;
            this.lblPage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            this.lblPage.Transparent = false;
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 8;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 7;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // SnapshotMgrForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SnapshotMgrForm";
            this.Text = "SnapshotMgrForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucIconButton btnUp;
        private VALDENOR.Windows.Controls.ucIconButton btnDown;
        private VALDENOR.Windows.Controls.ucLabel lblPage;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;
    }
}

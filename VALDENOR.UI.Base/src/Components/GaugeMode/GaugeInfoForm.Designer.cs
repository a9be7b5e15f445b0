namespace VALDENOR.UI.Base.Components.GaugeMode
{
    partial class GaugeInfoForm
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private VALDENOR.Windows.Controls.ucListOptionsItem liPType;
        private VALDENOR.Windows.Controls.ucListItem liRange;
        private VALDENOR.Windows.Controls.ucListItem liAccuracy;
        private VALDENOR.Windows.Controls.ucListItem liScaleDivision;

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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.panel = new VALDENOR.Windows.Controls.ucPanel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            ((System.Windows.Forms.Control)(this.titleBar)).Location = new System.Drawing.Point(0, 0);
            ((System.Windows.Forms.Control)(this.titleBar)).Name = "titleBar";
            ((System.Windows.Forms.Control)(this.titleBar)).TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnMenu
            // 
            ((System.Windows.Forms.Control)(this.btnMenu)).Location = new System.Drawing.Point(405, 664);
            ((System.Windows.Forms.Control)(this.btnMenu)).Name = "btnMenu";
            ((System.Windows.Forms.Control)(this.btnMenu)).Size = new System.Drawing.Size(395, 136);
            ((System.Windows.Forms.Control)(this.btnMenu)).TabIndex = 7;
            this.btnMenu.TransParent = false;
            ((VALDENOR.Windows.Controls.ucBaseControl)(this.btnMenu)).Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            ((System.Windows.Forms.Control)(this.btnBack)).Location = new System.Drawing.Point(0, 664);
            ((System.Windows.Forms.Control)(this.btnBack)).Name = "btnBack";
            ((System.Windows.Forms.Control)(this.btnBack)).Size = new System.Drawing.Size(395, 136);
            ((System.Windows.Forms.Control)(this.btnBack)).TabIndex = 6;
            this.btnBack.TransParent = false;
            ((VALDENOR.Windows.Controls.ucBaseControl)(this.btnBack)).Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // panel
            // 
            this.panel.IsArcScrollBar = false;
            ((System.Windows.Forms.Control)(this.panel)).Location = new System.Drawing.Point(125, 150);
            ((System.Windows.Forms.Control)(this.panel)).Name = "panel";
            ((System.Windows.Forms.Control)(this.panel)).Size = new System.Drawing.Size(675, 500);
            // 
            // GaugeInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "GaugeInfoForm";
            this.Text = "GaugeInfoForm";
            this.ResumeLayout(false);

        }
        private VALDENOR.Windows.Controls.ucListItem liName;
        private VALDENOR.Windows.Controls.ucListItem liSN;
        private VALDENOR.Windows.Controls.ucPanel panel;
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;

        #endregion
    }

}

namespace VALDENOR.App.PSVTest
{
    partial class ResultInfoForm
    {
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
            this.lblTestTime = new VALDENOR.Windows.Controls.ucLabel();
            this.lblUnit = new VALDENOR.Windows.Controls.ucLabel();
            this.lblMaxValue = new VALDENOR.Windows.Controls.ucLabel();
            this.pictureBox = new VALDENOR.Windows.Controls.ucPictureBox();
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
            this.btnMenu.IsMute = false;
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 6;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.IsMute = false;
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 5;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // lblTestTime
            // 
            this.lblTestTime.Alignment = VALDENOR.Windows.Helper.Alignment.CenterCenter;
            this.lblTestTime.DashBorder = false;
            this.lblTestTime.Location = new System.Drawing.Point(420, 220);
            this.lblTestTime.Name = "lblTestTime";
            this.lblTestTime.Size = new System.Drawing.Size(280, 40);
            this.lblTestTime.TabIndex = 22;
            this.lblTestTime.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Horinzontal;
            this.lblTestTime.Transparent = false;
            // 
            // lblUnit
            // 
            this.lblUnit.Alignment = VALDENOR.Windows.Helper.Alignment.CenterCenter;
            this.lblUnit.DashBorder = false;
            this.lblUnit.Location = new System.Drawing.Point(420, 180);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(280, 40);
            this.lblUnit.TabIndex = 21;
            this.lblUnit.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Horinzontal;
            this.lblUnit.Transparent = false;
            // 
            // lblMaxValue
            // 
            this.lblMaxValue.Alignment = VALDENOR.Windows.Helper.Alignment.CenterRight;
            this.lblMaxValue.DashBorder = false;
            this.lblMaxValue.Location = new System.Drawing.Point(160, 180);
            this.lblMaxValue.Name = "lblMaxValue";
            this.lblMaxValue.Size = new System.Drawing.Size(280, 80);
            this.lblMaxValue.TabIndex = 20;
            this.lblMaxValue.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Horinzontal;
            this.lblMaxValue.Transparent = false;
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(80, 270);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(640, 360);
            this.pictureBox.TabIndex = 23;
            // 
            // ResultInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.lblTestTime);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblMaxValue);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultInfoForm";
            this.Text = "ResultInfoForm";
            this.ResumeLayout(false);

        }

        #endregion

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

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;
        private VALDENOR.Windows.Controls.ucLabel lblTestTime;
        private VALDENOR.Windows.Controls.ucLabel lblUnit;
        private VALDENOR.Windows.Controls.ucLabel lblMaxValue;
        private VALDENOR.Windows.Controls.ucPictureBox pictureBox;
    }
}

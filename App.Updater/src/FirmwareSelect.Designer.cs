namespace  App.Updater
{
    partial class FirmwareSelect
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private VALDENOR.Windows.Controls.ucPanel pnl;
        private VALDENOR.UI.Components.ucTitleLabelBar titleBar;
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
            this.pnl = new VALDENOR.Windows.Controls.ucPanel();
            this.titleBar = new VALDENOR.UI.Components.ucTitleLabelBar();
            this.SuspendLayout();
            // 
            // pnl
            // 
            this.pnl.AutoScroll = true;
            this.pnl.IsArcScrollBar = false;
            this.pnl.Location = new System.Drawing.Point(150, 150);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(500, 500);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(800, 146);
            this.titleBar.TabIndex = 2;
            this.titleBar.Title = "";
            // 
            // FirmwareSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.pnl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FirmwareSelect";
            this.Text = "FirmwareSelect";
            this.ResumeLayout(false);
        }
        #endregion
    }
}

using VALDENOR.Windows.Forms;
namespace VALDENOR.UI.Components
{
    partial class IPEditBoxForm
    {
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
            this.ipAddressTextBox = new VALDENOR.Windows.Controls.ucIPAddressTextBox();
            this.numericKeyPad = new VALDENOR.Windows.Controls.ucNumericKeyPad();
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnCancel = new VALDENOR.Windows.Controls.ucButton();
            this.btnOK = new VALDENOR.Windows.Controls.ucButton();
            this.SuspendLayout();
            // 
            // ipAddressTextBox
            // 
            this.ipAddressTextBox.DeleteAllEnable = false;
            this.ipAddressTextBox.InputIndex = -1;
            this.ipAddressTextBox.IPAddressText = "0.0.0.0";
            this.ipAddressTextBox.Location = new System.Drawing.Point(100, 208);
            this.ipAddressTextBox.MaxLength = 20;
            this.ipAddressTextBox.Name = "ipAddressTextBox";
            this.ipAddressTextBox.SelectedAddressText = "0";
            this.ipAddressTextBox.Size = new System.Drawing.Size(600, 80);
            this.ipAddressTextBox.TabIndex = 1;
            this.ipAddressTextBox.Text = "ucIPAddressTextBox1";
            // 
            // numericKeyPad
            // 
            this.numericKeyPad.IsScientificNum = false;
            this.numericKeyPad.Location = new System.Drawing.Point(0, 329);
            this.numericKeyPad.Name = "numericKeyPad";
            this.numericKeyPad.Size = new System.Drawing.Size(800, 329);
            this.numericKeyPad.TabIndex = 2;
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 3;
            this.titleBar.Title = "";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 679);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(400, 121);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(400, 679);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(400, 121);
            this.btnOK.TabIndex = 13;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
            // 
            // IPEditBoxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.numericKeyPad);
            this.Controls.Add(this.ipAddressTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "IPEditBoxForm";
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
    }
}

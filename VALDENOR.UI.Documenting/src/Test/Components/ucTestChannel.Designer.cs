namespace VALDENOR.UI.Documenting.Test.Components
{
    partial class ucTestChannel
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

        private System.EventHandler _textBoxTapped = null;
        public System.EventHandler TextBoxTapped
        {
            get { return _textBoxTapped; }
            set
            {
                _textBoxTapped = value;
                lblTextInput.Tapped -= _textBoxTapped.Invoke;
                lblTextInput.Tapped += _textBoxTapped.Invoke;
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblValue = new VALDENOR.Windows.Controls.ucLabel();
            this.lblUnit = new VALDENOR.Windows.Controls.ucLabel();
            this.lblTapped = new VALDENOR.Windows.Controls.ucLabel();
            this.lblSwitchInfo = new VALDENOR.Windows.Controls.ucLabel();
            this.lblTextInput = new VALDENOR.Windows.Controls.ucLabel();
            this.SuspendLayout();
            // 
            // lblValue
            // 
            this.lblValue.Location = new System.Drawing.Point(0x50, 30);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(320, 90);
            this.lblValue.TabIndex = 0;
            this.lblValue.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            this.lblValue.Transparent = false;
            // 
            // lblUnit
            // 
            this.lblUnit.Location = new System.Drawing.Point(400, 30);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(150, 40);
            this.lblUnit.TabIndex = 1;
            this.lblUnit.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            this.lblUnit.Transparent = false;
            // 
            // lblTapped
            // 
            this.lblTapped.Location = new System.Drawing.Point(400, 80);
            this.lblTapped.Name = "lblTapped";
            this.lblTapped.Size = new System.Drawing.Size(150, 40);
            this.lblTapped.TabIndex = 2;
            this.lblTapped.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            this.lblTapped.Transparent = false;
            // 
            // lblSwitchInfo
            // 
            this.lblSwitchInfo.Location = new System.Drawing.Point(0x50, 30);
            this.lblSwitchInfo.Name = "lblSwitchInfo";
            this.lblSwitchInfo.Size = new System.Drawing.Size(320, 90);
            this.lblSwitchInfo.TabIndex = 3;
            this.lblSwitchInfo.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            this.lblSwitchInfo.Transparent = false;
            // 
            // lblTextInput
            // 
            this.lblTextInput.Location = new System.Drawing.Point(0x50, 30);
            this.lblTextInput.Name = "lblTextInput";
            this.lblTextInput.Size = new System.Drawing.Size(320, 90);
            this.lblTextInput.TabIndex = 4;
            this.lblTextInput.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            this.lblTextInput.Transparent = false;
            // 
            // ucTestChannel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblTextInput);
            this.Controls.Add(this.lblSwitchInfo);
            this.Controls.Add(this.lblTapped);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblValue);
            this.Name = "ucTestChannel";
            this.Size = new System.Drawing.Size(550, 132);
            this.ResumeLayout(false);
        }

        #endregion

        private VALDENOR.Windows.Controls.ucLabel lblValue;
        private VALDENOR.Windows.Controls.ucLabel lblUnit;
        private VALDENOR.Windows.Controls.ucLabel lblTapped;
        private VALDENOR.Windows.Controls.ucLabel lblSwitchInfo;
        private VALDENOR.Windows.Controls.ucLabel lblTextInput;
    }
}

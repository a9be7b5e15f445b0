using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Documenting.Creation
{
    partial class CopyInstrumentForm 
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
            titleBar = new VALDENOR.UI.Components.ucTitleBar();
            btnOK = new VALDENOR.Windows.Controls.ucIconButton();
            btnCancel = new VALDENOR.Windows.Controls.ucIconButton();
            liName = new VALDENOR.Windows.Controls.ucListItem();
            liSN = new VALDENOR.Windows.Controls.ucListItem();
            SuspendLayout();
            // 
            // titleBar
            // 
            titleBar.Location = new System.Drawing.Point(0, 0);
            titleBar.Name = "titleBar";
            titleBar.TabIndex = 0;
            titleBar.Title = "";
            // 
            // btnOK
            // 
            btnOK.Location = new System.Drawing.Point(400, 679);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(400, 121);
            btnOK.TabIndex = 5;
            btnOK.TransParent = false;
            btnOK.Tapped += btnOK_Tapped;
            // 
            // btnCancel
            // 
            btnCancel.Location = new System.Drawing.Point(0, 679);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(400, 121);
            btnCancel.TabIndex = 4;
            btnCancel.TransParent = false;
            btnCancel.Tapped += btnCancel_Tapped;
            // 
            // liName
            // 
            liName.HeadText = "Name";
            liName.LocalizableHeadTextKeyword = "Name";
            liName.Location = new System.Drawing.Point(125, 150);
            liName.Name = "liName";
            liName.Size = new System.Drawing.Size(550, 80);
            liName.TabIndex = 6;
            liName.Tapped += keypadEdit_Tapped;
            // 
            // liSN
            // 
            liSN.HeadText = "SN";
            liSN.LocalizableHeadTextKeyword = "SN";
            liSN.Location = new System.Drawing.Point(125, 230);
            liSN.Name = "liSN";
            liSN.Size = new System.Drawing.Size(550, 80);
            liSN.TabIndex = 7;
            liSN.Tapped += keypadEdit_Tapped;
            // 
            // CopyInstrumentForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(800, 800);
            Controls.Add(liSN);
            Controls.Add(liName);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(titleBar);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "CopyInstrumentForm";
            Text = "CopyInstrumentForm";
            ResumeLayout(false);

        }

        #endregion
        private UI.Components.ucTitleBar titleBar;
        private ucIconButton btnOK;
        private ucIconButton btnCancel;
        private ucListItem liName;
        private ucListItem liSN;
    }
}

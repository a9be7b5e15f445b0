namespace VALDENOR.UI.QuickTest
{
    partial class CategoryForm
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

        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.liItem1 = new VALDENOR.Windows.Controls.ucListItem();
            this.liItem2 = new VALDENOR.Windows.Controls.ucListItem();
            this.liItem3 = new VALDENOR.Windows.Controls.ucListItem();
            this.liItem5 = new VALDENOR.Windows.Controls.ucListItem();
            this.liItem4 = new VALDENOR.Windows.Controls.ucListItem();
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
            this.btnMenu.TabIndex = 5;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 4;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // liItem1
            // 
            this.liItem1.HeadImageVisible = true;
            this.liItem1.LocalizableHeadTextKeyword = "";
            this.liItem1.Location = new System.Drawing.Point(125, 145);
            this.liItem1.Name = "liItem1";
            this.liItem1.Size = new System.Drawing.Size(550, 80);
            this.liItem1.TabIndex = 6;
            // 
            // liItem2
            // 
            this.liItem2.HeadImageVisible = true;
            this.liItem2.LocalizableHeadTextKeyword = "";
            this.liItem2.Location = new System.Drawing.Point(125, 225);
            this.liItem2.Name = "liItem2";
            this.liItem2.Size = new System.Drawing.Size(550, 80);
            this.liItem2.TabIndex = 7;
            // 
            // liItem3
            // 
            this.liItem3.HeadImageVisible = true;
            this.liItem3.LocalizableHeadTextKeyword = "";
            this.liItem3.Location = new System.Drawing.Point(125, 305);
            this.liItem3.Name = "liItem3";
            this.liItem3.Size = new System.Drawing.Size(550, 80);
            this.liItem3.TabIndex = 8;
            // 
            // liItem5
            // 
            this.liItem5.HeadImageVisible = true;
            this.liItem5.LocalizableHeadTextKeyword = "";
            this.liItem5.Location = new System.Drawing.Point(125, 465);
            this.liItem5.Name = "liItem5";
            this.liItem5.Size = new System.Drawing.Size(550, 80);
            this.liItem5.TabIndex = 9;
            // 
            // liItem4
            // 
            this.liItem4.HeadImageVisible = true;
            this.liItem4.LocalizableHeadTextKeyword = "";
            this.liItem4.Location = new System.Drawing.Point(125, 385);
            this.liItem4.Name = "liItem4";
            this.liItem4.Size = new System.Drawing.Size(550, 80);
            this.liItem4.TabIndex = 10;
            // 
            // CategoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.liItem4);
            this.Controls.Add(this.liItem5);
            this.Controls.Add(this.liItem3);
            this.Controls.Add(this.liItem2);
            this.Controls.Add(this.liItem1);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CategoryForm";
            this.Text = "CategoryForm";
            this.ResumeLayout(false);
        }

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;
        private VALDENOR.Windows.Controls.ucListItem liItem1;
        private VALDENOR.Windows.Controls.ucListItem liItem2;
        private VALDENOR.Windows.Controls.ucListItem liItem3;
        private VALDENOR.Windows.Controls.ucListItem liItem5;
        private VALDENOR.Windows.Controls.ucListItem liItem4;
    }
}

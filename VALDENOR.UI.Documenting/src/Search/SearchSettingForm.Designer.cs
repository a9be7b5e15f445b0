namespace VALDENOR.UI.Documenting.Search
{
    partial class SearchSettingForm
    {
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.liSearchKey = new VALDENOR.Windows.Controls.ucListItem();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.liUpdateTime = new VALDENOR.Windows.Controls.ucListItem();
            this.liCreateTime = new VALDENOR.Windows.Controls.ucListItem();
            this.liCategory = new VALDENOR.Windows.Controls.ucListItem();
            this.liExecuted = new VALDENOR.Windows.Controls.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liSearchKey
            // 
            this.liSearchKey.HeadText = "Task_SearchKeys";
            this.liSearchKey.LocalizableHeadTextKeyword = "Task_SearchKeys";
            this.liSearchKey.Location = new System.Drawing.Point(125, 140);
            this.liSearchKey.Name = "liSearchKey";
            this.liSearchKey.Size = new System.Drawing.Size(550, 80);
            this.liSearchKey.TabIndex = 31;
            this.liSearchKey.Tapped += new System.EventHandler(this.liSearchKey_Tapped);
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 33;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 32;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // liUpdateTime
            // 
            this.liUpdateTime.HeadText = "Task_UpdateTime";
            this.liUpdateTime.LocalizableHeadTextKeyword = "Task_UpdateTime";
            this.liUpdateTime.Location = new System.Drawing.Point(125, 380);
            this.liUpdateTime.Name = "liUpdateTime";
            this.liUpdateTime.Size = new System.Drawing.Size(550, 80);
            this.liUpdateTime.TabIndex = 34;
            this.liUpdateTime.Tapped += new System.EventHandler(this.liUpdateTime_Tapped);
            // 
            // liCreateTime
            // 
            this.liCreateTime.HeadText = "Task_CreationTime";
            this.liCreateTime.LocalizableHeadTextKeyword = "Task_CreationTime";
            this.liCreateTime.Location = new System.Drawing.Point(125, 300);
            this.liCreateTime.Name = "liCreateTime";
            this.liCreateTime.Size = new System.Drawing.Size(550, 80);
            this.liCreateTime.TabIndex = 35;
            this.liCreateTime.Tapped += new System.EventHandler(this.liCreateTime_Tapped);
            // 
            // liCategory
            // 
            this.liCategory.HeadText = "Task_Category";
            this.liCategory.LocalizableHeadTextKeyword = "Task_Category";
            this.liCategory.Location = new System.Drawing.Point(125, 220);
            this.liCategory.Name = "liCategory";
            this.liCategory.Size = new System.Drawing.Size(550, 80);
            this.liCategory.TabIndex = 36;
            this.liCategory.Tapped += new System.EventHandler(this.liCategory_Tapped);
            // 
            // liExecuted
            // 
            this.liExecuted.HeadText = "Task_isExecuted";
            this.liExecuted.LocalizableHeadTextKeyword = "Task_isExecuted";
            this.liExecuted.Location = new System.Drawing.Point(125, 460);
            this.liExecuted.Name = "liExecuted";
            this.liExecuted.Size = new System.Drawing.Size(550, 80);
            this.liExecuted.TabIndex = 37;
            this.liExecuted.Tapped += new System.EventHandler(this.liExecuted_Tapped);
            // 
            // SearchSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.liExecuted);
            this.Controls.Add(this.liCategory);
            this.Controls.Add(this.liCreateTime);
            this.Controls.Add(this.liUpdateTime);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.liSearchKey);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SearchSettingForm";
            this.Text = "SearchSettingForm";
            this.ResumeLayout(false);
        }

        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucListItem liSearchKey;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;
        private VALDENOR.Windows.Controls.ucListItem liUpdateTime;
        private VALDENOR.Windows.Controls.ucListItem liCreateTime;
        private VALDENOR.Windows.Controls.ucListItem liCategory;
        private VALDENOR.Windows.Controls.ucListItem liExecuted;
    }
}

namespace VALDENOR.UI.Components.Components
{
    using System.Drawing;
    using VALDENOR.Resources;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Windows.Helper;

    /// <summary>
    /// Title bar of a list that can be narrowed to one category: the title on top and the chosen
    /// category under it, both centred on the 800x136 bar. A tap anywhere on the bar raises Tapped,
    /// where the screen offers the categories.
    /// </summary>
    public class ucChoiceTitleBar : ucUserControl
    {
        private ucLabel lblTitle;
        private ucLabel lblCategory;

        public ucChoiceTitleBar()
        {
            lblTitle = new ucLabel();
            lblCategory = new ucLabel();
            SuspendLayout();
            lblTitle.Location = new Point(205, 20);
            lblTitle.Size = new Size(390, 60);
            lblTitle.Font = new Font("Arial", 24F, FontStyle.Bold);
            lblTitle.Alignment = Alignment.MiddleCenter;
            lblTitle.IsEllipsis = true;
            lblTitle.IsForwardingClickToParent = true;
            lblCategory.Location = new Point(205, 80);
            lblCategory.Size = new Size(390, 50);
            lblCategory.Font = new Font("Lucida Sans Unicode", 18F, FontStyle.Regular);
            lblCategory.Alignment = Alignment.MiddleCenter;
            lblCategory.IsEllipsis = true;
            lblCategory.IsForwardingClickToParent = true;
            Controls.Add(lblTitle);
            Controls.Add(lblCategory);
            BackgroundImage = ImagesManager.MainScreen.Top;
            Size = new Size(800, 136);
            ResumeLayout(false);
        }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        /// <summary>
        /// The category the list shows now.
        /// </summary>
        public string Category
        {
            get { return lblCategory.Text; }
            set { lblCategory.Text = value; }
        }
    }
}

using System;
using System.Drawing;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;

namespace VALDENOR.UI.Components
{
    /// <summary>
    /// Bottom bar of the full screens: one menu (or back) button across the 800-wide screen, and,
    /// when the screen has more than one page, a row of page dots above it.
    /// </summary>
    public class ucMainMenuBar : ucUserControl
    {
        public delegate void OnbtnMenuTappedHandler();

        /// <summary>
        /// Called when the menu button is tapped.
        /// </summary>
        public OnbtnMenuTappedHandler OnbtnMenuTapped = null;

        private const int ButtonHeight = 121;
        private const int IndicatorHeight = 20;

        private ucButton btnMenu;
        private ucPageIndicator pageIndicator;

        public ucMainMenuBar(Image menuImage)
            : this(1, 0, menuImage)
        {
        }

        /// <summary>
        /// pageCount pages with pageIndex shown; a single page shows no dots.
        /// </summary>
        public ucMainMenuBar(int pageCount, int pageIndex, Image menuImage)
        {
            bool paged = pageCount > 1;
            int height = ButtonHeight + (paged ? IndicatorHeight : 0);
            this.Location = new Point(0, 800 - height);
            // Sized before SuspendLayout makes the window, as the channel views are.
            this.Size = new Size(800, height);
            SuspendLayout();
            this.BackColor = ThemesManager.Theme.BackColor;

            pageIndicator = new ucPageIndicator();
            pageIndicator.Location = new Point(0, 0);
            pageIndicator.Size = new Size(800, IndicatorHeight);
            pageIndicator.TotalPageNo = paged ? pageCount : 1;
            pageIndicator.SelectedPageIndex = pageIndex;
            pageIndicator.Visible = paged;
            pageIndicator.Parent = this;

            btnMenu = new ucButton();
            btnMenu.Location = new Point(0, height - ButtonHeight);
            btnMenu.Size = new Size(800, ButtonHeight);
            btnMenu.TransParent = false;
            btnMenu.BackgroundImage = ImagesManager.MainScreen.Bottom;
            btnMenu.Image = menuImage;
            btnMenu.Tapped += new EventHandler(btnMenu_Tapped);
            btnMenu.Parent = this;
            ResumeLayout(false);
        }

        /// <summary>
        /// Moves the page dots to the given page; an index outside the pages is ignored.
        /// </summary>
        public void SetPage(int index)
        {
            pageIndicator.SetSelectedPage(index);
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            if (OnbtnMenuTapped != null)
                OnbtnMenuTapped();
        }
    }
}

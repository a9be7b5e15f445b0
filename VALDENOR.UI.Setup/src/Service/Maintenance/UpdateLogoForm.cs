/*
 * Shows a borderless menu form whose two list items each open a logo-update dialog modally. A back
 * button in the menu bar closes this form with Cancel, and tapping the title bar hands the form to
 * a shared control-center callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public partial class UpdateLogoForm : ucForm
    {
        ucMainMenuBar _menuBar;
        Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround;

        public UpdateLogoForm()
        {
            InitializeComponent();

            this.SuspendLayout();

            titleBar.Title = StringsManager.GetString("Maintenance_UpdateLogoType");
            titleBar.Style = TitleBarStyle.WithoutImageAndHourGlass;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            // Setting Parent to this form adds the menu bar to the form's controls.
            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(btnMenu);
            _menuBar.Parent = this;

            this.ResumeLayout(false);
        }

        private void liUpdateStartLogo_Tapped(object sender, EventArgs e)
        {
            // ShowDialog does not dispose a form when it closes, so the using block disposes the
            // dialog once it returns.
            using (var f = new UpdateStartLogoForm())
            {
                f.ShowDialog();
            }
        }

        private void liUpdateBootLogo_Tapped(object sender, EventArgs e)
        {
            using (var f = new UpdateBootLogoForm())
            {
                f.ShowDialog();
            }
        }

        private void btnMenu()
        {
            // When this form is shown with ShowDialog, setting DialogResult closes it.
            this.DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The static callback may be unassigned, so it is called only when set.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImageWithDefaultColorKey(this._background, this.ClientRectangle,
                                        this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}

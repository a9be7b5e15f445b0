/*
 * Shows a borderless dialog that lets the user check and edit a name and serial number. The
 * constructor puts the passed values into two list items, and tapping either item opens a keypad
 * that can change its text. OK rejects an empty name; otherwise it copies both texts into Name and
 * SN and closes with DialogResult.OK. Cancel closes without changing them.
 */
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Documenting.Creation
{
    public partial class CopyInstrumentForm : VALDENOR.Windows.Forms.ucForm
    {
        private Image _background = ImagesManager.MainScreen.BackGround;


        /// <summary>
        /// Holds the constructor value until OK succeeds, so after Cancel the caller reads the
        /// original name and serial number.
        /// </summary>
        public string Name { get; private set; }
        public string SN { get; private set; }

        public CopyInstrumentForm(string name, string sn)
        {
            InitializeComponent();
            this.Name = name;
            this.SN = sn;
            this.SuspendLayout();
            titleBar.Title = StringsManager.GetString("Copy");
            titleBar.Style = TitleBarStyle.small;
            titleBar.Tapped += titleBar_Tapped;
            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnOK.Image = ImagesManager.Control.Ok;
            btnOK.ActiveImage = ImagesManager.Control.Ok_Active;
            liName.TailText = this.Name;
            liSN.TailText = this.SN;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Both list items use this handler. The keypad is modeless, so its text is written back
        /// later in the callback, only when the user confirms, and is limited to 20 characters.
        /// </summary>
        private void keypadEdit_Tapped(object sender, EventArgs e)
        {
            if (sender is ucListItem item)
            {
                var dlg = new VALDENOR.UI.Components.KeypadBox(true, false)
                {
                    Title = item.HeadText,
                    PadText = item.TailText,
                    MaxLength = 20
                };
                dlg.ModalessFormResult = (entity, result) =>
                {
                    if (result)
                    {
                        item.TailText = ((KeypadBox)entity).PadText;
                    }
                };
                dlg.Show();
            }
        }
        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        private void btnOK_Tapped(object sender, EventArgs e)
        {
            // Only the name is checked, so an empty serial number is accepted. On failure the
            // popup appears and the dialog stays open with no result set.
            if (string.IsNullOrEmpty(liName.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Name = liName.TailText;
            SN = liSN.TailText;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }


        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Covers the whole client area with the background image on every repaint.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);

            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }
    }
}

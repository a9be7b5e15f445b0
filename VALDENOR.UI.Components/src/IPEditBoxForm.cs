/*
 * Lets the user edit an IP address on a borderless form using an on-screen numeric keypad instead
 * of a keyboard. The constructor fills in the title, the button images and the starting address,
 * then subscribes to the keypad's key and enter events. Each keypad key becomes a call on the
 * address box that moves between octets, deletes, clears or enters digits. OK, Cancel and the
 * keypad's enter event finish the dialog by setting DialogResult, and the caller reads the edited
 * address back through IPAddressText.
 */
using System;
using System.Collections.Generic;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using System.Drawing;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using System.Windows.Forms;

namespace VALDENOR.UI.Components
{
    public partial class IPEditBoxForm : ucForm
    {
        /// <summary>
        /// Passes straight through to the address box with no copy kept, so after the dialog closes
        /// it returns exactly what the keypad edits left there.
        /// </summary>
        public string IPAddressText
        {
            get { return ipAddressTextBox.IPAddressText; }
            set { ipAddressTextBox.IPAddressText = value; }
        }

        /// <summary>
        /// Read once when the form is constructed and painted behind the controls on every OnPaint.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;

        private ucIPAddressTextBox ipAddressTextBox;
        private ucNumericKeyPad numericKeyPad;
        private ucTitleBar titleBar;
        private ucButton btnCancel;
        private ucButton btnOK;

        /// <summary>
        /// InitializeComponent must run first because it creates the title bar, the buttons, the
        /// keypad and the address box that the following lines configure.
        /// </summary>
        public IPEditBoxForm(string title, string ipAddressStr)
        {
            InitializeComponent();
            titleBar.Title = title;
            titleBar.Style = TitleBarStyle.ControlCenter;
            // A tap on the title bar is handed on to the static ucTitleBar.OnCallControlCenter
            // hook, passing this form.
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnOK.Image = ImagesManager.Control.Ok;
            btnOK.ActiveImage = ImagesManager.Control.Ok_Active;
            IPAddressText = ipAddressStr;
            numericKeyPad.Style = TextStyle.IP;
            // The keypad's enter event only confirms the dialog, while its key-press event drives
            // every edit to the address.
            numericKeyPad.OnPadEnter += new OnPadEnterEventHandler(numericKeyPad_OnPadEnter);
            numericKeyPad.OnPadKeyPressed += new OnKeyboardClickEventHander(numericKeyPad_OnPadKeyPressed);
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Nothing happens if no handler is registered on the static hook.
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter.Invoke(this);
        }

        void btnCancel_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it and returns this
            // value to the caller.
            DialogResult = DialogResult.Cancel;
        }

        void btnOK_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        void numericKeyPad_OnPadEnter(object sender, EventArgs e)
        {
            // Enter on the keypad has the same effect as tapping OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Adapts the keypad's (string, Keys) delegate to the handler below by passing this form as
        /// the sender and discarding the string.
        /// </summary>
        void numericKeyPad_OnPadKeyPressed(string value, Keys key)
        {
            numericKeyPad_OnPadKeyPressed(this, key);
        }

        /// <summary>
        /// 键盘点击处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="key"></param>
        void numericKeyPad_OnPadKeyPressed(object sender, Keys key)
        {
            // A dot or Enter finishes the current octet and selects the next one.
            if (key == Keys.Decimal || key == Keys.Enter)
            {
                ipAddressTextBox.SetAutoNextIPAddressSelected();
            }
            else if (key == Keys.Back)
            {
                // Backspace on an octet that is already "0" does not delete anything and moves the
                // selection back to the previous octet.
                if (ipAddressTextBox.SelectedAddressText == "0")
                {
                    ipAddressTextBox.SetAutoPrevIPAddressSelected();
                }
                else if (ipAddressTextBox.CurrentSelectedIsAllOrEdit == ucIPAddressTextBox.CurrentSelectedAs.All)
                {
                    // When the whole octet is selected, Backspace resets it to "0" rather than
                    // removing one character.
                    ipAddressTextBox.SelectedAddressText = "0";
                }
                else
                {
                    // Otherwise the character at the caret is removed. For example, with "192" and
                    // CurrentSelectChar 1 the octet becomes "12".
                    String tempStr = ipAddressTextBox.SelectedAddressText;
                    ipAddressTextBox.SelectedAddressText = tempStr.Remove(ipAddressTextBox.CurrentSelectChar, 1);
                }
            }
            else if (key == Keys.Clear)
            {
                ipAddressTextBox.SelectedAddressText = "0";
            }
            else if (key == Keys.Left || key == Keys.Right)
            {
                if (key == Keys.Right)
                    ipAddressTextBox.SetAutoNextIPAddressSelected();
                else
                    ipAddressTextBox.SetAutoPrevIPAddressSelected();
            }
            else if (key == Keys.Subtract)
            {

            }
            else
            {
                // Maps Keys.D0 to Keys.D9 onto 0 to 9. For example, Keys.D7 gives 7.
                int value = (int)key - (int)Keys.D0;
                if (ipAddressTextBox.CurrentSelectedIsAllOrEdit == ucIPAddressTextBox.CurrentSelectedAs.All)
                {
                    // With the whole octet selected, a digit replaces it.
                    ipAddressTextBox.SelectedAddressText = value.ToString();
                }
                else if (ipAddressTextBox.CurrentSelectedIsAllOrEdit == ucIPAddressTextBox.CurrentSelectedAs.Edit)
                {
                    // In edit mode the digit overwrites the character at the caret.
                    ipAddressTextBox.SelectedCurrentCharChange(value.ToString());
                }
                else
                {
                    // Otherwise digits are appended up to three. For example, "19" plus 2 gives
                    // "192", and if the caret is then at index 2 the selection jumps to the next
                    // octet. A fourth digit starts the octet over as a single digit.
                    if (ipAddressTextBox.SelectedAddressText.Length < 3)
                    {
                        ipAddressTextBox.SelectedAddressText += value.ToString();
                        if (ipAddressTextBox.CurrentSelectedIsAllOrEdit != ucIPAddressTextBox.CurrentSelectedAs.All)
                        {
                            if (ipAddressTextBox.SelectedAddressText.Length == 3 && ipAddressTextBox.CurrentSelectChar == 2)
                                ipAddressTextBox.SetAutoNextIPAddressSelected();
                        }
                    }
                    else
                        ipAddressTextBox.SelectedAddressText = value.ToString();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background with black as the color key, then asks ArcForm.Entity to draw
            // its bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}

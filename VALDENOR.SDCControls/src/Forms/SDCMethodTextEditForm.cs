/*
 * Lays out a fixed 800-wide screen for text that a running method asks for: a title bar, a text
 * box, a keypad and Back and OK buttons. Every key except backspace goes to editData's check,
 * together with the current text and a selection range taken from the box's cursor. Only keys that
 * pass the check enter the box. The form itself only sets DialogResult: Enter or OK gives OK and
 * Back gives Cancel. The caller then reads EditText.
 */
using System;
using System.Drawing;
using SDCModule.SDCDrawClass;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// Text entry a running method asks for. The method's own check decides which keys enter the
    /// box; OK hands the text back through EditText, Back leaves it unchanged.
    /// </summary>
    public class SDCMethodTextEditForm : SDCMethodEditBaseForm
    {
        /// <summary>
        /// Title reads and writes this label.
        /// </summary>
        protected ucLabel lblTitle = null;
        /// <summary>
        /// Public so the caller can reach the box; EditText reads its text.
        /// </summary>
        public SDCTextBox editBox = null;
        protected ucKeypad keypad = null;
        protected ucIconButton btnBack = null;
        protected ucIconButton btnOK = null;
        /// <summary>
        /// May be null; then every key is accepted.
        /// </summary>
        protected SDCMethodDialogData editData = null;

        public override string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public string EditText
        {
            get { return editBox.Text; }
        }

        public SDCMethodTextEditForm(string methodTitle, string methodHelp, SDCMethodDialogData data)
            : base(methodHelp)
        {
            editData = data;

            this.SuspendLayout();
            lblTitle = new ucLabel();
            lblTitle.Location = new Point(0, 0);
            lblTitle.Size = new Size(800, 136);
            lblTitle.Transparent = false;
            lblTitle.Font = new Font("Arial", 24.0f, FontStyle.Bold);
            lblTitle.IsDrawParentBackGround = true;
            lblTitle.ParentImage = ImagesManager.MainScreen.Top;
            lblTitle.TextRect = new Rectangle(0, 30, 800, 106);
            lblTitle.Parent = this;
            // Tapping the title bar goes to the shared title handler with this form.
            lblTitle.Tapped += delegate(object sender, EventArgs e) { TitleBarTapped(this); };
            this.Title = methodTitle;

            editBox = new SDCTextBox();
            editBox.Location = new Point(20, 200);
            editBox.Size = new Size(760, 60);
            editBox.Parent = this;

            // The keypad spans 323 to 664, where the buttons start; each button is 395 wide, with
            // a 10-pixel gap between them (395 + 10 = 405).
            keypad = new ucKeypad();
            keypad.Location = new Point(0, 323);
            keypad.Size = new Size(800, 341);
            keypad.OnFullKeyboardClick += new OnFullKeyboardClickEventHander(Keypad_Click);
            // Enter closes as OK with no further check of the text, the same as the OK button.
            keypad.OnKeyboardEnter += delegate() { this.DialogResult = System.Windows.Forms.DialogResult.OK; };
            keypad.Parent = this;

            btnBack = new ucIconButton();
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnBack.Parent = this;
            btnBack.Tapped += delegate(object sender, EventArgs e) { this.DialogResult = System.Windows.Forms.DialogResult.Cancel; };

            btnOK = new ucIconButton();
            btnOK.Location = new Point(405, 664);
            btnOK.Size = new Size(395, 136);
            btnOK.TransParent = false;
            btnOK.Image = ImagesManager.General.Ok;
            btnOK.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnOK.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnOK.IsUseLocationDrawBackbmp = false;
            btnOK.ImageRec = new Rectangle(65, 35, 40, 40);
            btnOK.Parent = this;
            btnOK.Tapped += delegate(object sender, EventArgs e) { this.DialogResult = System.Windows.Forms.DialogResult.OK; };
            this.ResumeLayout(false);
        }

        private void Keypad_Click(char keyChar)
        {
            // Backspace is never checked, so any character can be removed.
            if (keyChar == '\b')
            {
                editBox.InputChar("Back");
                return;
            }
            // The method checks the key against the text, the selection and the text length.
            int selectionEnd = editBox.TextSelected ? editBox.Text.Length : editBox.InputIndex + 1;
            // With the text selected the range is the whole text; otherwise both ends sit at
            // InputIndex + 1. For "12.5" with InputIndex 1 that gives 2..2 unselected and 0..4
            // selected.
            int selectionBegin = editBox.TextSelected ? 0 : editBox.InputIndex + 1;
            // Without dialog data every key enters; otherwise the method's check alone decides.
            if (editData == null || editData.IsEditBoxInputValid(keyChar, editBox.Text, selectionBegin, selectionEnd, editBox.Text.Length))
            {
                editBox.InputChar(keyChar.ToString());
            }
        }
    }
}

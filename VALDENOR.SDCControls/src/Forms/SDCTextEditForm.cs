/*
 * Edits a variable's value through the variable interface. InitialForm loads the edit string and
 * the edit format's limits into the box. Each key must pass IsInputCharValid before it enters the
 * box. OKTapped writes the text back with SDChCVarSetDisplayValueString. The read-only flag is
 * given to the constructor and checked on every key and in OKTapped, so a read-only form writes
 * nothing. Enter and OK both go through OKTapped, so a refused value keeps the form open. The
 * numeric subclass changes only the box style.
 */
using System;
using System.Drawing;
using SDCModule;
using SDCModule.SDCDataExchange;
using SDCModule.SDCDrawClass;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// Edits a variable's value as text on the keyboard. Each key is checked against the
    /// variable's edit format before it enters the box; OK writes the text to the variable.
    /// </summary>
    public class SDCTextEditForm : SDCVariableBaseForm
    {
        /// <summary>
        /// Title reads and writes this label.
        /// </summary>
        protected ucLabel lblTitle = null;
        protected SDCTextBox editBox = null;
        protected ucKeypad keypad = null;
        protected ucIconButton btnBack = null;
        protected ucIconButton btnOK = null;

        public override string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public SDCTextEditForm(SDCVariable variableData, bool isReadOnly)
        {
            // Both fields are kept by the base form and read by its InitialForm and OKTapped as
            // well as here.
            mainVariable = variableData;
            this.isReadOnly = isReadOnly;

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

            editBox = new SDCTextBox();
            editBox.Location = new Point(20, 200);
            editBox.Size = new Size(760, 60);
            editBox.Parent = this;

            keypad = new ucKeypad();
            keypad.Location = new Point(0, 323);
            keypad.Size = new Size(800, 341);
            keypad.OnFullKeyboardClick += new OnFullKeyboardClickEventHander(Keypad_Click);
            // Enter takes the same path as the OK button, including the write and its checks.
            keypad.OnKeyboardEnter += new OnKeyboardEnterEventHander(OKTapped);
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
            // Closes without writing; the variable keeps its value.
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
            btnOK.Tapped += delegate(object sender, EventArgs e) { OKTapped(); };
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Puts the variable's edit value in the box, limited as its edit format says.
        /// </summary>
        public override bool InitialForm()
        {
            int maxChars, decimalLimit;
            string editFormat;

            // The base setup runs first; a missing variable fails before the interface is called
            // with its pointer.
            if (!base.InitialForm() || mainVariable == null)
            {
                return false;
            }
            // The variable's handle is passed to every interface call that reads, checks or writes
            // the value.
            editBox.Text = SDChCVarInterface.hCVarGetEditValueString(mainVariable.hCVarPtr);
            SDChCVarInterface.hCVarGetEditFormatInfo(mainVariable.hCVarPtr, out maxChars, out decimalLimit, out editFormat);
            // A limit of 0 or less leaves the box's MaxLength as it was; the decimal limit is
            // always applied.
            if (maxChars > 0)
            {
                editBox.MaxLength = maxChars;
            }
            editBox.DecimalLength = decimalLimit;
            // The box hides the text only for password variables.
            editBox.IsPassword = mainVariable.CurrentType == variableType.vT_Password;
            // The cursor goes to the last character, e.g. 4 for "12.50"; an empty text gives -1.
            editBox.InputIndex = editBox.Text.Length - 1;
            // The selected state is what Keypad_Click passes to the variable's key check.
            editBox.TextSelected = true;
            // A read-only form still shows the value, but its keypad is off.
            keypad.Enabled = !isReadOnly;
            return true;
        }

        private void Keypad_Click(char keyChar)
        {
            // Checked again here as well as on the keypad, so no key changes a read-only value.
            if (isReadOnly)
            {
                return;
            }
            if (keyChar == '\b')
            {
                // Backspace is never checked against the format.
                editBox.InputChar("Back");
            }
            else if (SDChCVarInterface.IsInputCharValid(mainVariable.hCVarPtr, keyChar, editBox.Text, editBox.InputIndex, editBox.TextSelected))
            {
                // A key enters only once the variable accepts it for the current text, cursor
                // position and selection state.
                editBox.InputChar(keyChar.ToString());
            }
        }

        /// <summary>
        /// A read-only form closes as Cancel. Otherwise the text is written; a value the variable
        /// refuses is reported and the form stays open.
        /// </summary>
        protected override void OKTapped()
        {
            // A read-only form closes as Cancel even on OK, so the caller never sees OK for it.
            if (isReadOnly)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            // When the loop warning is not confirmed, nothing is written and the form stays open.
            if (!LoopWarningConfirm())
            {
                return;
            }
            // The text is written as a display string; the variable converts and checks it.
            int result = SDChCVarInterface.SDChCVarSetDisplayValueString(mainVariable.hCVarPtr, editBox.Text);
            if (result != (int)RETURNCODE.SUCCESS)
            {
                // The failure code is reported and the form stays open, so the text can be
                // corrected.
                NotifySetValueFailed(result);
                return;
            }
            // Reached only after a successful write; the base finishes the OK.
            base.OKTapped();
        }
    }

    /// <summary>
    /// Edits a numeric variable (integer, unsigned, float or double); the keys the edit format
    /// takes are digits and the number signs.
    /// </summary>
    public class SDCNumericEditForm : SDCTextEditForm
    {
        /// <summary>
        /// Reuses the whole text form; InitialForm and OKTapped are inherited unchanged.
        /// </summary>
        public SDCNumericEditForm(SDCVariable variableData, bool isReadOnly)
            : base(variableData, isReadOnly)
        {
            // The base constructor has already built editBox, so only its style is changed here.
            editBox.Style = SDCTextType.PES_NUM_FLOAT;
        }
    }
}

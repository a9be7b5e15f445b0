using System;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using SelreFen.Conversion;
using SelreFen.OS;


namespace VALDENOR.UI.Components
{
    /// <summary>
    /// Represents the numeric input box.
    /// </summary>
    public class NumericBox : ucModalessForm
    {
        /// <summary>
        /// The Validating event handler.
        /// </summary>
        public ValidatingHandle Validating = null;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericBox"/> class.
        /// </summary>
        public NumericBox()
        {
            InitializeComponent();

            this.SuspendLayout();
            titleBar.Style = TitleBarStyle.UP;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            numericKeyPad.OnPadKeyPressed += new OnKeyboardClickEventHander(numericKeyPad_OnPadKeyPressed);
            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnDone.Image = ImagesManager.Control.Ok;
            btnDone.ActiveImage = ImagesManager.Control.Ok_Active;
            textBox.Focused = true;
            textBox.BackColor = ThemesManager.Theme.FullScreenBackColor;
            textBox.Alignment = System.Drawing.StringAlignment.Near;
            textBox.IsCancelBorderGradient = true;
            textBox.Font = new System.Drawing.Font("Arial", 64F, System.Drawing.FontStyle.Bold);
            lblMessage.Font = new System.Drawing.Font("Lucida Sans Unicode", 14F, System.Drawing.FontStyle.Bold);
            lblMessage.BackColor = ThemesManager.Theme.FullScreenBackColor;
            // Sets both the pad and the text box. The password constructors run after this and
            // replace the style.
            Style = TextStyle.Normal;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericBox"/> class.
        /// </summary>
        /// <param name="passwordHandle">The password check handle.</param>
        /// <param name="passwordInMD5">The password MD5 to validate.</param>
        /// <param name="passwords">The passwords list to select.</param>
        public NumericBox(PasswordCompareHandle passwordHandle, string passwordInMD5, string[] passwords)
            : this()
        {
            Style = TextStyle.MD5Password;
            this.passwordHandle = passwordHandle;
            this.passwordInMD5 = passwordInMD5;
            this.passwords = passwords;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericBox"/> class.
        /// </summary>
        /// <param name="passwords">The passwords list to select.</param>
        public NumericBox(params string[] passwords)
            : this()
        {
            // A call with no arguments binds to the parameterless constructor, not this one. C#
            // prefers the normal form over the expanded params form.
            Style = TextStyle.MD5Password;

            this.passwords = passwords;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericBox"/> class.
        /// </summary>
        /// <param name="maxLength">The max length of the password.</param>
        /// <param name="passwords">The passwords list to select.</param>
        public NumericBox(int maxLength, params string[] passwords)
            : this()
        {
            // Overrides the text box limit of 20 characters set in InitializeComponent.
            MaxLength = maxLength;
            Style = TextStyle.MD5Password;

            this.passwords = passwords;
        }

        #endregion Constructors

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The background bitmap.
        /// </summary>
        private System.Drawing.Image _background = ImagesManager.MainScreen.FullBackground;

        /// <summary>
        /// The MD5 string to validate.
        /// </summary>
        private string passwordInMD5 = string.Empty;

        /// <summary>
        /// The password compare handle.
        /// </summary>
        private PasswordCompareHandle passwordHandle = null;

        /// <summary>
        /// The passwords list to select.
        /// </summary>
        private string[] passwords = new string[0];

        /// <summary>
        /// By default the range is unbounded. Both limits are inclusive and are checked only when
        /// Validating is null.
        /// </summary>
        private double lowLimit = double.MinValue;

        public double LowLimit
        {
            get { return lowLimit; }
            set { lowLimit = value; }
        }

        private double highLimit = double.MaxValue;

        public double HighLimit
        {
            get { return highLimit; }
            set { highLimit = value; }
        }

        /// <summary>
        /// Gets or sets the max length of the password.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return textBox.MaxLength;
            }
            set
            {
                textBox.MaxLength = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the [is password visible].
        /// </summary>
        /// <value>	<c>true</c> if [is password visible]; otherwise, <c>false</c>.</value>
        public bool IsPasswordVisible
        {
            get
            {
                return textBox.PasswordVisible;
            }
            set
            {
                textBox.PasswordVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return titleBar.Title;
            }
            set
            {
                titleBar.Title = value;
            }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message
        {
            get
            {
                return lblMessage.Text;
            }
            set
            {
                lblMessage.Text = value;
            }
        }

        /// <summary>
        /// NaN means "no value". ValueText then returns an empty string, so the box opens empty.
        /// </summary>
        private double _value = double.NaN;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public float ValueF
        {
            get
            {
                // Math.Round accepts only 0 to 15 digits, and the Decimals setter keeps it within
                // that range. Example: Value 1.23456 with Decimals 2 gives 1.23f. At 15 digits,
                // the cast to float still drops precision.
                return (float)Math.Round(Value, Decimals);
            }
        }
        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <value>The text.</value>
        public string ValueText
        {
            get
            {
                if (double.IsNaN(Value) || double.IsInfinity(Value))
                    return string.Empty;
                // Decimals 15, the default, means the value is shown unrounded through ToString.
                return (Decimals >= 15) ? Value.ToString() : TextConverter.Format(Value, Decimals, false);
            }
        }

        private int _Decimals = 15;

        /// <summary>
        /// Gets or sets the decimals.
        /// </summary>
        /// <value>The decimals.</value>
        public int Decimals
        {
            get
            {
                return _Decimals;
            }
            set
            {
                // Values outside 0–15 are ignored, and the previous setting stays.
                if (value >= 0 && value <= 15)
                    _Decimals = value;
            }
        }
        /// <summary>
        /// Gets or sets the input numeric pad style.
        /// </summary>
        public TextStyle Style
        {
            get
            {
                return numericKeyPad.Style;
            }
            set
            {
                numericKeyPad.Style = value;
                // Password style forces the all-number pad mode. Switching to another style later
                // does not change Mode back.
                if (value == TextStyle.MD5Password)
                {
                    numericKeyPad.Mode = NumericPadMode.AllNum;
                }
                textBox.Style = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether  edit text is selected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [text selected]; otherwise, <c>false</c>.
        /// </value>
        public bool TextSelected
        {
            get
            {
                return textBox.TextSelected;
            }
            set
            {
                textBox.TextSelected = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pad and text box supports scientific number.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is supports scientific number; otherwise, <c>false</c>.
        /// </value>
        public bool IsScientificNum
        {
            get
            {
                return numericKeyPad.IsScientificNum;
            }
            set
            {
                numericKeyPad.IsScientificNum = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected ucNumericKeyPad numericKeyPad;
        protected ucTextBox textBox;

        /// <summary>
        /// Initializes the components.
        /// </summary>
        private void InitializeComponent()
        {
            this.numericKeyPad = new VALDENOR.Windows.Controls.ucNumericKeyPad();
            this.lblMessage = new VALDENOR.Windows.Controls.ucLabel();
            this.textBox = new VALDENOR.Windows.Controls.ucTextBox();
            this.btnDone = new VALDENOR.Windows.Controls.ucButton();
            this.btnCancel = new VALDENOR.Windows.Controls.ucButton();
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // numericKeyPad
            // 
            this.numericKeyPad.Location = new System.Drawing.Point(0, 330);
            this.numericKeyPad.Name = "numericKeyPad";
            this.numericKeyPad.Size = new System.Drawing.Size(800, 341);
            this.numericKeyPad.TabIndex = 2;
            this.numericKeyPad.OnPadEnter += new VALDENOR.Windows.Controls.OnPadEnterEventHandler(this.numericKeyPad_OnPadEnter);
            // 
            // lblMessage
            // 
            this.lblMessage.Alignment = VALDENOR.Windows.Helper.Alignment.Center;
            this.lblMessage.Location = new System.Drawing.Point(125, 140);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(500, 60);
            this.lblMessage.TabIndex = 5;
            this.lblMessage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            this.lblMessage.Transparent = false;
            // 
            // textBox
            // 
            this.textBox.DeleteAllEnable = false;
            this.textBox.InputIndex = -1;
            this.textBox.Location = new System.Drawing.Point(70, 200);
            this.textBox.MaxLength = 20;
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(660, 120);
            this.textBox.TabIndex = 1;
            // 
            // btnDone
            // 
            this.btnDone.Location = new System.Drawing.Point(400, 679);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(400, 121);
            this.btnDone.TabIndex = 6;
            this.btnDone.TransParent = false;
            this.btnDone.Tapped += new System.EventHandler(this.btnDone_Tapped);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 679);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(400, 121);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 8;
            this.titleBar.Title = "";
            // 
            // NumericBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.numericKeyPad);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "NumericBox";
            this.Text = "VALDENOR_Edit_INumericInputBox";
            this.Load += new System.EventHandler(this.NumericBox_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Handles the Tapped event of the titleBar control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void titleBar_Tapped(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the OnPadKeyPressed event of the numericKeyPad control.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="key">The key.</param>
        protected void numericKeyPad_OnPadKeyPressed(string value, System.Windows.Forms.Keys key)
        {
            UIHelper.UIThread(this, delegate()
            {
                textBox.InputChar(value);
            });
        }

        /// <summary>
        /// Handles the OnPadEnter event of the numericKeyPad control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void numericKeyPad_OnPadEnter(object sender, System.EventArgs e)
        {
            // In password style, empty text always fails. Otherwise the checks run in this order:
            // the handle if set, else an exact match in the list, else (empty list) any text is
            // accepted. In other styles, the text must parse to a non-NaN number. Validating then
            // decides; if it is null, the limits decide.
            bool result = false;
            string outValue = textBox.Text;
            double tempValue;
            if (Style == TextStyle.MD5Password)
            {
                if (!string.IsNullOrEmpty(outValue))
                {
                    tempValue = double.NaN;
                    // Value also takes the typed digits when they parse. Acceptance never depends
                    // on that.
                    if (TextConverter.TryParse(textBox.Text, out tempValue) && !double.IsNaN(tempValue))
                        Value = tempValue;
                    if (passwordHandle != null)
                    {
                        // When a handle is given, it alone decides. The raw text, the stored MD5
                        // string and the list are passed to it as they are.
                        if (passwordHandle(outValue, passwordInMD5, passwords))
                            result = true;
                    }
                    else
                        if (passwords.Length > 0)
                        {
                            bool pw = false;
                            for (int i = 0; i < passwords.Length; i++)
                            {
                                // This is an exact, case-sensitive string match.
                                if (passwords[i] == outValue)
                                {
                                    pw = true;
                                    break;
                                }
                            }
                            if (pw)
                                result = true;
                        }
                        else
                            result = true;
                }
            }
            else
            {
                tempValue = double.NaN;

                // An infinite result is not filtered here. With no Validating handler, the default
                // HighLimit still rejects +∞, because it is greater than double.MaxValue.
                if (TextConverter.TryParse(textBox.Text, out tempValue) && !double.IsNaN(tempValue))
                {
                    // Value is assigned before validation, so a number that is then rejected still
                    // replaces Value.
                    Value = tempValue;

                    if (Validating != null)
                    {
                        // The handler receives a one-element array holding the parsed value.
                        if (Validating(new double[] { Value }))
                            result = true;
                    }
                    else
                    {
                        // Both ends are inclusive. For example, with limits 0 and 100, the box
                        // accepts 0 and 100 but rejects 100.1.
                        if (tempValue >= LowLimit && tempValue <= HighLimit)
                            result = true;
                    }
                }
            }

            if (result)
            {
                // The form closes before the result is raised, so the handler runs after the
                // dialog is closed.
                Close();
                if (this.ModalessFormResult != null)
                    this.ModalessFormResult(this, true);
            }
            else
            {
                // On failure the form stays open and Value keeps whatever was assigned above.
                textBox.SetError();
                textBox.TextSelected = true;
            }
        }

        /// <summary>
        /// Handles the Load event of the Common control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void NumericBox_Load(object sender, EventArgs e)
        {
            // Password style never pre-fills the box. Other styles show Value formatted by
            // ValueText.
            if (Style != TextStyle.MD5Password)
                textBox.Text = ValueText;

            textBox.TextSelected = true;
        }

        /// <summary>
        /// Handles the Tapped event of the btnDone control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnDone_Tapped(object sender, EventArgs e)
        {
            // The Done button and the pad's Enter key share one validation path.
            numericKeyPad_OnPadEnter(btnDone, new EventArgs());
        }

        /// <summary>
        /// Handles the Tapped event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            // Cancel reports false. A close from the title bar reports nothing.
            this.Close();
            if (this.ModalessFormResult != null)
                this.ModalessFormResult(this, false);
        }

        private ucLabel lblMessage;
        private ucButton btnDone;
        private ucButton btnCancel;
        private ucTitleBar titleBar;

        /// <summary>
        /// Raises the paint event.
        /// </summary>
        /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            //Draw Background
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, System.Drawing.Color.Black);
            // Runs after the background so that nothing it paints ends up under the background.
            ArcForm.Entity.DrawAllBmp();
        }
    }
}

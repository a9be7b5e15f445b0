/*
 * Modeless on-screen keypad for editing one text value, optionally with Chinese candidate input.
 * Keys from ucKeypad go into the text box, or in Chinese mode to the ucCondidate strip, whose
 * picked candidates are then inserted. Confirming, through OK or the keypad's Enter key, runs
 * FormEnterTapped, which copies the text into PadText, closes the form and raises
 * ModalessFormResult with true. Cancel and the title bar close the form without raising it.
 * Language switching is offered only when the UI is Simplified Chinese and the caller asked for
 * it.
 */
namespace VALDENOR.UI.Components
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using VALDENOR.Resources;
    using VALDENOR.UI.Components.FullForm;
    using VALDENOR.Windows.Forms;
    using VALDENOR.Windows.Helper;
    using VALDENOR.Windows.Controls;

    /// <summary>
    /// 输入指定类型文本框的类。
    /// </summary>
    public class KeypadBox : ucModalessForm
    {
        private string _padText;
        /// <summary>
        /// Only meaningful after the constructor runs, which clears it when
        /// StringsManager.IsSimplifiedChinese is false, whatever the caller passed.
        /// </summary>
        private bool _isSupportLanguageChange = false;
        private bool _isChineseInput = false;
        private bool _isMultiLine = false;
        /// <summary>
        /// Becomes true on the first switch to Chinese and is never reset, so the candidate cache
        /// is saved on confirm even if the user switched back.
        /// </summary>
        private bool _isUsedChinese = false;
        /// <summary>
        /// When false, confirming with an empty text box does nothing and the form stays open.
        /// </summary>
        private bool isEmptyable = false;
        private Image _background = ImagesManager.MainScreen.FullBackground;
        private System.ComponentModel.IContainer components = null;
        private ucKeypad keyPad;
        private ucTextBox keypadTextBox;
        private ucCondidate liCondidate;
        private ucButton btnOK;
        private ucButton btnCancel;
        private ucIconButton btnClear;
        private ucTitleBar titleBar;

        public bool IsEmptyable
        {
            get { return isEmptyable; }
            set { isEmptyable = value; }
        }

        /// <summary>
        /// Holds the confirmed text; the setter also loads the text box and marks its text
        /// selected. Cancel leaves the field unchanged, so callers read either the value they set
        /// or the last confirmed one.
        /// </summary>
        public string PadText
        {
            get { return _padText; }
            set { _padText = value; keypadTextBox.Text = value; keypadTextBox.TextSelected = true; }
        }

        public string Title
        {
            get { return titleBar.Title; }
            set { titleBar.Title = value; }
        }

        /// <summary>
        /// 文本框的最大长度。
        /// </summary>
        public int MaxLength
        {
            get { return keypadTextBox.MaxLength; }
            set { keypadTextBox.MaxLength = value; }
        }

        /// <summary>
        /// 文本框的文本是否被选中。
        /// </summary>
        public bool TextSelected
        {
            get { return keypadTextBox.TextSelected; }
            set { keypadTextBox.TextSelected = value; }
        }

        #region "Form Display Methods"

        /// <summary>
        /// Constructor
        /// </summary>
        public KeypadBox()
            : this(false, false)
        {
        }

        /// <summary>
        /// Constructor with options for language change and multi-line input.
        /// </summary>
        /// <param name="isSupportLanguageChange">Whether the keypad may switch to Chinese input.</param>
        /// <param name="isMultiLine">Whether the text box shows multiple lines.</param>
        public KeypadBox(bool isSupportLanguageChange, bool isMultiLine)
            : base()
        {
            InitializeComponent();

            this.SuspendLayout();
            _isMultiLine = isMultiLine;
            _isSupportLanguageChange = isSupportLanguageChange;
            btnClear.BackgroundImage = _background;

            btnClear.Image = ImagesManager.Keyboard.Clear;
            btnClear.ActiveImage = ImagesManager.Keyboard.ClearActive;

            titleBar.Style = TitleBarStyle.UP;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            keypadTextBox.BackColor = ThemesManager.Theme.FullScreenBackColor;

            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnCancel.Image = ImagesManager.Control.Cancel;

            btnOK.Image = ImagesManager.Control.Ok;
            btnOK.ActiveImage = ImagesManager.Control.Ok_Active;

            if (!StringsManager.IsSimplifiedChinese)
            {
                // Outside Simplified Chinese the text box moves down 80 px, from the designer's y
                // 138 to y 218.
                keypadTextBox.Location = new Point(125, 218);
            }

            // Both branches start in Latin input; they differ only in whether switching is
            // allowed.
            if (StringsManager.IsSimplifiedChinese && _isSupportLanguageChange)
            {
                _isSupportLanguageChange = true;
                _isChineseInput = false;
            }
            else
            {
                _isSupportLanguageChange = false;
                _isChineseInput = false;
            }

            keypadTextBox.Focused = true;
            keypadTextBox.TextSelected = true;
            keypadTextBox.BoxStyle = BoxStyle.NoBorder;

            // Multi-line mode uses a 36 pt font, against 56 pt for a single line, in the same 500
            // x 102 box.
            if (_isMultiLine)
            {
                keypadTextBox.MultiLine = true;
                keypadTextBox.Font = new Font("Bitstream Vera Sans Mono", 36F, FontStyle.Regular);
            }
            else
            {
                keypadTextBox.MultiLine = false;
                keypadTextBox.Font = new Font("Bitstream Vera Sans Mono", 56F, FontStyle.Regular);
            }

            if (_isSupportLanguageChange)
            {
                keyPad.OnKeyboardLanguageChanged += new OnKeyboardLanguageChangedEventHandler(liKeyboard_OnKeyboardLanguageChanged);
                // _isChineseInput is false at this point in both branches above, so the Enter
                // handler is the one attached here. Candidate clicks are attached on the first
                // switch to Chinese in liKeyboard_OnKeyboardLanguageChanged.
                if (_isChineseInput)
                {
                    liCondidate.OnCandidateClick += new OnCandidateClickEventHandler(liCondidate_OnCandidateClick);
                }
                else
                {
                    keyPad.OnKeyboardEnter += new OnKeyboardEnterEventHander(liKeyboard_OnKeyboardEnter);
                }
            }
            else
            {
                _isChineseInput = false;
                keyPad.OnKeyboardEnter += new OnKeyboardEnterEventHander(liKeyboard_OnKeyboardEnter);
            }
            // The keypad receives the final flags only after the handlers are wired.
            keyPad.IsSupportLanguageChange = _isSupportLanguageChange;
            keyPad.IsChinese = _isChineseInput;
            keyPad.OnFullKeyboardClick += new OnFullKeyboardClickEventHander(liKeyboard_OnFullKeyboardClick);
            keyPad.OnMultiCharsClick += new OnFullboardMultiCharsClickEventHander(liKeyboard_OnMultiCharsClick);

            this.ResumeLayout(false);
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            liCondidate.Clear();
            this.Close();
        }

        private void liKeyboard_OnFullKeyboardClick(char keyChar)
        {
            // In Chinese mode a key goes to the candidate strip through TempChar instead of the
            // text box; text arrives later through liCondidate_OnCandidateClick.
            if (_isChineseInput)
            {
                liCondidate.TempChar = keyChar;
            }
            else
            {
                keypadTextBox.InputChar(keyChar.ToString());
            }
        }

        private void liKeyboard_OnMultiCharsClick(string keyChars)
        {
            // Multi-character keys are dropped entirely while Chinese input is on.
            if (!_isChineseInput)
                keypadTextBox.InputChar(keyChars);
        }

        private void liKeyboard_OnKeyboardEnter()
        {
            FormEnterTapped();
        }

        private void liCondidate_OnCandidateClick(string selectedCandidate)
        {
            keypadTextBox.InputChar(selectedCandidate);
        }

        private void liKeyboard_OnKeyboardLanguageChanged(bool isChinese)
        {
            _isChineseInput = isChinese;
            if (_isChineseInput)
            {
                // Removing before adding keeps exactly one subscription however often the language
                // is toggled, because delegate removal matches on target and method. The Enter
                // handler stays attached while in Chinese mode.
                liCondidate.OnCandidateClick -= new OnCandidateClickEventHandler(liCondidate_OnCandidateClick);
                liCondidate.OnCandidateClick += new OnCandidateClickEventHandler(liCondidate_OnCandidateClick);
                _isUsedChinese = true;
            }
            else
            {
                // Same remove-then-add pattern for Enter. The candidate handler stays attached,
                // and the strip is cleared of pending candidates.
                keyPad.OnKeyboardEnter -= new OnKeyboardEnterEventHander(liKeyboard_OnKeyboardEnter);
                keyPad.OnKeyboardEnter += new OnKeyboardEnterEventHander(liKeyboard_OnKeyboardEnter);
                liCondidate.Clear();
            }
        }

        /// <summary>
        /// Form enter key enter event implementation, just need to overwrite for special process.
        /// </summary>
        protected void FormEnterTapped()
        {
            // Empty input is rejected unless IsEmptyable is set; whitespace-only text counts as
            // non-empty.
            if (!IsEmptyable && keypadTextBox.Text == string.Empty) return;
            _padText = keypadTextBox.Text;
            // Only sessions that ever switched to Chinese save the candidate cache.
            if (_isUsedChinese) liCondidate.SaveInputCache();
            liCondidate.Clear();
            this.Close();
            // Raised after Close; handlers read PadText, which was already updated above.
            if (ModalessFormResult != null) this.ModalessFormResult(this, true);
        }

        private void btnDone_Tapped(object sender, EventArgs e)
        {
            FormEnterTapped();
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            // Cancel clears candidates as the title bar does, but neither touches _padText nor
            // raises ModalessFormResult.
            liCondidate.Clear();
            this.Close();
        }

        private void btn_Clear_Tapped(object sender, EventArgs e)
        {
            // Clears only the text box; PadText keeps its value until the next confirm.
            keypadTextBox.ClearText();
        }

        /// <summary>
        /// override OnPaint event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// 初始化本窗体的各组件, 由编辑器自动生成,用户不要更改本函数的内容.
        /// </summary>
        private void InitializeComponent()
        {
            this.keyPad = new VALDENOR.Windows.Controls.ucKeypad();
            this.keypadTextBox = new VALDENOR.Windows.Controls.ucTextBox();
            this.liCondidate = new VALDENOR.Windows.Controls.ucCondidate();
            this.btnOK = new VALDENOR.Windows.Controls.ucButton();
            this.btnCancel = new VALDENOR.Windows.Controls.ucButton();
            this.btnClear = new VALDENOR.Windows.Controls.ucIconButton();
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            // 
            // keyPad
            // 
            this.keyPad.IsChinese = false;
            this.keyPad.IsSupportLanguageChange = false;
            this.keyPad.Location = new System.Drawing.Point(0, 330);
            this.keyPad.Name = "keyPad";
            this.keyPad.Size = new System.Drawing.Size(800, 341);
            this.keyPad.TabIndex = 2;
            // 
            // keypadTextBox
            // 
            this.keypadTextBox.DeleteAllEnable = false;
            this.keypadTextBox.InputIndex = -1;
            this.keypadTextBox.Location = new System.Drawing.Point(125, 138);
            this.keypadTextBox.MaxLength = 20;
            this.keypadTextBox.Name = "keypadTextBox";
            this.keypadTextBox.Size = new System.Drawing.Size(500, 102);
            this.keypadTextBox.TabIndex = 5;
            // 
            // liCondidate
            // 
            this.liCondidate.Location = new System.Drawing.Point(75, 240);
            this.liCondidate.Name = "liCondidate";
            this.liCondidate.Size = new System.Drawing.Size(650, 90);
            this.liCondidate.TabIndex = 2;
            this.liCondidate.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(400, 679);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(400, 121);
            this.btnOK.TabIndex = 10;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnDone_Tapped);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 679);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(400, 121);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(630, 153);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(70, 70);
            this.btnClear.TabIndex = 12;
            this.btnClear.TransParent = false;
            this.btnClear.Tapped += new System.EventHandler(this.btn_Clear_Tapped);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 13;
            this.titleBar.Title = "";
            // 
            // KeypadBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.keypadTextBox);
            this.Controls.Add(this.liCondidate);
            this.Controls.Add(this.keyPad);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "KeypadBox";
            this.Text = "FormKeyPad";
            this.ResumeLayout(false);

        }
    }
}

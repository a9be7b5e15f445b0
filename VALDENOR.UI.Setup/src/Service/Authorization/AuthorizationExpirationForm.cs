/*
 * Asks for the authorization code that matches an ID code built from the need-password flag, the
 * serial number and the model. The form's result is decided only by comparing what was typed with
 * GetAuthorizationCode for that ID. The Done button and the keypad's Enter share one handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.Core.Settings;
using VALDENOR.Marketing.Authoriaztion;

namespace VALDENOR.UI.Setup.Service.Authorization
{
    /// <summary>
    /// 授权到期提示：显示识别码，输入授权码。授权码与识别码相符时返回 OK；
    /// 已到期时（需要密码）只有正确的授权码能关闭此画面，提前提醒时可以稍后再授权（Cancel）。
    /// </summary>
    public class AuthorizationExpirationForm : ucForm
    {
        private bool _isNeedPassword;
        private string _idCode;

        private ucLabel lblTitle;
        private ucLabel lblMessage;
        private ucLabel lblIDCode;
        private ucTextBox textBox;
        private ucNumericKeyPad numericKeyPad;
        private ucButton btnDone;
        private ucButton btnCancel;

        public AuthorizationExpirationForm(bool isNeedPassword)
        {
            _isNeedPassword = isNeedPassword;
            // The ID code is computed once and kept, so the displayed ID and the one checked on
            // Enter are always the same.
            _idCode = AuthorizationExpirationManager.Entity.GetIDCode(isNeedPassword, VALDENORHost.SerialNumber, VALDENORHost.Model);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            lblTitle = new ucLabel();
            lblTitle.Location = new Point(0, 0);
            lblTitle.Size = new Size(800, 80);
            lblTitle.Alignment = Alignment.Center;
            lblTitle.Text = StringsManager.GetString(_isNeedPassword ? "VALDENOR_ExpireUnauthorized" : "VALDENOR_ExpireDaysRemaining") ?? string.Empty;
            lblTitle.Parent = this;

            // The date that needs authorization, and for a reminder the days left until it.
            DateTime need = AuthorizationExpirationManager.Entity.Need_DateTime;
            lblMessage = new ucLabel();
            lblMessage.Location = new Point(50, 90);
            lblMessage.Size = new Size(700, 60);
            lblMessage.Alignment = Alignment.Center;
            lblMessage.Text = AuthorizationExpirationManager.Entity.IsInvalidDateTime(need) ? string.Empty : new SelreFen.Application.Core.DateTimeEx(need).ToDateString()
                + (_isNeedPassword ? string.Empty : "  " + AuthorizationExpirationManager.Entity.MinUnauthorizedToPrompt.ToString() + StringsManager.GetString("VALDENOR_Day"));
            lblMessage.Parent = this;

            lblIDCode = new ucLabel();
            lblIDCode.Location = new Point(50, 150);
            lblIDCode.Size = new Size(700, 60);
            lblIDCode.Alignment = Alignment.Center;
            lblIDCode.Text = "ID: " + _idCode;
            lblIDCode.Parent = this;

            textBox = new ucTextBox();
            textBox.Location = new Point(70, 210);
            textBox.Size = new Size(660, 110);
            textBox.MaxLength = 8;
            textBox.Focused = true;
            textBox.Parent = this;

            numericKeyPad = new ucNumericKeyPad();
            numericKeyPad.Parent = this;
            numericKeyPad.Location = new Point(0, 330);
            numericKeyPad.Size = new Size(800, 341);
            numericKeyPad.Mode = NumericPadMode.AllNum;
            numericKeyPad.OnPadKeyPressed += new OnKeyboardClickEventHander(numericKeyPad_OnPadKeyPressed);
            numericKeyPad.OnPadEnter += new OnPadEnterEventHandler(numericKeyPad_OnPadEnter);

            btnDone = new ucButton();
            btnDone.Location = new Point(400, 679);
            btnDone.Size = new Size(400, 121);
            btnDone.TransParent = false;
            btnDone.Image = ImagesManager.Control.Ok;
            btnDone.Tapped += new EventHandler(numericKeyPad_OnPadEnter);
            btnDone.Parent = this;

            // A reached date needs the authorization code; only a reminder can be put off.
            btnCancel = new ucButton();
            btnCancel.Location = new Point(0, 679);
            btnCancel.Size = new Size(400, 121);
            btnCancel.TransParent = false;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnCancel.Visible = !_isNeedPassword;
            btnCancel.Tapped += new EventHandler(btnCancel_Tapped);
            btnCancel.Parent = this;

            this.ClientSize = new Size(800, 800);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "AuthorizationExpirationForm";
            this.Text = "AuthorizationExpirationForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The code typed so far.
        /// </summary>
        public string AuthorizationCode
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        private void numericKeyPad_OnPadKeyPressed(string value, Keys key)
        {
            textBox.InputChar(value);
        }

        /// <summary>
        /// Accepts only the authorization code that belongs to the shown ID code; anything else
        /// keeps the form open and marks the box.
        /// </summary>
        private void numericKeyPad_OnPadEnter(object sender, EventArgs e)
        {
            // Empty input is rejected before comparing, so an empty code never closes the form.
            if (!string.IsNullOrEmpty(textBox.Text) && textBox.Text == AuthorizationExpirationManager.Entity.GetAuthorizationCode(_idCode))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                textBox.SetError();
                textBox.TextSelected = true;
            }
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            // Checked again here even though the button is hidden when a password is needed, so a
            // tap can never cancel in that case.
            if (!_isNeedPassword)
                this.DialogResult = DialogResult.Cancel;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // While authorization is needed the form closes only with the right code.
            if (_isNeedPassword && this.DialogResult != DialogResult.OK)
                e.Cancel = true;
            // e.Cancel is set before the base call so that OnClosing handlers already see the
            // refusal.
            base.OnClosing(e);
        }
    }
}

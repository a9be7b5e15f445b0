/*
 * Offers three actions for one saved network as list items that do nothing but set the form's
 * DialogResult. The form itself changes no setting; the code that shows it as a dialog acts on the
 * returned value. The network name passed in becomes the title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Setup.Communication
{
    /// <summary>
    /// 已保存网络的操作：连线（OK）、忘记此网络（Abort）、修改密码（Retry）；返回为 Cancel。
    /// </summary>
    public class AccessPointConfigForm : ucForm
    {
        private Image _background = ImagesManager.MainScreen.BackGround;
        private ucTitleBar titleBar;
        private ucMainMenuBar _menuBar;
        private ucListItem liConnect;
        private ucListItem liForget;
        private ucListItem liPassword;

        public AccessPointConfigForm(string ssid)
        {
            this.SuspendLayout();
            titleBar = new ucTitleBar();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = ssid;
            titleBar.Style = TitleBarStyle.WithoutImageAndHourGlass;
            titleBar.Parent = this;

            // Items are 80 pixels high, so tops 80 apart at 160, 240 and 320 stack them edge to
            // edge in the 800-pixel form.
            liConnect = NewItem("WLAN_Connect", 160, DialogResult.OK);
            liForget = NewItem("WLAN_Forget", 240, DialogResult.Abort);
            liPassword = NewItem("WLAN_AccessPoint_Password", 320, DialogResult.Retry);

            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(delegate() { this.DialogResult = DialogResult.Cancel; });
            _menuBar.Parent = this;

            this.ClientSize = new Size(800, 800);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "AccessPointConfigForm";
            this.Text = "AccessPointConfigForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each call captures its own result in the Tapped delegate, so every item closes the
        /// dialog with the value it was built with. HeadText is looked up in the string resources
        /// by key.
        /// </summary>
        private ucListItem NewItem(string keyword, int top, DialogResult result)
        {
            ucListItem item = new ucListItem();
            item.ItemStyle = ListItemStyle.Next;
            item.HeadText = StringsManager.GetString(keyword);
            item.Location = new Point(150, top);
            item.Size = new Size(500, 80);
            item.Tapped += delegate(object sender, EventArgs e) { this.DialogResult = result; };
            item.Parent = this;
            return item;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background fills the whole client area, with black passed as the colour key,
            // before ArcForm.Entity.DrawAllBmp is called.
            e.Graphics.DrawImageWithDefaultColorKey(this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}

/*
 * Shows the device's cloud link screen: a company account row, a paged list of users who follow
 * the device, and back and menu buttons along the bottom. The constructor builds the controls and
 * a QR code for the host serial number. It subscribes to three static ClientWrapper events and
 * draws the current state once. DrawRelation and StateChanged run on the UI thread, where they
 * rebuild userRelationInfo and show or hide the list; lbInfos pages through that list via
 * PageList_GetPageData. The menu offers QR code, refresh and delete, depending on currentState,
 * and OnQRInfoChanged asks the operator whether to accept an incoming binding request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using VALDENOR.Windows;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;
using VALDENOR.Resources;
using VALDENOR.CloudClient;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.CloudClient.LinkToServer;
using System.Threading;
using SelreFen.OS;
namespace VALDENOR.UI.Setup.Communication
{
    public class CloudLinkInfoForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucIconButton btnBack;
        private ucIconButton btnMenu;
        private ucListItem liCompany;
        private ucListBox lbInfos;

        /// <summary>
        /// QR image built once in the constructor and handed to the shared QrCodeBox; it encodes
        /// "/p?Id=" followed by the host serial number.
        /// </summary>
        private Image codePicture = null;  
        /// <summary>
        /// Backing data for lbInfos, read through PageList_GetPageData. DrawRelation replaces the
        /// whole list, so lbInfos.TotalItemCount has to be reset each time that happens.
        /// </summary>
        private List<DeviceFollowedInfo> userRelationInfo = new List<DeviceFollowedInfo>();
        /// <summary>
        /// Starts as DisConnect, so the menu offers only delete until StateChanged records
        /// ConnectedAndOnline.
        /// </summary>
        private DevState currentState = DevState.DisConnect;

        public CloudLinkInfoForm()
        {
            InitializeComponent();
            // Paired with ResumeLayout(false) at the end of the constructor, so the controls added
            // below are laid out once.
            this.SuspendLayout();

            this.Image = ImagesManager.MainScreen.BackGround;

            titleBar = new ucTitleBar();
            titleBar.Location = new Point(0, 0);
            titleBar.Style = TitleBarStyle.InfoScreen;
            titleBar.Title = "Telveria Link";
            titleBar.Tapped += titleBar_Tapped; ;

            btnBack = new ucIconButton();
            // The two buttons split the 800-pixel bottom strip: back covers x 0 to 395 and menu
            // covers x 405 to 800. Both start at y 664 and are 136 high, ending at 800, the client
            // height.
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnBack.Tapped += btnBack_Tapped;

            btnMenu = new ucIconButton();
            btnMenu.Location = new Point(405, 664);
            btnMenu.Size = new Size(395, 136);
            btnMenu.TransParent = false;
            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            btnMenu.Tapped += btnMenu_Tapped;

            liCompany = new ucListItem();
            liCompany.Size = new Size(540, 80);
            liCompany.Location = new Point(130, 150);           
            liCompany.BackColor = Color.FromArgb(3, 7, 25);
            liCompany.ItemStyle = ListItemStyle.TextStyle;

            lbInfos = new ucListBox();
            lbInfos.Size = new Size(540, 400);
            lbInfos.Location = new Point(130, 230);

            this.Controls.Add(titleBar);
            this.Controls.Add(liCompany);
            this.Controls.Add(lbInfos);
            this.Controls.Add(btnBack);
            this.Controls.Add(btnMenu);


            //设置管理二维码
            Bitmap icon = new Bitmap(ImagesManager.Setup.CloudService_Logo);
            codePicture = ClientWrapper.GenerateQRcode("/p?Id=" + VALDENOR.Core.Settings.VALDENORHost.SerialNumber, Color.FromArgb(250, 250, 250), Color.Black, true, icon);
            // The box is held in a static field, so each new form replaces the one that QRCode()
            // and OnQRInfoChanged use.
            QrCodeBox.qrcodeBox = new QrCodeBox(codePicture, StringsManager.GetString("CloudServices_Message_QRCode_Tips"));
            
            //reflesh
            ClientWrapper.DevRelationReflesh += DrawRelation;
            // These are static events. Each handler's removal is passed as the second delegate to
            // UIHelper.UIThread inside DrawRelation and StateChanged.
            ClientWrapper.OnClientStateChanged += StateChanged;
            ClientWrapper.OnQRcodeRequestInfoChanged += OnQRInfoChanged;

            liCompany.HeadText = StringsManager.GetString("CloudServices_CompanyAccount");
            // The paging callbacks are wired first, then DrawRelation fills the list. StateChanged
            // then shows or hides lbInfos for the current Devstate.
            LbRelation_Init();
            DrawRelation();
            StateChanged(ClientWrapper.Devstate);
            this.ResumeLayout(false);
        }
        

        #region 监听服务方

        private void LbRelation_Init()
        {           
            lbInfos.ItemHeight = 80;
            lbInfos.Border = true;
            lbInfos.BackColor = Color.FromArgb(3,7,25);
            lbInfos.BorderColor = Color.FromArgb(180,180,180);
            lbInfos.ItemStyle = ListItemStyle.TextStyle;
            // The list is still empty on the first call, so this sets 0; DrawRelation updates the
            // count later.
            lbInfos.TotalItemCount = userRelationInfo.Count;
            lbInfos.GetData = PageList_GetPageData;
            lbInfos.DrawItem = PageList_OnDrawItem;
            
        }

        private List<object> PageList_GetPageData(int index, int count)
        {
            int totalCount = userRelationInfo.Count;
            // Clips the last page. With 7 items, index 5 and count 4, 5 + 4 exceeds 7, so 7 - 5 =
            // 2 items are taken (indexes 5 and 6). GetRange throws if index is beyond the total.
            int actualCount = index + count > totalCount ? totalCount - index : count;
            List<DeviceFollowedInfo> tmp = userRelationInfo.GetRange(index, actualCount);
            // Items go out as object and come back as lbItem.BindingContext in
            // PageList_OnDrawItem, where they are cast back to DeviceFollowedInfo.
            return tmp.ConvertAll(x => (object)x);
        }

        private void PageList_OnDrawItem(Graphics g, LBItem lbItem)
        {
            DeviceFollowedInfo device = lbItem.BindingContext as DeviceFollowedInfo;
            int left = lbItem.Rect.Left;
            int top = lbItem.Rect.Top;
            if (device != null)
            {
                Font f = new Font(lbItem.TextFont.Name, lbItem.TextFont.Size, lbItem.TextFont.Style);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
                // Followed entries are drawn in green with the follow icon; unfollowed entries use
                // the list's own text brush and the unfollow icon. The icon sits 5 pixels from the
                // item's right edge and is centred vertically: a 40-high icon in an 80-high item
                // goes at top + 20.
                if (device.Follow == true)//已关注
                {
                    Brush b = new SolidBrush(Color.Green);
                    Image tempImage = ImagesManager.Setup.CloudService_Follow;
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, tempImage, lbItem.Rect.Width - 5 - tempImage.Width, top + (lbItem.Rect.Height - tempImage.Height) / 2);
                    // Text starts at x 10 with width Rect.Width - left. The top half holds the
                    // user name and the bottom half the email.
                    RectangleF drawRectTop = new RectangleF(10, top, lbItem.Rect.Width - left, lbItem.Rect.Height / 2);
                    RectangleF drawRectBottom = new RectangleF(10, top + lbItem.Rect.Height / 2, lbItem.Rect.Width - left, lbItem.Rect.Height / 2);

                    // When there is no user name, the email is centred over the full item height
                    // instead of taking the bottom half.
                    if(string.IsNullOrEmpty(device.UserName))
                    {
                        RectangleF drawRect = new RectangleF(10, top, lbItem.Rect.Width - left, lbItem.Rect.Height);
                        g.DrawString(stringformat(device.Email, 50), f, b, drawRect, sf);
                    }
                    else
                    {
                        g.DrawString(stringformat(device.UserName,50), f, b, drawRectTop, sf);
                        g.DrawString(stringformat(device.Email,50), f, b, drawRectBottom, sf);
                    }
                }
                else //取关注
                {
                    Image tempImage = ImagesManager.Setup.CloudService_UnFollow;
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, tempImage, lbItem.Rect.Width - 5 - tempImage.Width, top + (lbItem.Rect.Height - tempImage.Height) / 2);
                    RectangleF drawRectTop = new RectangleF(10, top, lbItem.Rect.Width - left, lbItem.Rect.Height / 2);
                    RectangleF drawRectBottom = new RectangleF(10, top + lbItem.Rect.Height / 2, lbItem.Rect.Width - left, lbItem.Rect.Height / 2);
                    if (string.IsNullOrEmpty(device.UserName))
                    {
                        RectangleF drawRect = new RectangleF(10, top, lbItem.Rect.Width - left, lbItem.Rect.Height);
                        g.DrawString(stringformat(device.Email,50), f, lbItem.TextBrush, drawRect, sf);
                    }
                    else
                    {
                        g.DrawString(stringformat(device.UserName,50), f, lbItem.TextBrush, drawRectTop, sf);

                        g.DrawString(stringformat(device.Email,50), f, lbItem.TextBrush, drawRectBottom, sf);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string for null or empty input. Returns str unchanged when its byte
        /// count is at most count. Otherwise returns its first 30 characters plus "...", whatever
        /// count is. For example, with count 50, a 60-character ASCII email becomes 30 characters
        /// followed by "...".
        /// </summary>
        private string stringformat(string str,int count)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            string newstr = string.Empty;
            // The byte count uses Encoding.Default, so characters that encode as several bytes
            // weigh more than one toward the limit.
            if (System.Text.Encoding.Default.GetByteCount(str) <= count)
            {
                return str;
            }
            else
            {
                char[] chs = str.ToCharArray();
                for (int i = 0; i < chs.Length && i < 30; i++)
                {
                    newstr = newstr + chs[i];
                }
                return newstr + "...";
            }
        }

        #endregion


        #region 刷新公司信息及列表
        /// <summary>
        /// 刷新界面
        /// </summary>
        void DrawRelation()
        {
            UIHelper.UIThread(this, () =>
            {
                // The company name is set before the relation check, so it shows even when the
                // list is hidden.
                liCompany.TailText = stringformat(LinkProfile.CompanyName, 40);//公司账户
                // The list is shown only when devRelation exists and has an organization name.
                // Otherwise it is hidden and userRelationInfo keeps its previous contents.
                if (ClientWrapper.devRelation != null && !string.IsNullOrEmpty(ClientWrapper.devRelation.OrganizationName))
                {
                    lbInfos.Visible = true;
                }
                else
                {
                    lbInfos.Visible = false;
                    return;
                }
                if (ClientWrapper.devRelation.FollowInfo != null)
                {
                    // ToList makes a new list, so later paging does not read from FollowInfo
                    // itself.
                    userRelationInfo = ClientWrapper.devRelation.FollowInfo.ToList();
                }
                else
                {
                    userRelationInfo = new List<DeviceFollowedInfo>();
                }
                // The new count and Update make lbInfos page and repaint from the replaced list.
                lbInfos.TotalItemCount = userRelationInfo.Count;
                lbInfos.Update();            
            }, () =>
                {
                    // Given to UIHelper.UIThread alongside the body; it removes this handler from
                    // DevRelationReflesh.
                    ClientWrapper.DevRelationReflesh -= DrawRelation;
                });
        }
        #endregion
        #region 扫码相关

        /// <summary>
        /// 请求扫码绑定信息改变回调函数
        /// </summary>
        void OnQRInfoChanged()
        {
            // Any open QR dialog is closed on the UI thread before the binding prompt; the 20 ms
            // sleep then runs on the calling thread.
            UIHelper.UIThreadSafe(this, () => { QrCodeBox.qrcodeBox.CloseDialog(); });
            Thread.Sleep(20);
            // The prompt appears only for a request that carries a RequestID.
            if(ClientWrapper.QRcodeRequestInfo != null && ClientWrapper.QRcodeRequestInfo.RequestID != null)
            {
                // The message has three lines joined by CRLF: the binding question, the requesting
                // user account, and the organization name.
                string message = StringsManager.GetString("CloudServices_Message_QRCode_Binding") + "\r\n" +
                StringsManager.GetString("CloudServices_Message_QRCode_User") + ":" + ClientWrapper.QRcodeRequestInfo.UserAccount + "\r\n" +
                StringsManager.GetString("CloudServices_CompanyAccount") + ":" + ClientWrapper.QRcodeRequestInfo.OrganizationName;
                UIHelper.UIThreadSafe(this, () =>
                {
                    DialogResult result = GlobalPopupManager.ShowMessagePopup(message, StringsManager.GetString("CloudServices_MessageTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);                  
                    // The answer is sent on a new thread, so ResponseQRRequest does not run on the
                    // UI thread. Yes sends true; any other result sends false.
                    new Thread(() =>
                    {
                        if (result == DialogResult.Yes)
                        {
                            ClientWrapper.ResponseQRRequest(true);
                        }
                        else
                        {
                            ClientWrapper.ResponseQRRequest(false);
                        }
                    }).Start();                
                });
            }
        }
        #endregion

        void StateChanged(DevState state)
        {
            UIHelper.UIThread(this, () =>
            {
                // Only ConnectedAndOnline shows the list and redraws it; every other state hides
                // it. currentState is recorded afterwards and decides which menu items
                // btnMenu_Tapped offers.
                if (state == DevState.ConnectedAndOnline)
                {
                    lbInfos.Visible = true;
                    DrawRelation();
                }
                else
                    lbInfos.Visible = false;
                currentState = state;
            }, () => { ClientWrapper.OnClientStateChanged -= StateChanged;});
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Forwards the tap only when a handler is assigned to the static OnCallControlCenter.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Sets OK as this form's dialog result when the back button is tapped.
            this.DialogResult = DialogResult.OK;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> menuItems = null;
            // The third PopMenuItem argument is the FuncCode that the switch below dispatches on:
            // 0 is QR code, 1 is refresh, 2 is delete. When not online, only delete (2) is
            // offered.
            if (currentState == DevState.ConnectedAndOnline)//当已经绑定时          
                menuItems = new List<PopMenuItem>() {
                    new PopMenuItem("Menu_QRCode", ImagesManager.Control.Menu.QRCode, 0),
                    new PopMenuItem("Menu_Refresh", ImagesManager.Control.Menu.Reset, 1),
                    new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 2)
                };
            else
                menuItems = new List<PopMenuItem>() {
                    new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 2)
                };

            MenuForm.Entity.Initial(menuItems);
            // The chosen item runs only when the menu reports true; codes other than 0, 1 and 2 do
            // nothing.
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0: //QRCode
                            QRCode();
                            break;
                        case 1://refresh
                            RefreshClient();
                            break;
                        case 2: //delete
                            Delete();
                            break;                        
                    }
                }
            };
            MenuForm.Entity.Show();

        }

        //device manager qrCode
        void QRCode()
        {
            // Incoming QR requests are accepted while the dialog is open. The flag is cleared only
            // when ShowDialog returns OK; any other result, or an exception (which is swallowed
            // here), leaves it true.
            ClientWrapper.IsAcceptQRRequest = true;//开起二维码接受功能
            try
            {
                DialogResult result = QrCodeBox.qrcodeBox.ShowDialog();
                if (result == DialogResult.OK) //关闭窗口
                {
                    ClientWrapper.IsAcceptQRRequest = false;//关闭二维码接受功能
                }
            }
            catch (Exception)
            {
            }
        }

        //reload
        void RefreshClient()
        {
           // On success, the constructor's setup sequence is repeated: wire paging, fill the list,
           // then apply the current state. On failure, an error popup is shown and the screen is
           // left as it was.
           bool result = ClientWrapper.Refresh();
           if (result == false)
           {
               GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("CloudServices_Message_RefreshRelationFailed"), StringsManager.GetString("CloudServices_MessageTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error, 5000);                
           }
           else
           {
               LbRelation_Init();
               DrawRelation();
               StateChanged(ClientWrapper.Devstate);
           }
        }
        //delete
        void Delete()
        {
            // Unbinding happens only after a Yes. A failed DeleRelation shows an error popup; on
            // success this method does no redraw of its own.
            DialogResult result = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("CloudServices_AskUnRegisterCompany"), StringsManager.GetString("CloudServices_MessageTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                bool isok = ClientWrapper.DeleRelation();
                if (isok == false)
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("CloudServices_Message_UnbindingFailed"), StringsManager.GetString("CloudServices_MessageTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error, 5000);                    
                }
            }
        }

        /// <summary>
        /// 绘制背景
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background image is drawn over the whole client area with black as the colour
            // key, then ArcForm.Entity.DrawAllBmp is called.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, Image, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container if one exists, then lets the base class dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CloudLinkInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CloudLinkInfoForm";
            this.Text = "CloudLinkInfoForm";
            this.ResumeLayout(false);

        }
    }
}

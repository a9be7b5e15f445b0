/*
 * Title strip, 800 x 136, made of a label and an icon button laid over the same rectangle, with
 * Style deciding which one shows. UP and Down show the button with an arrow, a one-edge border and
 * a matching background, with the text placed below or above the arrow. Any other style shows the
 * plain label. Title writes the same text into both controls, so switching Style later keeps the
 * title.
 */
namespace VALDENOR.UI.Components
{
    #region using

    using System.Drawing;
    using VALDENOR.Resources;
    using VALDENOR.Windows.Helper;
    using VALDENOR.Windows.Controls;

    #endregion

    public class ucTitleBar : ucUserControl
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Starts as UP, but the setter's layout runs only when Style is assigned, so the UP layout
        /// is not applied until then.
        /// </summary>
        private TitleBarStyle _style = TitleBarStyle.UP;
        private string text = string.Empty;

        private ucLabel lblTitle;
        private ucIconButton btnTitle;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new ucLabel();
            this.btnTitle = new ucIconButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(800, 136);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageAtLeftTextAtRight;
            // 
            // btnTitle
            // 
            this.btnTitle.Location = new System.Drawing.Point(0, 0);
            this.btnTitle.Name = "btnTitle";
            this.btnTitle.Size = new System.Drawing.Size(800, 136);
            this.btnTitle.TabIndex = 1;
            this.btnTitle.TransParent = false;
            // 
            // ucTitleBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnTitle);
            this.Controls.Add(this.lblTitle);
            this.Name = "ucTitleBar";
            this.Size = new System.Drawing.Size(800, 136);
            this.ResumeLayout(false);

        }
        #region 构造函数

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ucTitleBar()
        {
            // This call is required by the Windows.Forms Form Designer.
            InitializeComponent();

            lblTitle.Font = new Font("Arial", 24F, FontStyle.Bold);
            // Both child controls forward clicks to the title bar, which is where forms attach
            // their Tapped handlers.
            lblTitle.IsForwardingClickToParent = true;
            lblTitle.IsDrawParentBackGround = true;
            // Text is confined to the middle 390 px, from x 205 to x 595, wrapping and ending with
            // an ellipsis when too long.
            lblTitle.TextRect = new Rectangle(205, 30, 390, 106);
            lblTitle.Wrapped = true;
            lblTitle.IsEllipsis = true;
            lblTitle.ParentImage = ImagesManager.MainScreen.Top;

            btnTitle.IsForwardingClickToParent = true;
            btnTitle.Image = ImagesManager.General.Up;
            btnTitle.Font = new Font("Lucida Sans Unicode", 22F, FontStyle.Bold);
            btnTitle.BackgroundImage = ImagesManager.MainScreen.HalfTopBackground;
            
        }
        #endregion
        #region 公共方法与属性


        public bool Border
        {
            get
            {
                return btnTitle.Border;
            }
            set
            {
                btnTitle.Border = value;
            }
        }
        /// <summary>
        /// 获取或设置标题栏的样式。
        /// </summary>
        public TitleBarStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                if (_style == TitleBarStyle.UP)
                {
                    lblTitle.Visible = false;
                    btnTitle.Visible = true;
                    // UP places the arrow at y 40 to 57 and the text from y 60 down. Down mirrors
                    // this, with the text at y 6 and the arrow at y 86.
                    btnTitle.TextRect = new Rectangle(215, 60, 370, 75);
                    btnTitle.ImageRec = new Rectangle(373, 40, 53, 17);
                    btnTitle.Border = true;
                    btnTitle.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
                    // Left, right and top borders are turned off, leaving only the bottom edge;
                    // the Down branch leaves only the top edge.
                    btnTitle.LeftBorder = btnTitle.RightBorder = btnTitle.TopBorder = false;
                    btnTitle.Image = ImagesManager.General.Up;
                    btnTitle.BackgroundImage = ImagesManager.MainScreen.TopTitleBarBack;
                }
                else if (_style == TitleBarStyle.Down)
                {
                    lblTitle.Visible = false;
                    btnTitle.Visible = true;
                    btnTitle.TextRect = new Rectangle(215, 6, 370, 75);
                    btnTitle.ImageRec = new Rectangle(373, 86, 53, 17);
                    btnTitle.Border = true;
                    btnTitle.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
                    btnTitle.LeftBorder = btnTitle.RightBorder = btnTitle.DownBorder = false;
                    btnTitle.Image = ImagesManager.General.Down;
                    btnTitle.BackgroundImage = ImagesManager.MainScreen.DownTitleBarBack;
                }
                else
                {
                    // Every style other than UP and Down, such as the ControlCenter style used by
                    // the Wi-Fi form, shows the plain label.
                    btnTitle.Visible = false;
                    lblTitle.Visible = true;
                }
            }
        }

        private bool ShouldSerializeStyle()
        {
            // By the designer convention this keeps Style out of generated code, so Style has to
            // be set in code.
            return false;
        }


        /// <summary>
        /// 标题栏的标题。
        /// </summary>
        public string Title
        {
            get { return text; }
            set
            {
                text = value;
                lblTitle.Text = btnTitle.Text = text;
            }
        }

        private bool ShouldSerializeText()
        {
            // The designer pairs this method with a property named Text; it returns true only when
            // Title is non-empty.
            return !string.IsNullOrEmpty(Title);
        }

        /// <summary>
        /// A static field, so one handler is shared by every title bar; it stays null until
        /// assigned.
        /// </summary>
        public static OnCallControlCenterEventHandler OnCallControlCenter = null;
        #endregion
    }
}

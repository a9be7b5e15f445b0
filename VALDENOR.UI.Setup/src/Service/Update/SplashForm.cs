/*
 * Shows one shared borderless splash window that displays a background image, a message label and
 * an animation box. The static Entity property creates and shows the window on first access, and
 * CloseBox closes it and clears the field, so the next access builds a new window. ShowMessage
 * replaces the label text and Animated shows or hides the 100x100 animation box at (350, 520).
 * Painting draws the background with black as the colour key, then asks ArcForm.Entity to redraw
 * its bitmaps.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Resources;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Setup.Service.Update
{
    public class SplashForm : ucForm
    {
        #region 静态属性

        private static volatile SplashForm entity = null;

        /// <summary>
        /// Reading this property is enough to create and show the window, so callers that only want
        /// to update a message also bring the splash on screen if it was closed.
        /// </summary>
        public static SplashForm Entity
        {
            get
            {
                if (entity == null)
                {
                    entity = new SplashForm();

                    entity.Show();
                }
                return entity;
            }
        }

        #endregion

        private Image _background = ImagesManager.MainScreen.BackGround;
        ucAnimation animationBox = null;
        bool animated = false;

        /// <summary>
        /// The getter reads the animation box's visibility, so the state follows the control; the
        /// setter does nothing when the value is unchanged.
        /// </summary>
        public bool Animated
        {
            get
            {
                return animationBox.Visible;
            }
            set
            {
                if (animationBox.Visible == value)
                    return;
                animationBox.Visible = value;
                animated = value;
            }
        }

        public SplashForm()
        {
            InitializeComponent();
            this.SuspendLayout();

            this.Image = this._background;

            animationBox = new ucAnimation();
            animationBox.Size = new System.Drawing.Size(100, 100);
            animationBox.Location = new System.Drawing.Point(350, 520);
            animationBox.Parent = this;

            // lblMessage
            this.lblMessage.Transparent = false;
            this.lblMessage.BackColor = ThemesManager.Theme.MainScreenBackColor;

            this.ResumeLayout(false);
        }

        public void ShowMessage(string Message)
        {
            this.lblMessage.Text = Message;
        }

        /// <summary>
        /// Clears the field after closing so a later Entity access creates a new window instead of
        /// returning a closed one; it does nothing when no splash exists.
        /// </summary>
        public static void CloseBox()
        {
            if (entity != null)
            {
                entity.Close();

                entity = null;
            }
        }

        /// <summary>
        /// The whole client rectangle is both source and destination, so the background is drawn
        /// unscaled at 800x800.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this.Image, this.ClientRectangle, this.ClientRectangle, Color.Black);

            ArcForm.Entity.DrawAllBmp();
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private ucLabel lblMessage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new ucLabel();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.DashBorder = false;
            this.lblMessage.Location = new Point(150, 150);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(500, 350);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SplashForm";
            this.Text = "SplashForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

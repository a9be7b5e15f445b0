/*
 * Paints a push button in one pass into an off-screen bitmap and then copies it to the screen. The
 * bitmap is drawn directly, or with KeyColor as the colour key when IsVacateArc. The button counts
 * as pressed when it is enabled, not grayed, and either Active or focused. Being pressed picks
 * ActivedBackColor, ActiveImage and the active fore colour. When the button is disabled or grayed,
 * a gray copy of the image and the theme's disabled text colour are used instead. Setting Round or
 * ActivedBackColor repaints the button, but the corner flags and the margin only take effect on
 * the next paint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

using ImageConverter = VALDENOR.Windows.Helper.ImageConverter;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// The plain push button of the screens and the base of the round, tab, tool and progress
    /// buttons: an icon button (image, text, active image, borders) filled with ActivedBackColor
    /// while pressed, optionally drawn as a rounded rectangle (Round, each corner switchable) over
    /// the parent's background. With ImageBeforeTextLeftMargin the image sits that far from the
    /// left edge and the text follows it.
    /// </summary>
    public class ucButton : ucIconButton
    {
        /// <summary>
        /// Each rounded corner is an arc of this diameter, so its radius is 8 pixels.
        /// </summary>
        const int RoundDiameter = 16;

        private Color _ActivedBackColor = ThemesManager.Theme.ButtonActivedBackColor;

        public ucButton()
        {
            // All four corners start rounded, but nothing is rounded until Round is set.
            TopLeftRound = TopRightRound = BottomLeftRound = BottomRightRound = true;
        }

        /// <summary>
        /// Back colour while pressed (Active) or focused.
        /// </summary>
        public Color ActivedBackColor
        {
            get { return _ActivedBackColor; }
            set
            {
                _ActivedBackColor = value;
                Invalidate();
            }
        }

        private bool _Round = false;
        public bool Round
        {
            get { return _Round; }
            set
            {
                _Round = value;
                Invalidate();
            }
        }

        /// <summary>
        /// These flags do not repaint the button. Set them before Round, or call Invalidate
        /// afterwards.
        /// </summary>
        public bool TopLeftRound { get; set; }
        public bool TopRightRound { get; set; }
        public bool BottomLeftRound { get; set; }
        public bool BottomRightRound { get; set; }

        /// <summary>
        /// Draws the image with the default colour key (the icon button's IsFilterlefttopColor).
        /// </summary>
        public bool DrawImageWithDefaultClrKey
        {
            get { return IsFilterlefttopColor; }
            set { IsFilterlefttopColor = value; }
        }

        /// <summary>
        /// At 0 or less, the image and text are placed by TextImageRelationStyle instead.
        /// </summary>
        public int ImageBeforeTextLeftMargin { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            bool usable = Enabled && !IsGrayed;
            bool pressed = usable && (Active || Focused);
            using (Bitmap bmp = new Bitmap(Width, Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The parent's background goes under a rounded button so it shows outside the
                // corner arcs. It also goes under a transparent button that is not pressed.
                if (Round || (TransParent && !pressed)) GraphicsHelper.DrawBackground(g, this);
                Color backColor = pressed ? ActivedBackColor : BackColor;
                if (Round)
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // The path is one pixel smaller than the control so the right and bottom arcs
                    // stay inside the bitmap.
                    using (GraphicsPath path = RoundedPath(new Rectangle(0, 0, Width - 1, Height - 1)))
                    using (Brush brush = new SolidBrush(backColor))
                        g.FillPath(brush, path);
                    // Smoothing is turned off again so the image, borders and text drawn next are
                    // not antialiased.
                    g.SmoothingMode = SmoothingMode.None;
                }
                else if (!TransParent || pressed)
                    g.Clear(backColor);

                Rectangle textRect = ClientRectangle;
                Image image = pressed && ActiveImage != null ? ActiveImage : Image;
                if (image != null)
                {
                    // The gray copy is made here and disposed below. The caller's image is never
                    // disposed.
                    Image drawn = usable ? image : ImageConverter.ConvertToGrayWithoutDefaultKeyColor(image);
                    Rectangle imageRect;
                    if (ImageBeforeTextLeftMargin > 0)
                    {
                        // Example: with a margin of 10, a 32x32 image and a 200x48 button,
                        // imageRect is (10, 8, 32, 32). textRect then starts at 52 and is 200 - 42
                        // - 10 = 148 wide.
                        imageRect = new Rectangle(ImageBeforeTextLeftMargin, (Height - image.Height) / 2, image.Width, image.Height);
                        textRect = new Rectangle(imageRect.Right + ImageBeforeTextLeftMargin, 0, Width - imageRect.Right - ImageBeforeTextLeftMargin, Height);
                    }
                    else
                        imageRect = Helper.TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, image, out textRect);
                    if (DrawImageWithDefaultClrKey)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, drawn, imageRect, Alignment);
                    else
                        g.DrawImage(drawn, imageRect, new Rectangle(0, 0, drawn.Width, drawn.Height), GraphicsUnit.Pixel);
                    if (drawn != image) drawn.Dispose();
                }

                if (Border)
                {
                    // A 2-pixel pen is used, so the right and bottom lines are drawn at Width - 1
                    // and Height - 1 to stay half inside the control.
                    using (Pen pen = new Pen(BorderColor, 2))
                    {
                        if (TopBorder) g.DrawLine(pen, 0, 0, Width, 0);
                        if (LeftBorder) g.DrawLine(pen, 0, 0, 0, Height);
                        if (RightBorder) g.DrawLine(pen, Width - 1, 0, Width - 1, Height);
                        if (DownBorder) g.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                    }
                }

                if (TextVisible)
                {
                    Color foreColor = !usable ? ThemesManager.Theme.DisabledTextClr : (pressed ? activedForeColor : ForeColor);
                    // When the image is placed before the text, the text is always middle-left in
                    // the space after the image.
                    GraphicsHelper.DrawString(g, Text, Font, foreColor, textRect, ImageBeforeTextLeftMargin > 0 ? Alignment.MiddleLeft : Alignment, AutoAdjustmentFont);
                }

                if (IsVacateArc)
                    GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, bmp, ClientRectangle, ClientRectangle, KeyColor);
                else
                    e.Graphics.DrawImage(bmp, 0, 0);
            }
        }

        /// <summary>
        /// rect with the corners chosen by the four corner flags rounded.
        /// </summary>
        private GraphicsPath RoundedPath(Rectangle rect)
        {
            int d = RoundDiameter;
            GraphicsPath path = new GraphicsPath();
            // A corner that is not rounded adds a zero-length line at the corner point, so the
            // figure still passes through that corner. CloseFigure joins the last corner back to
            // the first.
            if (TopLeftRound) path.AddArc(rect.Left, rect.Top, d, d, 180, 90); else path.AddLine(rect.Left, rect.Top, rect.Left, rect.Top);
            if (TopRightRound) path.AddArc(rect.Right - d, rect.Top, d, d, 270, 90); else path.AddLine(rect.Right, rect.Top, rect.Right, rect.Top);
            if (BottomRightRound) path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90); else path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);
            if (BottomLeftRound) path.AddArc(rect.Left, rect.Bottom - d, d, d, 90, 90); else path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Bottom);
            path.CloseFigure();
            return path;
        }
    }
}

/*
 * Picture box control that paints its image through an off-screen bitmap on every paint. The
 * bitmap is cleared to BackColor and given a dotted border in design mode. The image is placed
 * according to SizeMode, drawn plainly or with a colour key according to ImageDrawingMode, and the
 * result is copied to the screen in one call. Because OnPaintBackground is empty, the control's
 * surface is written only by that copy. Each property setter repaints only when the value actually
 * changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using VALDENOR.Windows.Helper;
using VALDENOR.Resources;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 图像框控件
    /// </summary>
    public class ucPictureBox : ucBaseControl
    {
        /// <summary>
        /// 背景图像
        /// </summary>
        public Image Image
        {
            get { return image; }
            set
            {
                // Refresh repaints at once, so assigning the same value is skipped to avoid a
                // redraw.
                if (!object.Equals(image, value))
                {
                    image = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// 图象缩放方式
        /// </summary>
        public System.Windows.Forms.PictureBoxSizeMode SizeMode
        {
            get { return sizeMode; }
            set
            {
                if (sizeMode != value)
                {
                    sizeMode = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// WinForms designer convention: the property is written to designer code only when it
        /// differs from Normal.
        /// </summary>
        private bool ShouldSerializeSizeMode()
        {
            return SizeMode != PictureBoxSizeMode.Normal;
        }

        /// <summary>
        /// 指示绘制图像的方式
        /// </summary>
        public ImageDrawingMode ImageDrawingMode
        {
            get { return imageDrawingMode; }
            set
            {
                if (imageDrawingMode != value)
                {
                    imageDrawingMode = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Serialized only when it differs from DefaultKeyColor, its initial value.
        /// </summary>
        private bool ShouldSerializeImageDrawingMode()
        {
            return ImageDrawingMode != ImageDrawingMode.DefaultKeyColor;
        }

        protected Color KeyColor
        {
            get { return keyColor; }
            set
            {
                if (keyColor != value)
                {
                    keyColor = value;
                    Refresh();
                }
            }
        }

        #region 字段属性
        protected Image image = null;
        PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal;
        ImageDrawingMode imageDrawingMode = ImageDrawingMode.DefaultKeyColor;
        protected Color keyColor = Color.Empty;
        #endregion 字段属性

        /// <summary>
        /// 构造函数
        /// </summary>
        public ucPictureBox()
        {
            BackColor = ThemesManager.Theme.PictureBoxBackClr;
        }

        /// <summary>
        /// 清除美容相关资源
        /// </summary>
        /// <param name="disposing">True释放托管和非托管资源；False只释放非托管资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the reference is dropped; the image is not disposed, so the code that
                // supplied it keeps ownership.
                image = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 界面绘制
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // A new bitmap the size of the control is built for each paint and disposed at the
            // end.
            Bitmap bmpWorkingImage = new Bitmap(Width, Height);
            Graphics gWorkingImage = Graphics.FromImage(bmpWorkingImage);
            gWorkingImage.Clear(BackColor);
            if (IsDesignMode)
            {
                // One pixel smaller so the right and bottom border lines fall inside the control.
                Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
                Pen dashPen = new Pen(ForeColor);
                dashPen.DashStyle = DashStyle.Dot;
                gWorkingImage.DrawRectangle(dashPen, r);
                dashPen.Dispose();
            }

            if (Image != null)
            {
                Rectangle rectDest = Rectangle.Empty;
                Rectangle rectSrc = new Rectangle(0, 0, Image.Width, Image.Height);
                switch (SizeMode)
                {
                    case PictureBoxSizeMode.StretchImage://拉伸图片
                        // Fills the whole client area; the aspect ratio is not kept.
                        rectDest = ClientRectangle;
                        break;
                    case PictureBoxSizeMode.CenterImage://图片居中
                        // E.g. a 200x100 control and a 50x40 image put the image at (75, 30); an
                        // image larger than the control gets negative offsets and is cropped on
                        // both sides.
                        rectDest = new Rectangle((Width - Image.Width) / 2, (Height - Image.Height) / 2, Image.Width, Image.Height);
                        break;
                    case PictureBoxSizeMode.Normal://按图片原大小显示
                    default:
                        // Original size at the top-left corner; anything past the control is cut
                        // off.
                        rectDest = rectSrc;
                        break;
                }
                switch (ImageDrawingMode)
                {
                    case ImageDrawingMode.SetKeyColor:
                        ImageAttributes imageAttributes = new ImageAttributes();
                        // The lower and upper bounds are the same colour, so only pixels of
                        // exactly keyColor become transparent.
                        imageAttributes.SetColorKey(keyColor, KeyColor);
                        gWorkingImage.DrawImage(image, rectDest,
                               0, 0, rectSrc.Width, rectSrc.Height, GraphicsUnit.Pixel, imageAttributes);
                        break;
                    case ImageDrawingMode.DefaultKeyColor:
                        // Drawing with a default colour key is handled by GraphicsHelper.
                        GraphicsHelper.DrawImageWithDefaultColorKey(gWorkingImage, Image, rectDest, rectSrc);
                        break;
                    case ImageDrawingMode.Normal:
                    default:
                        gWorkingImage.DrawImage(Image, rectDest, rectSrc, GraphicsUnit.Pixel);
                        break;
                }
            }
            // Single copy to the screen, which together with the empty OnPaintBackground avoids a
            // separate erase.
            e.Graphics.DrawImage(bmpWorkingImage, 0, 0);
            gWorkingImage.Dispose();
            bmpWorkingImage.Dispose();
        }
        /// <summary>
        /// 绘制该控件的背景
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Empty: OnPaint clears the working bitmap with BackColor itself.
            ;
        }
    }
}

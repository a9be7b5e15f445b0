/*
 * Pixel-level colour conversions on GDI+ bitmaps. The three converters clone the input and lock it
 * as 24-bit RGB, so each pixel is three bytes in blue, green, red order. They walk it through an
 * unsafe pointer row by row, skipping row padding, and return the clone, leaving the input
 * untouched. Two of them treat the top-left pixel's colour as a key colour. MakeMoreBlue instead
 * edits the given bitmap in place through a managed copy of its bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace VALDENOR.Windows.Helper
{
    /// <summary>
    /// 图片颜色转换
    /// </summary>
    public class ImageConverter
    {
        // Methods
        /// <summary>
        /// 转灰度
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public unsafe static Bitmap ConvertToGray(Image image)
        {
            if (image == null) return null;

            // The input must be a Bitmap for this cast to succeed.
            Bitmap bmp = (Bitmap)image.Clone();
            PixelFormat format = PixelFormat.Format24bppRgb;
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            // Locking with Format24bppRgb lets the loop assume three bytes per pixel whatever the
            // source format; UnlockBits writes the changes back.
            BitmapData bitmapData = bmp.LockBits(rect, ImageLockMode.ReadWrite, format);
            byte* ptr = (byte*)bitmapData.Scan0.ToPointer();
            for (int i = 0; i < bitmapData.Height; i++)
            {
                for (int j = 0; j < bitmapData.Width; j++)
                {
                    int red = ptr[2];
                    int green = ptr[1];
                    int blue = ptr[0];
                    // The weights add up to 16382, so shifting right by 14 divides by 16384 and
                    // keeps the result in 0..255, e.g. white 255,255,255 gives 4177410 >> 14 =
                    // 254.
                    byte gray = (byte)((4897 * red + 9617 * green + 1868 * blue) >> 14);
                    // Values above 200 are capped at 200, so white becomes a light grey.
                    byte value = (gray > 200) ? ((byte)200) : gray;
                    ptr[2] = ptr[1] = ptr[0] = value;
                    ptr += 3;
                }
                // Rows can be padded so that Stride exceeds Width * 3; this skips the padding,
                // e.g. width 5 gives 15 pixel bytes with a stride of 16, so 1 byte is skipped.
                ptr += bitmapData.Stride - (bitmapData.Width * 3);
            }
            bmp.UnlockBits(bitmapData);
            return bmp;
        }
        /// <summary>
        /// 转灰度并替换关键颜色
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public unsafe static Bitmap ConvertToGrayWithoutDefaultKeyColor(Image image)
        {
            if (image == null) return null;

            Bitmap bmp = (Bitmap)image.Clone();
            PixelFormat format = PixelFormat.Format24bppRgb;
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            BitmapData bitmapData = bmp.LockBits(rect, ImageLockMode.ReadWrite, format);
            byte* ptr = (byte*)bitmapData.Scan0.ToPointer();
            // The key colour is read from the top-left pixel before the loop; pixels matching it
            // exactly keep their colour.
            int keyRed = ptr[2];
            int keyGreen = ptr[1];
            int keyBlue = ptr[0];
            for (int i = 0; i < bitmapData.Height; i++)
            {
                for (int j = 0; j < bitmapData.Width; j++)
                {
                    if ((ptr[2] != keyRed) || (ptr[1] != keyGreen) || (ptr[0] != keyBlue))
                    {
                        int red = ptr[2];
                        int green = ptr[1];
                        int blue = ptr[0];
                        // The weights 38 + 75 + 15 add up to 128, so >> 7 divides by 128, e.g.
                        // pure red 255 gives 255 * 38 >> 7 = 75.
                        byte gray = (byte)(((red * 38) + (green * 75) + (blue * 15)) >> 7);
                        ptr[2] = ptr[1] = ptr[0] = gray;
                    }
                    ptr += 3;
                }
                ptr += bitmapData.Stride - (bitmapData.Width * 3);
            }
            bmp.UnlockBits(bitmapData);
            return bmp;
        }
        /// <summary>
        /// 图像反色
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public unsafe static Image InvertImage(Image image, Color replacedKeyColor)
        {
            Bitmap bmp = (Bitmap)image.Clone();
            PixelFormat format = PixelFormat.Format24bppRgb;
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            BitmapData bitmapData = bmp.LockBits(rect, ImageLockMode.ReadWrite, format);
            byte* ptr = (byte*)bitmapData.Scan0.ToPointer();
            // The top-left pixel again defines the key colour; matching pixels are set to
            // replacedKeyColor instead of being inverted.
            int keyRed = ptr[2];
            int keyGreen = ptr[1];
            int keyBlue = ptr[0];
            for (int i = 0; i < bitmapData.Height; i++)
            {
                for (int j = 0; j < bitmapData.Width; j++)
                {
                    if ((ptr[2] == keyRed) && (ptr[1] == keyGreen) && (ptr[0] == keyBlue))
                    {
                        ptr[2] = replacedKeyColor.R;
                        ptr[1] = replacedKeyColor.G;
                        ptr[0] = replacedKeyColor.B;
                    }
                    else
                    {
                        // Inverts relative to replacedKeyColor and wraps values of 255 or more
                        // back by 255, e.g. channel 20 with key 50 gives 255 + 50 - 20 = 285,
                        // stored as 30; with key 0, channel 100 becomes 155.
                        int blue = (0xff + replacedKeyColor.B) - ptr[0];
                        int green = (0xff + replacedKeyColor.G) - ptr[1];
                        int red = (0xff + replacedKeyColor.R) - ptr[2];
                        ptr[0] = (blue < 0xff) ? ((byte)blue) : ((byte)(blue - 0xff));
                        ptr[1] = (green < 0xff) ? ((byte)green) : ((byte)(green - 0xff));
                        ptr[2] = (red < 0xff) ? ((byte)red) : ((byte)(red - 0xff));
                    }
                    ptr += 3;
                }
                ptr += bitmapData.Stride - (bitmapData.Width * 3);
            }
            bmp.UnlockBits(bitmapData);
            return bmp;
        }

        /// <summary>
        /// Modifies bmp in place rather than a copy.
        /// </summary>
        public static void MakeMoreBlue(Bitmap bmp)
        {
            PixelFormat fmt = PixelFormat.Format24bppRgb;
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            BitmapData pp = bmp.LockBits(rect, ImageLockMode.ReadWrite, fmt);
            IntPtr scan0 = pp.Scan0;
            int count = pp.Stride * bmp.Height;
            byte[] rgbData = new byte[count];
            // Copies the whole locked buffer, padding included, into a managed array, edits it,
            // and copies it back before unlocking.
            Marshal.Copy(scan0, rgbData, 0, count);
            // Byte 0 of each pixel is blue in this layout, so every pixel's blue channel is set to
            // 255 while red and green stay as they were.
            for (int y = 0; y < pp.Height; y++) for (int x = 0; x < pp.Width; x++) rgbData[y * pp.Stride + x * 3] = 255;
            Marshal.Copy(rgbData, 0, scan0, count);
            bmp.UnlockBits(pp);
        }
    }
}

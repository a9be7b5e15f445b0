/*
 * Small drawing helpers: inverting a colour, reading an image's corner pixel as its key colour,
 * and splitting a client rectangle between an image and its text for a given text-image relation.
 */
using System.Drawing;

namespace VALDENOR.Windows.Helper
{
	public static class ImageHelper
	{
		public static Color InvertColor(Color clr)
		{
			// XOR with 0xFFFFFF flips the red, green and blue bits and keeps alpha: (255, 0x12,
			// 0x34, 0x56) becomes (255, 0xED, 0xCB, 0xA9).
			return Color.FromArgb(clr.ToArgb() ^ 0xffffff);
		}

		public static Color BackgroundKeyColor(Image image)
		{
			// The top-left pixel is taken as the background colour; the image must be a Bitmap or
			// the cast throws.
			return ((Bitmap)image).GetPixel(0, 0);
		}
		/// <summary>
		/// 计算文本与图片中某一个相对于另一个的位置
		/// </summary>
		public static Rectangle CalculateTextImageRelationRectangle(TextImageRelationStyle relation, Rectangle clientRectangle, Image image, out Rectangle textRectangle)
		{
			// textRectangle is set before the null check, so without an image the caller gets the
			// whole client area for text and Rectangle.Empty for the image.
			textRectangle = clientRectangle;
			if (image == null)
				return Rectangle.Empty;

			switch (relation)
			{
				case TextImageRelationStyle.ImageBeforeText://图片位于文本左侧
					// Example with client (0,0,200,40) and a 32x32 image: text gets (36,0,164,40)
					// and the image (2,4,32,32).
					textRectangle = new Rectangle(clientRectangle.Left + 4 + image.Width, clientRectangle.Top,
						clientRectangle.Width - 4 - image.Width, clientRectangle.Height);
					return new Rectangle(clientRectangle.Left + 2, clientRectangle.Top + (clientRectangle.Height - image.Height) / 2,
							image.Width, image.Height);
				case TextImageRelationStyle.TextAboveImage://图片位于Text下方
					textRectangle = new Rectangle(clientRectangle.Left, clientRectangle.Top, clientRectangle.Width, clientRectangle.Height / 2);
					return new Rectangle(clientRectangle.Left + (clientRectangle.Width - image.Width) / 2,
						clientRectangle.Top + clientRectangle.Height / 2 + (clientRectangle.Height - clientRectangle.Height / 2 - image.Height) / 2,
							image.Width, image.Height);
				case TextImageRelationStyle.ImageAboveText://图片位于Text上方
					// The top three fifths hold the centred image and the bottom two fifths the
					// text: with height 100 the text starts at y 60 and is 40 high.
					textRectangle = new Rectangle(clientRectangle.Left, clientRectangle.Top + (clientRectangle.Height * 3) / 5,
						clientRectangle.Width, clientRectangle.Height * 2 / 5);
					return new Rectangle(clientRectangle.Left + (clientRectangle.Width - image.Width) / 2,
						clientRectangle.Top + (clientRectangle.Height * 3 / 5 - image.Height) / 2,
							image.Width, image.Height);
				case TextImageRelationStyle.TextBeforeImage://文本在图片左侧
					textRectangle = new Rectangle(clientRectangle.Left, clientRectangle.Top,
						clientRectangle.Width - image.Width - 4, clientRectangle.Height);
					return new Rectangle(clientRectangle.Left + (clientRectangle.Width - image.Width - 2),
						clientRectangle.Top + (clientRectangle.Height - image.Height) / 2,
							image.Width, image.Height);
				case TextImageRelationStyle.Overlay://文字叠加在图片上面
				default:
					textRectangle = clientRectangle;
					return new Rectangle(clientRectangle.Left + (clientRectangle.Width - image.Width) / 2,
						clientRectangle.Top + (clientRectangle.Height - image.Height) / 2,
							image.Width, image.Height);
			}

		}
	}
}

/*
 * Splits a client rectangle between an image and text for each TextImageRelationStyle. It returns
 * the image's rectangle and sets the text's rectangle through the out parameter. A null image
 * gives Rectangle.Empty and leaves the whole client area to the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace VALDENOR.Windows.Helper
{
    public static class TextImageRelation
    {
        public static Rectangle CalculateTextImageRelationRectangle(TextImageRelationStyle relation, Rectangle clientRectangle, Image image, out Rectangle textRectangle)
        {
            textRectangle = clientRectangle;

            if (image == null)
            {
                return Rectangle.Empty;
            }

            switch (relation)
            {
                case TextImageRelationStyle.ImageBeforeText:
                    // Leaves a 2-pixel margin on each side of the image and centres it vertically.
                    // For a client area of (0, 0, 100, 40) and a 16×16 image, the text gets (20,
                    // 0, 80, 40) and the image (2, 12, 16, 16).
                    textRectangle = new Rectangle(clientRectangle.Left + 2 + image.Width + 2, clientRectangle.Top, clientRectangle.Width - 2 - image.Width - 2, clientRectangle.Height);
                    return new Rectangle(clientRectangle.Left + 2, clientRectangle.Top + (clientRectangle.Height - image.Height) / 2, image.Width, image.Height);

                case TextImageRelationStyle.ImageAboveText:
                    // The image size is ignored here. The text band is 2/5 of the height, capped
                    // at 60: a height of 200 gives 80, capped to 60, so the image area is the top
                    // 140 rows.
                    int fixHeight = clientRectangle.Height * 2 / 5;
                    if (fixHeight > 60)
                        fixHeight = 60;
                    int top = clientRectangle.Height - fixHeight;
                    textRectangle = new Rectangle(clientRectangle.Left, clientRectangle.Top + top, clientRectangle.Width, fixHeight);
                    return new Rectangle(clientRectangle.Left, clientRectangle.Top, clientRectangle.Width, top);
                case TextImageRelationStyle.TextBeforeImage:
                    // The image sits 2 pixels from the right edge and the text stops 4 pixels
                    // short of the image width.
                    textRectangle = new Rectangle(clientRectangle.Left, clientRectangle.Top, clientRectangle.Width - image.Width - 4, clientRectangle.Height);
                    return new Rectangle(clientRectangle.Left + (clientRectangle.Width - image.Width - 2), clientRectangle.Top + (clientRectangle.Height - image.Height) / 2, image.Width, image.Height);

                case TextImageRelationStyle.TextAboveImage:
                    // Integer halving: with a height of 41 both halves get 20 rows.
                    textRectangle = new Rectangle(clientRectangle.Left, clientRectangle.Top, clientRectangle.Width, clientRectangle.Height / 2);
                    return new Rectangle(clientRectangle.Left, clientRectangle.Top + clientRectangle.Height / 2, clientRectangle.Width, clientRectangle.Height / 2);

                // Overlay, and any value not listed, centres the image over the full client area
                // and gives the text the whole area.
                case TextImageRelationStyle.Overlay:
                    break;
            }

            textRectangle = clientRectangle;
            return new Rectangle(clientRectangle.Left + (clientRectangle.Width - image.Width) / 2, clientRectangle.Top + (clientRectangle.Height - image.Height) / 2, image.Width, image.Height);
        }
    }
}

/*
 * Draws a 500x60 list row whose rounded background takes the theme's active or normal color, with
 * head and tail text cut to fit the row. Painting goes to an off-screen bitmap, which is then
 * copied to the control. Help holds an extra string that defaults to empty.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using SelreFen.OS;

namespace VALDENOR.SDCControls.Forms
{
    public class SDCListItem:ucListItem
    {
        public string Help { get; set; }
        public SDCListItem()
            : base()
        {
            this.Size = new Size(500, 60);
            this.Left = 5;
            Help = string.Empty;
        }

        /// <summary>
        /// Repaints only when the color actually changes.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                if (value != base.BackColor)
                {
                    base.BackColor = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The head gets the full width minus 8 when there is no tail text; otherwise head and tail
        /// get half each. An overflowing text keeps a proportional share of its characters, minus
        /// 10, plus "...". For example, 40 characters measuring 400 px in a 250 px slot give
        /// round(40*250/400) - 10 = 15 characters. The result is written back, so the shortened
        /// text persists.
        /// </summary>
        protected void AdjustText(ucListItem listItem, Graphics g)
        {
            // Adjust text
            int widthHead = 0;
            int widthTail = 0;
            SizeF headSizes;
            SizeF tailSizes = new SizeF(0, this.Width / 2);
            headSizes = g.MeasureString(HeadText, this.Font);
            if (string.IsNullOrEmpty(TailText))
            {
                widthHead = this.Width - 8;
            }
            else
            {
                widthHead = this.Width / 2;
                widthTail = this.Width / 2;
                tailSizes = g.MeasureString(TailText, this.Font);
            }

            if ((headSizes.Width > widthHead))
            {
                HeadText = HeadText.Substring(0, System.Math.Max(0, (int)System.Math.Round(HeadText.Length * widthHead / headSizes.Width) - 10)) + "...";
            }
            if (!string.IsNullOrEmpty(TailText) && (tailSizes.Width > widthTail))
            {
                TailText = TailText.Substring(0, System.Math.Max(0, (int)System.Math.Round(
                                TailText.Length * widthTail / tailSizes.Width) - 10)) +
                            "...";
            }
            OnDrawListHead(g);
            DrawListTail(g);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap buffer = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(buffer);
            // Clearing with BackColor fills the corners left outside the rounded rectangle.
            g.Clear(this.BackColor);

            Color clrBackgrnd;
            if (this.Active)
            {
                clrBackgrnd = ThemesManager.Theme.LabelBoxActivedBackColor;
            }
            else
            {
                clrBackgrnd = ThemesManager.Theme.LabelBoxBackColor;
            }
            Native.RoundRect(g, DashStyle.Solid, 1, clrBackgrnd, clrBackgrnd,
                new Rectangle(0, 0, this.Width, this.Height), 8, 8);

            AdjustText(this, g);

            e.Graphics.DrawImage(buffer, 0, 0);
            g.Dispose();
            buffer.Dispose();
        }
    }
}

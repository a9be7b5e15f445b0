using System;
using System.Drawing;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// One row of a ucListBox as painted in one of its buffered frames: its absolute row index, its
    /// rectangle in the frame bitmap, the data object the row shows (BindingContext) and the fonts
    /// and brush the list paints with. The fonts, brush and tail image belong to the list and the
    /// theme, so Dispose only lets go of them.
    /// </summary>
    public class LBItem : IDisposable
    {
        internal LBItem(ucListBox.Frame frame, int totalRowIndex, Rectangle rect, object bindingContext, Font textFont, Font secondTextFont, Brush textBrush)
        {
            Frame = frame;
            TotalRowIndex = totalRowIndex;
            Rect = rect;
            BindingContext = bindingContext;
            TextFont = textFont;
            SecondTextFont = secondTextFont;
            TextBrush = textBrush;
        }

        /// <summary>
        /// Copy of item placed at rect.
        /// </summary>
        internal LBItem(LBItem item, Rectangle rect)
            : this(item.Frame, item.TotalRowIndex, rect, item.BindingContext, item.TextFont, item.SecondTextFont, item.TextBrush)
        {
            TailImage = item.TailImage;
            Tag = item.Tag;
            Invalidate = item.Invalidate;
        }

        internal ucListBox.Frame Frame { get; private set; }
        public int TotalRowIndex { get; private set; }
        public Rectangle Rect { get; private set; }
        public object BindingContext { get; private set; }
        public Font TextFont { get; private set; }
        public Font SecondTextFont { get; private set; }
        public Brush TextBrush { get; private set; }
        public Image TailImage { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// Set when the row's data changed after its frame was painted, so the frame repaints it.
        /// </summary>
        public bool Invalidate { get; set; }

        public void Dispose()
        {
            Frame = null;
            BindingContext = null;
            TextFont = null;
            SecondTextFont = null;
            TextBrush = null;
            TailImage = null;
            Tag = null;
        }
    }
}

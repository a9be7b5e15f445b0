/*
 * Provides a vertical wheel picker that cycles through the integers from Min to Max, showing three
 * rows with the selected value in the middle. A FlipNumPosition scroller owns the scroll position
 * over a very wide range. Each time it moves it calls Scrolling, which repaints and records
 * Position, and CurrentValue is derived from that position by wrapping modulo the range size.
 * Touch gestures arriving through WndProc drive the scroller: pans drag and then snap to a row,
 * rollovers start a continuous scroll, and a press-and-tap steps one row or opens a NumericBox for
 * typing a value. OnCurrentValueStable reports the value after typed entries and after scrolls the
 * scroller flags as smooth.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using VALDENOR.Windows.Controls;
using SelreFen.OS;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using System.Runtime.InteropServices;

namespace VALDENOR.UI.Components
{
    public class ucNumsSelect : ucUserControl
    {
        private const int GID_FLAG_BEGIN = 1;
        private const int GID_FLAG_INERTIA = 2;
        private const int GID_FLAG_END = 4;

        public ucNumsSelect()
            : this(1, 12, 1)
        {
        }

        /// <summary>
        /// Field initializers have already run, so the scroller is created with 3 items per page of
        /// 60 pixels. Its range of roughly a billion pixels either way lets the wheel keep turning
        /// while values wrap. Reversed bounds are swapped, and an out-of-range current value falls
        /// back to Min.
        /// </summary>
        public ucNumsSelect(int min, int max, int current)
        {
            _Scroller = new FlipNumPosition(this.Handle, this.ItemsPerPage, ItemHeight, 0, 0, Scrolling);
            Scroller.SetScrollInfo(ItemsPerPage * ItemHeight, int.MinValue / 2, int.MaxValue / 2);

            Min = min;
            Max = max;
            if (min > max)
            {
                Min = max;
                Max = min;
            }
            if (current < Min || current > Max) currentValue = Min;
            else currentValue = current;

            SetSelectValue(currentValue);
            OneRound = ItemHeight * (Max - Min + 1);
        }

        /// <summary>
        /// Applies the same bounds handling as the constructor to a new range and scrolls to the
        /// resulting value.
        /// </summary>
        public void ResetRange(int min, int max, int current)
        {
            Min = min;
            Max = max;
            if (min > max)
            {
                Min = max;
                Max = min;
            }
            if (current < Min || current > Max) currentValue = Min;
            else currentValue = current;

            SetSelectValue(currentValue);
        }

        /// <summary>
        /// 设置选中值
        /// </summary>
        /// <param name="value"></param>
        private void SetSelectValue(int value)
        {
            // Out-of-range values are ignored. The scroller moves by the difference to the target,
            // so Pos ends at (value - Min) * ItemHeight: with Min 1, ItemHeight 60 and Pos 0,
            // value 5 scrolls by 240.
            if (value < Min || value > Max) return;

            currentValue = value;

            int valueIndex = currentValue - Min;

            int delta = valueIndex * ItemHeight - Scroller.Pos;

            Scroller.Scroll(delta, false);

        }

        /// <summary>
        /// Maps any row index, negative included, into Min..Max with a non-negative modulo. With
        /// Min 1 and Max 12, index -1 becomes -1, then 11, then 11 + 1 = 12, and index 13 becomes
        /// 1, then 13, then 1 + 1 = 2.
        /// </summary>
        private string GetItemContentByIndex(int ItemIndex)
        {
            int p = ItemIndex % (Max - Min + 1);
            p = p + (Max - Min + 1);
            p = p % (Max - Min + 1) + Min;
            return p.ToString();
        }

        /// <summary>
        /// Converts a scroll position to the value at that row using the same wrap. The division
        /// truncates toward zero, so with ItemHeight 60 and Min 1 a position of 300 gives row 5 and
        /// value 6, and any position from -59 to 59 gives row 0 and value Min.
        /// </summary>
        private int GetValueByPosition(int position)
        {
            int itemIndex = position / (ItemHeight);
            int p = itemIndex % (Max - Min + 1);
            p = p + (Max - Min + 1);
            p = p % (Max - Min + 1) + Min;
            return p;
        }

        public delegate void OnCurrentValueStabledEventHandler(int currentValue);

        private System.Drawing.Color _MiddleItemForeColor = Color.White;
        public Color MiddleItemForeColor
        {
            get { return _MiddleItemForeColor; }
            set { _MiddleItemForeColor = value; }
        }

        /// <summary>
        /// Read from Position, the last position reported to Scrolling, not from currentValue, so
        /// it follows the wheel as it moves.
        /// </summary>
        public int CurrentValue
        {
            get { return GetValueByPosition(Position); }
        }

        private int _ItemCountInFrame = 5;
        public int ItemCountInFrame
        {
            get { return _ItemCountInFrame; }
            private set { _ItemCountInFrame = value; }
        }

        private int _ItemsPerPage = 3;
        internal int ItemsPerPage
        {
            get { return _ItemsPerPage; }
            private set { _ItemsPerPage = value; }
        }

        private int _ItemHeight = 60;
        public int ItemHeight
        {
            get { return _ItemHeight; }
            set { _ItemHeight = value; }
        }

        public int ItemWidth
        {
            get { return this.Width; }
        }

        private FlipNumPosition _Scroller = null;
        internal FlipNumPosition Scroller
        {
            get { return _Scroller; }
            set { _Scroller = value; }
        }

        internal int BorderWidth = 1;
        private string titleOfNumBox = "";
        public string TitleOfNumBox
        {
            get { return titleOfNumBox; }
            set { titleOfNumBox = value; }
        }

        /// <summary>
        /// Detaching from the parent first makes Scrolling refuse to paint, and then the scroller
        /// is stopped. Any exception is swallowed, and base disposal still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    this.Parent = null;
                    Scroller.Stop();
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Captures the shown value before ItemHeight changes, then recomputes ItemHeight by
        /// splitting the height across three rows (180 pixels gives 60) and rescrolls so the same
        /// value stays in the middle. Before the first paint the pending currentValue is kept
        /// instead, and OnPaint applies it.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            int shownValue = isLoad ? GetValueByPosition(Scroller.Pos) : currentValue;
            ItemHeight = this.Height / ItemsPerPage;
            Scroller.SetScrollInfo(this.ItemsPerPage * ItemHeight, int.MinValue / 2, int.MaxValue / 2);
            Scroller.ItemHeight = ItemHeight;

            OneRound = ItemHeight * (Max - Min + 1);
            if (isLoad) SetSelectValue(shownValue);
        }

        /// <summary>
        /// Only WM_GESTURE is consumed. When OnGesture handles it the message returns zero; all
        /// others, including the mouse button messages, go to the base procedure.
        /// </summary>
        protected override IntPtr WndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool handled = false;

            switch (msg)
            {
                case WM.LBUTTONDOWN:
                    break;
                case WM.LBUTTONDBLCLK:
                    break;
                case WM.LBUTTONUP:
                    break;
                case WM.GESTURE:
                    handled = OnGesture(lParam);
                    break;
                default:
                    break;
            }

            if (handled) return IntPtr.Zero;

            return base.WndProc(hWnd, msg, wParam, lParam);
        }

        #region Gesture
        POINTS _PanStartPt = new POINTS();

        /// <summary>
        /// Taps are sorted by row with strict bounds, so a tap exactly on a row boundary does
        /// nothing. The top row scrolls back one item, the bottom row forward one, and the middle
        /// row opens a NumericBox limited to Min..Max.
        /// </summary>
        private void OnItemTapp(Point pt)
        {
            if (pt.Y > 0 && pt.Y < ItemHeight)
            {
                Scroller.Scroll(-ItemHeight, false, true);
            }
            else if (pt.Y > ItemHeight * 2 && pt.Y < ItemHeight * 3)
            {
                Scroller.Scroll(ItemHeight, false, true);
            }
            else if (pt.Y > ItemHeight && pt.Y < ItemHeight * 2)
            {
                NumericBox box = new NumericBox();
                box.Style = TextStyle.FullKeyBoardANum;
                box.LowLimit = this.Min;
                box.HighLimit = this.Max;
                box.Title = this.titleOfNumBox;
                box.Value = this.currentValue;
                box.IsScientificNum = false;
                box.Message = string.Format("({0}~{1})", this.Min, this.Max);
                // The box is shown modeless, so the value is applied only in this callback and
                // only when it reports true. The chosen value is then scrolled to and reported
                // through OnCurrentValueStable.
                box.ModalessFormResult = (sender, result) =>
                {
                    if (result)
                    {
                        this.SetSelectValue((int)box.Value);
                        if (OnCurrentValueStable != null) OnCurrentValueStable(this.CurrentValue);
                    }
                };
                box.Show();
            }
        }

        private bool OnGesture(IntPtr lParam)
        {
            bool handled = true;

            GESTUREINFO gi = new GESTUREINFO();

            gi.cbSize = Marshal.SizeOf(gi);

            Native.GetGestureInfo(lParam, ref gi);

            switch (gi.dwID)
            {
                case GID.PAN:
                    // Begin records the touch point. Plain move messages scroll by the upward
                    // finger travel since that point. The point only moves forward when Scroll
                    // returns true, so travel that was not applied carries into the next move.
                    if ((gi.dwFlags & GID_FLAG_BEGIN) != 0)
                    {
                        _PanStartPt = gi.ptsLocation;
                    }
                    else if (gi.dwFlags == 0)
                    {
                        int distance = _PanStartPt.Y - gi.ptsLocation.Y;
                        if (Scroller.Scroll(distance))
                        {
                            _PanStartPt = gi.ptsLocation;
                        }
                    }
                    else if ((gi.dwFlags & GID_FLAG_END) != 0 && (gi.dwFlags & GID_FLAG_INERTIA) == 0)
                    {
                        // End without inertia applies the last travel, then snaps to the nearest
                        // row boundary. pos is the distance forward to the next boundary: with
                        // ItemHeight 60, Pos 170 gives 10 and scrolls +10 to 180, while Pos 130
                        // gives 50 and scrolls 50 - 60 = -10 back to 120.
                        Scroller.Scroll(_PanStartPt.Y - gi.ptsLocation.Y);

                        int pos = Scroller.Pos;
                        pos = (ItemHeight - pos % ItemHeight) % ItemHeight;

                        if (pos < ItemHeight / 2)
                        {
                            Scroller.Scroll(pos, false, true);
                        }
                        else
                        {
                            Scroller.Scroll(pos - ItemHeight, false, true);
                        }
                    }
                    break;
                case GID.ZOOM:
                    break;
                case GID.ROLLOVER:
                    // Rollover starts a continuous scroll in its reported direction at its
                    // reported velocity; directions other than up and down are ignored.
                    GID_SCROLL_DIR direction = Native.GetGIDScrollDirection(gi.ullArguments);
                    int velocity = Native.GetGIDScrollVelocity(gi.ullArguments);

                    if (direction == GID_SCROLL_DIR.UP || direction == GID_SCROLL_DIR.DOWN)
                        Scroller.Start(direction == GID_SCROLL_DIR.UP ? SBCommand.Up : SBCommand.Down, velocity);
                    break;
                case GID.ROTATE:
                    break;
                case GID.PRESSANDTAP:
                    // The gesture location is converted from screen to client coordinates before
                    // OnItemTapp tests which row was hit.
                    Point pt = this.PointToClient(new Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y));
                    OnItemTapp(pt);
                    break;
                case GID.FOLLOWSTART:
                    break;
                case GID.FOLLOWMOVE:
                    break;
                default:
                    // Unlisted gesture IDs return false so WndProc passes them to the base
                    // procedure.
                    handled = false;
                    break;
            }
            return handled;
        }
        #endregion

        #region Postions
        private bool isLoad = false;
        /// <summary>
        /// Callback from the scroller: once the control has no parent, which Dispose arranges
        /// first, it returns false without painting. Otherwise it paints the new position straight
        /// to the screen and stores it as Position for CurrentValue. It raises OnCurrentValueStable
        /// only when the scroller passes isSmooth as true.
        /// </summary>
        private bool Scrolling(FlipNumPosition scroller, int newPos, bool isSmooth)
        {
            if (this.Parent == null) return false;

            Graphics g = this.CreateGraphics();
            Paint(g, newPos);
            g.Dispose();

            Position = newPos;

            if (isSmooth)
            {
                if (OnCurrentValueStable != null)
                    OnCurrentValueStable(this.CurrentValue);
            }

            return true;
        }

        /// <summary>
        /// Draws five rows into a bitmap and shifts it up by the position's remainder so partial
        /// rows scroll smoothly. index is the floor of the position in rows and pos its
        /// non-negative remainder: with ItemHeight 60, position -20 gives index -1 and pos 40, and
        /// position 130 gives index 2 and pos 10.
        /// </summary>
        private void Paint(Graphics g, int ScrollorPos)
        {
            int index = ScrollorPos / ItemHeight;
            if (ScrollorPos < 0 && ScrollorPos % ItemHeight != 0)
            {
                index--;
            }

            int pos = (ItemHeight + ScrollorPos % ItemHeight) % ItemHeight;

            Bitmap bitmap = new Bitmap(this.Width, ItemHeight * 5);
            Graphics gBmp = Graphics.FromImage(bitmap);
            gBmp.Clear(this.BackColor);
            if (this.Border)
            {
                Pen borderPen = new Pen(this.BorderColor, BorderWidth);
                gBmp.DrawRectangle(borderPen, this.ClientRectangle);
                borderPen.Dispose();
            }
            Brush textBrush = new SolidBrush(this.ForeColor);
            Brush textBrushMiddle = new SolidBrush(MiddleItemForeColor);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            Pen rowLinePen = new Pen(this.BorderColor, BorderWidth);
            int sTop = 0;
            int sBottom = ItemHeight;
            int delta = (BorderWidth + 1) / 2;
            // Marks the middle of the visible middle row in bitmap coordinates after the shift;
            // the row containing it gets MiddleItemForeColor. With ItemHeight 60 it is 90 at pos
            // 0, picking row 1, and 130 at pos 40, picking row 2.
            int middleLineY = ItemHeight / 2 + ItemHeight + pos;
            string[] lstItemString = new string[ItemCountInFrame];
            for (int i = 0; i < ItemCountInFrame; i++)
            {
                // Row i shows the value at index + i - 1, so row 1, the middle slot when pos is 0,
                // shows the value at the position.
                int idx = index + i - 1;

                lstItemString[i] = GetItemContentByIndex(idx);

                Rectangle itemRect = new Rectangle(0, i * ItemHeight, ItemWidth, ItemHeight);

                if (sTop <= middleLineY && sBottom >= middleLineY)
                {
                    gBmp.DrawString(GetItemContentByIndex(idx), this.Font, textBrushMiddle, itemRect, format);
                }
                else
                    gBmp.DrawString(GetItemContentByIndex(idx), this.Font, textBrush, itemRect, format);

                gBmp.DrawLine(rowLinePen, 0, sBottom - delta, ItemWidth, sBottom - delta);
                sBottom += ItemHeight;
                sTop += ItemHeight;
            }
            textBrush.Dispose();
            textBrushMiddle.Dispose();
            rowLinePen.Dispose();
            format.Dispose();

            g.DrawImage(bitmap, 0, -pos);
            gBmp.Dispose();
            bitmap.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The first paint performs the deferred SetSelectValue and sets isLoad, so from then
            // on OnResize keeps the shown value.
            if (!isLoad)
            {
                isLoad = true;
                this.SetSelectValue(currentValue);
            }

            Paint(e.Graphics, Scroller.Pos);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        #endregion

        private int Max = 0;
        private int Min = 0;
        private int OneRound = 0;
        private int RoundTimes = 0;

        private int Position = 0;
        private int currentValue = 0;

        public event OnCurrentValueStabledEventHandler OnCurrentValueStable = null;
    }
}

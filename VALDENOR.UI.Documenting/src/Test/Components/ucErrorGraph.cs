/*
 * Draws a measurement error curve in a WinForms control. Each point's X is a percent of the plot
 * width, and its error sits on a vertical scale that is symmetric around a middle zero line,
 * colored by process direction. Callers add, edit, remove or clear points, which updates MaxError;
 * that can grow ErrorLimit (the half-height of the scale) and force a redraw. OnPaint combines a
 * cached background bitmap (grid and axis labels) with the curve and Max label into a
 * whole-control buffer, and AddErrorGraphPoint draws only the newest segment into that buffer when
 * it exists. Show/HideActivatedErrorPoint paint a temporary marker straight to the screen and
 * erase it by copying back from the buffer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.Documenting.Common;

namespace VALDENOR.UI.Documenting.Test.Components
{
    public class ucErrorGraph : ucBaseControl
    {
        #region Layout

        /// <summary>
        /// Pixel margins around the plot area: the left one holds the error scale labels, the top
        /// one the unit title and Max label, the bottom one the percent labels.
        /// </summary>
        private const int leftSpace = 55;
        private const int rightSpace = 5;
        private const int topSpace = 30;
        private const int bottomSpace = 25;

        /// <summary>
        /// Digits used for every shown error value and for rounding in ErrorLimit. Values above 3
        /// are stored as 3, and any change calls Refresh so the curve and Max label are redrawn.
        /// </summary>
        public int Decimals
        {
            get { return _decimals; }
            set
            {
                if (_decimals != value)
                {
                    _decimals = value > 3 ? 3 : value;
                   Refresh();
                }
            }
        }
        /// <summary>
        /// Designer serialization hook: Decimals is written only when it differs from its default
        /// of 2.
        /// </summary>
        private bool ShouldSerializeDecimals()
        {
            return Decimals != 2;
        }

        public string ErrorUnit
        {
            get { return _errorUnit; }
            set { _errorUnit = value; }
        }
        /// <summary>
        /// Half-height of the vertical scale: +ErrorLimit maps to the top of the plot and
        /// -ErrorLimit to the bottom. The setter rounds the absolute value to Decimals and only
        /// ever grows the limit, in whole multiples of its current value and never above 100.
        /// Example: limit 0.5 and value 1.2 give ceiling(1.2 / 0.5) = 3, so the limit becomes 1.5.
        /// A value no larger than the limit leaves it unchanged.
        /// </summary>
        public double ErrorLimit
        {
            get { return _errorLimit; }
            set
            {
                double d = Math.Round( Math.Abs(  value), Decimals);
                if(_errorLimit <= 100 && _errorLimit < d)
                {
                    double newLimit = (int)Math.Ceiling(d / _errorLimit) * _errorLimit;
                    _errorLimit = newLimit > 100 ? 100 : newLimit;
                    // The cached background holds axis labels computed from ErrorLimit, so it has
                    // to be rebuilt after a rescale.
                    if(backgroundFrame != null)
                    {
                        backgroundFrame.Dispose();
                        backgroundFrame = null;
                    }
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Largest-magnitude error seen so far, keeping its sign; NaN means the graph is empty.
        /// </summary>
        public double MaxError
        {
            get { return _maxError; }
            private set
            {
                // NaN on either side means a reset or the first point, so the value is taken as
                // is. A reset sets the limit field straight to 0.01 without going through
                // ErrorLimit, so no rescale or redraw happens here.
                if(Double.IsNaN(value) || Double.IsNaN(_maxError))
                {
                    _maxError = value;
                    if (Double.IsNaN(value)) 
                        _errorLimit = 0.01;
                    else
                        ErrorLimit = _maxError;
                }
                else if (Math.Abs(_maxError) < Math.Abs(value))
                {
                    // Reached only when the new value has a larger absolute value. Example: with
                    // MaxError -0.8, a new 0.5 is ignored, while 1.2 replaces it and may grow
                    // ErrorLimit.
                    _maxError = value;
                    ErrorLimit = _maxError;
                }
            }
        }
        public List<ErrorGraphPoint> ErrorPointList
        {
            get { return _errorPointList; }
        }
        /// <summary>
        /// Plot area inside the margins, recomputed from the current size on each access.
        /// </summary>
        private Rectangle GraphRect
        {
            get { return new Rectangle(leftSpace, topSpace, base.Width - leftSpace - rightSpace, base.Height - topSpace - bottomSpace); }
        }
        /// <summary>
        /// Screen position of percent 0 and error 0: the plot's left edge at its vertical middle,
        /// using integer division of the plot height.
        /// </summary>
        private Point ZeroPoint
        {
            get
            {
                return new Point(leftSpace, topSpace + (base.Height - topSpace - bottomSpace) / 2);
            }
        }

        #endregion

        #region Color & Font

        /// <summary>
        /// These defaults are replaced by theme colors in the constructor.
        /// </summary>
        private Color axisColor = Color.Empty;
        private Color gridColor = Color.Empty;
        private Color curveUpColor = Color.FromArgb(10, 4, 223);
        private Color curveDownColor = Color.FromArgb(192, 0, 0);
        private Font scaleTextFont = new Font("Arial", 11f, FontStyle.Regular);

        #endregion

        #region Drawing buffers

        /// <summary>
        /// Full control image from the last paint (background, curve and Max label); used for
        /// incremental drawing and for erasing the activated marker.
        /// </summary>
        private Bitmap bufferedFrame = null;
        /// <summary>
        /// Only the grid and scale labels, so later paints can copy them instead of redrawing them.
        /// </summary>
        private Bitmap backgroundFrame = null;

        #endregion

        #region Fields

        private int _decimals = 2;
        private string _errorUnit = "%";
        private double _errorLimit = 0.01;
        /// <summary>
        /// NaN marks an empty graph; see MaxError.
        /// </summary>
        private double _maxError = Double.NaN;
        private List<ErrorGraphPoint> _errorPointList = new List<ErrorGraphPoint>();
        /// <summary>
        /// Area of the green marker currently on screen, or empty when none is shown.
        /// </summary>
        private Rectangle lastActivatedRect = Rectangle.Empty;
        #endregion

        #region ctor
        public ucErrorGraph()
        {
            this.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.ForeColor = ThemesManager.Theme.InfoTextClr;
            axisColor = ThemesManager.Theme.ErrorGraphAxisClr;
            gridColor = ThemesManager.Theme.ErrorGraphGridClr;
            curveUpColor = ThemesManager.Theme.ErrorGraphUpCurveClr;
            curveDownColor = ThemesManager.Theme.ErrorGraphDwonCurveClr;
        }
        #endregion

        #region Public method

        /// <summary>
        /// Hides Control.Refresh so that every call through this class drops the buffered frame.
        /// The next OnPaint then redraws the curve from the point list and reuses the cached
        /// background.
        /// </summary>
        public new void Refresh()
        {
            if(bufferedFrame != null)
            {
                bufferedFrame.Dispose();
                bufferedFrame = null;
            }
            base.Refresh();
        }

        /// <summary>
        /// Appends a point and returns its index. MaxError is set before the Add, so a rescale
        /// repaint triggered by ErrorLimit draws only the earlier points, and the incremental step
        /// below then adds the new one.
        /// </summary>
        public int AddErrorGraphPoint(double error, double percent, ProcessDirection dir)
        {
            ErrorGraphPoint point = new ErrorGraphPoint(error, percent, dir);
            MaxError = error;
            _errorPointList.Add(point);
            // Only a visible control with an existing buffer is updated in place: the Max label
            // and newest segment go into the buffer, and the whole buffer is copied to the screen.
            // Otherwise the point appears on the next full paint.
            if (base.Visible && bufferedFrame != null)
            {
                using (Graphics g = Graphics.FromImage(bufferedFrame))
                {
                    DrawMaxError(g);
                }
                if (DrawLastErrorPoint(bufferedFrame))
                {
                    Graphics g = this.CreateGraphics();
                    g.DrawImage(bufferedFrame, 0, 0);
                    g.Dispose(); g = null;
                }
            }
            return _errorPointList.Count - 1;
        }
        /// <summary>
        /// Removes the last point only while at least two remain, returning the new last index;
        /// otherwise it returns -1 and removes nothing. MaxError is recomputed by scanning for the
        /// largest absolute error, keeping its sign. The field is written directly so it can
        /// shrink, but ErrorLimit never shrinks, so the scale stays as it was.
        /// </summary>
        public int RemoveLastGraphPoint()
        {
            if (_errorPointList.Count > 1)
            {
                _errorPointList.RemoveAt(_errorPointList.Count - 1);
                // Starting from 0 means a list holding only zero errors gives 0 rather than NaN.
                double maxError = 0;
                for (int i = 0; i < _errorPointList.Count; i++)
                {
                    if (Math.Abs(_errorPointList[i].Error) > Math.Abs(maxError))
                        maxError = _errorPointList[i].Error;
                }
                _maxError = maxError;
                if (base.Visible && bufferedFrame != null)
                {
                    using (Graphics g = Graphics.FromImage(bufferedFrame))
                    {
                        DrawMaxError(g);
                    }
                }
                ErrorLimit = _maxError;
                this.Refresh();
                return _errorPointList.Count - 1;
            }
            else return -1;
        }
        /// <summary>
        /// Replaces a point in place; an out-of-range index is ignored. MaxError only grows, so
        /// lowering the point that held the maximum leaves MaxError and ErrorLimit unchanged.
        /// </summary>
        public void EditErrorGraphPoint(int index, double error, double percent, ProcessDirection dir)
        {
            if (index >= 0 && index < _errorPointList.Count)
            {
                MaxError = error;
                _errorPointList[index] = new ErrorGraphPoint(error, percent, dir);
                this.Refresh();
            }
        }

        /// <summary>
        /// Returns to the empty state: MaxError NaN puts the limit back to 0.01. The background is
        /// discarded because its scale labels show the old limit.
        /// </summary>
        public void ClearErrorGraphPoints()
        {
            MaxError = Double.NaN;
            _errorPointList.Clear();
            if(backgroundFrame != null)
            {
                backgroundFrame.Dispose();
                backgroundFrame = null;
            }
            this.Refresh();
        }

        /// <summary>
        /// Draws a green marker at the given value and an 80x22 value label in the top margin,
        /// straight onto the screen rather than into the buffer, so a later repaint removes them.
        /// The mapping matches GetX: with a 400 pixel plot width, percent 50 gives x = 55 + 200 =
        /// 255.
        /// </summary>
        public void ShowActivatedErrorPoint(double error, double percent)
        {
            Rectangle rect = GraphRect;
            Point zeroPt = this.ZeroPoint;
            int x, y;
            x = zeroPt.X + (int)(percent * rect.Width/ 100);
            // Example: a plot height of 170 puts zero at y 115; error 0.5 with ErrorLimit 1 gives
            // 115 - 0.5 * 170 / 2 = 72.5, truncated to 72.
            y = (int)(zeroPt.Y - error * rect.Height / (2 * ErrorLimit));

            Graphics g = this.CreateGraphics();
            DrawActivateErrorPoint(g, true, rect, x, y);

            Bitmap bmp = new Bitmap(80, 22);
            Graphics bg = Graphics.FromImage(bmp);
            bg.Clear(this.BackColor);
            string err = SelreFen.Conversion.TextConverter.Format(error, Decimals);
            GraphicsHelper.DrawString(bg, string.Format("{0}{1}", err, ErrorUnit), scaleTextFont, this.ForeColor,
                this.BackColor, new Rectangle(0, 0, bmp.Width, bmp.Height), Alignment.Center | Alignment.Middle, true);

            // The label box starts 150 pixels right of the plot's left edge at y 4, inside the top
            // margin.
            g.DrawImage(bmp, rect.Left + 150, 4);
            bmp.Dispose(); bmp = null;
            bg.Dispose(); bg = null;
            g.Dispose(); g = null;
        }

        /// <summary>
        /// Copies back the pixels under the last marker from the buffer and forgets the marker; the
        /// value label drawn by ShowActivatedErrorPoint is outside that area.
        /// </summary>
        public void HideActivatedErrorPoint()
        {
            Graphics g = this.CreateGraphics();
            DrawActivateErrorPoint(g, false, Rectangle.Empty, 0, 0);
            g.Dispose(); g = null;
        }

        /// <summary>
        /// First erases any previous marker by copying the same rectangle from bufferedFrame, which
        /// never contains markers; without a buffer the old marker stays. When bShow is set, it
        /// clamps the point to the plot so out-of-range values sit on the edge, fills an 8x8 square
        /// centred on it, and remembers that square for the next erase.
        /// </summary>
        private void DrawActivateErrorPoint(Graphics g, bool bShow, Rectangle graphRect, int x, int y)
        {
            if (!lastActivatedRect.IsEmpty && bufferedFrame != null)
            {
                g.DrawImage(bufferedFrame, lastActivatedRect.X, lastActivatedRect.Y, lastActivatedRect, GraphicsUnit.Pixel);
            }

            if (bShow)
            {
                if (y < graphRect.Top)
                {
                    y = graphRect.Top;
                }
                else if(y > graphRect.Bottom)
                {
                    y = graphRect.Bottom;
                }
                
                if(x < graphRect.Left)
                {
                    x = graphRect.Left;
                }
                else if (x > graphRect.Right)
                {
                    x = graphRect.Right;
                }

                Rectangle rect = new Rectangle(x - 4, y - 4, 8, 8);
                g.FillRectangle(new SolidBrush(Color.Green), rect);

                lastActivatedRect = rect;
            }
            else
                lastActivatedRect = Rectangle.Empty;
        }
        #endregion

        /// <summary>
        /// Maps a percent of the plot width to an x pixel: 0 is the left edge and 100 the right,
        /// with the fraction truncated.
        /// </summary>
        private int GetX(int x0, double percent, int width)
        {
            return x0 + (int)((percent / 100) * width);
        }
        /// <summary>
        /// Maps an error to a y pixel around y0, where +ErrorLimit lands half the plot height above
        /// y0. Example: y0 115, height 170, ErrorLimit 1 and error -1 give 115 + 85 = 200, the
        /// bottom edge.
        /// </summary>
        private int GetY(int y0, double error, int height)
        {
            return (int)(y0 - error * height / (2 * ErrorLimit));
        }
        
        /// <summary>
        /// Paints over the previous Max label with the back color, then writes the current MaxError
        /// with Decimals and the unit, right-aligned in a box near the plot's right edge. Clearing
        /// first lets it be redrawn into a buffer that already holds an older label.
        /// </summary>
        private void DrawMaxError(Graphics gImage)
        {
            Rectangle graphRect = GraphRect;
            Rectangle rect = new Rectangle(GraphRect.Right - 158, 2, 160, topSpace - 3);
            Brush bbrush = new SolidBrush(this.BackColor);
            gImage.FillRectangle(bbrush, rect);
            bbrush.Dispose(); bbrush = null;

            string err = SelreFen.Conversion.TextConverter.Format(MaxError, Decimals);
            GraphicsHelper.DrawString(gImage, string.Format("Max: {0}{1}", err, ErrorUnit), scaleTextFont, this.ForeColor,
                this.BackColor, rect, Alignment.MiddleRight, true);
        }
        /// <summary>
        /// Incremental counterpart of DrawCurve for the newest point only. It draws the segment
        /// from the previous point in the newest point's color, then redraws the previous marker
        /// over the line end, then the newest marker. It returns false and draws nothing when the
        /// list is empty or there is no image.
        /// </summary>
        private bool DrawLastErrorPoint(Image bufferedImage)
        {
            if (_errorPointList.Count == 0 || bufferedImage == null) return false;

            Graphics gImage = Graphics.FromImage(bufferedImage);
            Rectangle rect = GraphRect;
            Point zeroPt = this.ZeroPoint;

            int x0 = zeroPt.X;
            int y0 = zeroPt.Y;
            int count = _errorPointList.Count;

            Pen upPen = new Pen(curveUpColor, 2f);
            Pen downPen = new Pen(curveDownColor, 2f);
            Brush upBrush = new SolidBrush(curveUpColor);
            Brush dwBrush = new SolidBrush(curveDownColor);
            Brush backBrush = new SolidBrush(this.BackColor);

            int lastIdx = _errorPointList.Count - 1;
            
            int x1 = GetX(x0, _errorPointList[lastIdx].XPercent, rect.Width);
            int y1 = GetY(y0, _errorPointList[lastIdx].Error, rect.Height);
            bool bInvalidate = false;

            // A point outside the plot is clamped to its edge and flagged, so its marker becomes a
            // hollow dotted square instead of a filled one.
            if (y1 < rect.Top)
            {
                bInvalidate = true;
                y1 = rect.Top;
            }
            else if (y1 > rect.Bottom)
            {
                 bInvalidate = true;
                y1 = rect.Bottom;
            }
            if (x1 < rect.Left)
            {
                 bInvalidate = true;
                x1 = rect.Left;
            }
            else if (x1 > rect.Right)
            {
                 bInvalidate = true;
                x1 = rect.Right;
            }

            if (_errorPointList.Count > 1)
            {
                int x2, y2;
                bool bInvalidate2 = false;
                x2 = GetX(x0, _errorPointList[lastIdx - 1].XPercent, rect.Width);
                y2 = GetY(y0, _errorPointList[lastIdx - 1].Error, rect.Height);

                if (y2 < rect.Top)
                {
                    bInvalidate2 = true;
                    y2 = rect.Top;
                }
                else if (y2 > rect.Bottom)
                {
                    bInvalidate2 = true;
                    y2 = rect.Bottom;
                }
                if (x2 < rect.Left)
                {
                    bInvalidate2 = true;
                    x2 = rect.Left;
                }
                else if (x2 > rect.Right)
                {
                    bInvalidate2 = true;
                    x2 = rect.Right;
                }
                // The segment takes the later point's direction color, the same as in DrawCurve.
                gImage.DrawLine(_errorPointList[lastIdx].IsUp ? upPen : downPen,
                    x1, y1, x2, y2);

                if (bInvalidate2)
                {
                    Pen tmp = _errorPointList[lastIdx - 1].IsUp ? upPen : downPen;
                    tmp.DashStyle = DashStyle.Dot;
                    // Filling with the back color first hides the line end under the hollow
                    // square.
                    gImage.FillRectangle(backBrush, x2 - 4, y2 - 4, 8, 8);
                    gImage.DrawRectangle(tmp, x2 - 4, y2 - 4, 8, 8);
                    tmp.DashStyle = DashStyle.Solid;
                }
                else
                {
                    gImage.FillRectangle(_errorPointList[lastIdx - 1].IsUp ? upBrush : dwBrush, x2 - 4, y2 - 4, 8, 8);
                }
            }
            if (bInvalidate)
            {
                Pen tmp = _errorPointList[lastIdx].IsUp ? upPen : downPen;
                tmp.DashStyle = DashStyle.Dot;
                gImage.FillRectangle(backBrush, x1 - 4, y1 - 4, 8, 8);
                gImage.DrawRectangle(tmp, x1 - 4, y1 - 4, 8, 8);
                tmp.DashStyle = DashStyle.Solid;
            }
            else
                gImage.FillRectangle(_errorPointList[lastIdx].IsUp ? upBrush : dwBrush, x1 - 4, y1 - 4, 8, 8);

            gImage.Dispose(); gImage = null;
            upPen.Dispose(); upPen = null;
            downPen.Dispose(); downPen = null;
            upBrush.Dispose(); upBrush = null;
            dwBrush.Dispose(); dwBrush = null;
            backBrush.Dispose(); backBrush = null;
            return true;
        }

        /// <summary>
        /// Draws the whole curve from the point list. For each point i it draws the line to point
        /// i+1 in point i+1's color, then point i's marker, so markers cover the line ends beneath
        /// them. The clamped position and out-of-range flag of point i+1 carry into the next
        /// iteration, and a single point gets only its marker.
        /// </summary>
        private void DrawCurve(Graphics gImage)
        {
            if (_errorPointList.Count == 0) return;

            Rectangle rect = GraphRect;
            Point zeroPt = this.ZeroPoint;

            int x0 = zeroPt.X;
            int y0 = zeroPt.Y;
            int count = _errorPointList.Count;
           
            Pen upPen = new Pen(curveUpColor, 2f);
            Pen downPen = new Pen(curveDownColor, 2f);
            Brush upBrush = new SolidBrush(curveUpColor);
            Brush dwBrush = new SolidBrush(curveDownColor);
            Brush backBrush = new SolidBrush(this.BackColor);
            int x1 = GetX(x0, _errorPointList[0].XPercent, rect.Width);
            int y1 = GetY(y0, _errorPointList[0].Error, rect.Height);
            int x2 = 0;
            int y2 = 0;
            
            bool bInvalidate = false;
            if(y1 < rect.Top)
            {
                bInvalidate = true;
                y1 = rect.Top;
            }
            else if(y1 > rect.Bottom)
            {
                bInvalidate = true;
                y1 = rect.Bottom;
            }
            if(x1 < rect.Left)
            {
                bInvalidate = true;
                x1 = rect.Left;
            }
            else if (x1 > rect.Right)
            {
                bInvalidate = true;
                x1 = rect.Right;
            }

            for (int i = 0; i < count; i++)
            {
                bool bInvalidate2 = false;
                if (i + 1 < count)
                {
                    x2 = GetX(x0, _errorPointList[i + 1].XPercent, rect.Width);
                    y2 = GetY(y0, _errorPointList[i + 1].Error, rect.Height);

                    if (y2 < rect.Top)
                    {
                        bInvalidate2 = true;
                        y2 = rect.Top;
                    }
                    else if (y2 > rect.Bottom)
                    {
                        bInvalidate2 = true;
                        y2 = rect.Bottom;
                    }
                    if (x2 < rect.Left)
                    {
                        bInvalidate2 = true;
                        x2 = rect.Left;
                    }
                    else if (x2 > rect.Right)
                    {
                       bInvalidate2 = true;
                        x2 = rect.Right;
                    }
                    gImage.DrawLine(_errorPointList[i + 1].IsUp ? upPen : downPen, 
                        x1, y1, x2, y2);
                }
                if (bInvalidate)
                {
                    Pen tmp = _errorPointList[i].IsUp ? upPen : downPen;
                    tmp.DashStyle = DashStyle.Dot;
                    gImage.FillRectangle(backBrush, x1 - 4, y1 - 4, 8, 8);
                    gImage.DrawRectangle(tmp, x1 - 4, y1 - 4, 8, 8);
                    // Set back to Solid because the same pen draws the later line segments.
                    tmp.DashStyle = DashStyle.Solid;
                }
                else
                    gImage.FillRectangle(_errorPointList[i].IsUp ? upBrush : dwBrush, x1 - 4, y1 - 4, 8, 8);
                // On the last iteration x2 and y2 are not recomputed, and the values copied here
                // are not used again.
                x1 = x2; y1 = y2;
                bInvalidate = bInvalidate2;
            }
            
            upPen.Dispose(); upPen = null;
            downPen.Dispose(); downPen = null;
            upBrush.Dispose(); upBrush = null;
            dwBrush.Dispose(); dwBrush = null;
            backBrush.Dispose(); backBrush = null;
        }

        /// <summary>
        /// Draws the plot border in the axis color and dotted lines at the quarter marks. The
        /// middle horizontal line, the zero error line, uses the axis color instead of the grid
        /// color.
        /// </summary>
        private void DrawGraphGrid(Graphics gImage)
        {
            Rectangle rect = GraphRect;
            gImage.DrawRectangle(new Pen(axisColor, 2f), rect);
            
            Pen pen = new Pen(gridColor, 1f);
            pen.DashStyle = DashStyle.Dot;
            int l, t, r, b;
            l = rect.Left + 1;
            r = rect.Right - 1;
            int y25 = rect.Top + rect.Height / 4;
            gImage.DrawLine(pen, l, y25, r, y25);
            int y50 = rect.Top + rect.Height / 2;
            Pen axisPen = new Pen(axisColor, 1f);
            axisPen.DashStyle = DashStyle.Dot;
            gImage.DrawLine(axisPen, l, y50, r, y50);

            int y75 = rect.Top + rect.Height * 3 / 4;
            gImage.DrawLine(pen, l, y75, r, y75);

            t = rect.Top + 1;
            b = rect.Bottom - 1;
            int x25 = rect.Left + rect.Width / 4;
            gImage.DrawLine(pen, x25, t, x25, b);

            int x50 = rect.Left + rect.Width / 2;
            gImage.DrawLine(pen, x50, t, x50, b);

            int x75 = rect.Left + rect.Width * 3 / 4;
            gImage.DrawLine(pen, x75, t, x75, b);

            pen.Dispose(); pen = null;
            axisPen.Dispose(); axisPen = null;
        }
        /// <summary>
        /// Writes the unit title in the top margin and five right-aligned error labels down the
        /// left margin: +ErrorLimit at the top, half of it at the upper quarter, 0 in the middle,
        /// and the negatives below. Because these labels come from ErrorLimit, a rescale discards
        /// the cached background.
        /// </summary>
        private void DrawErrorScaleText(Graphics gImage)
        {
            Rectangle rect = GraphRect;
            int y25 = rect.Top + rect.Height / 4;
            int y50 = rect.Top + rect.Height / 2;
            int y75 = rect.Top + rect.Height * 3 / 4;

            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Near;
            int fontHeight = (int)gImage.MeasureString(" ", scaleTextFont).Height;
            Brush textBrush = new SolidBrush(this.ForeColor);
            sf.Alignment = StringAlignment.Center;
            gImage.DrawString(string.Format("Error({0})", ErrorUnit), scaleTextFont, textBrush,
                new Rectangle(0, (topSpace - fontHeight) / 2, 110, fontHeight), sf);
            sf.Alignment = StringAlignment.Far;
            // Builds a format such as "{0:F2}" for Decimals 2, so an ErrorLimit of 1.5 prints as
            // 1.50 and its half as 0.75. The negative labels put a minus sign before the same
            // format.
            string format = "{0:" + string.Format("F{0}", Decimals) + "}";
            gImage.DrawString(string.Format(format, ErrorLimit), scaleTextFont, textBrush,
                new Rectangle(0, topSpace, leftSpace - 3, fontHeight), sf);
            gImage.DrawString(string.Format(format, ErrorLimit /2), scaleTextFont, textBrush,
                new Rectangle(0, y25 - fontHeight /2, leftSpace - 3, fontHeight), sf);
            gImage.DrawString("0", scaleTextFont, textBrush,
                new Rectangle(0, y50 - fontHeight / 2, leftSpace -3, fontHeight), sf);
            gImage.DrawString(string.Format("-" + format, ErrorLimit / 2), scaleTextFont, textBrush,
                new Rectangle(0, y75 - fontHeight / 2, leftSpace - 3, fontHeight), sf);
            // The bottom label is aligned to the lower edge of its box so it stays within the plot
            // height.
            sf.LineAlignment = StringAlignment.Far;
            gImage.DrawString(string.Format("-" + format, ErrorLimit ), scaleTextFont, textBrush,
                new Rectangle(0, rect.Bottom - fontHeight, leftSpace - 2, fontHeight), sf);
            textBrush.Dispose(); textBrush = null;
        }

        
        /// <summary>
        /// Writes 0%, 25%, 50%, 75% and 100% under the plot at the vertical grid lines, each in a
        /// box one fifth of the plot width. The outer two are left- and right-aligned so they stay
        /// within the plot's horizontal span.
        /// </summary>
        private void DrawPercentScaleText(Graphics gImage)
        {
            Rectangle rect = GraphRect;
            int x25 = rect.Left + rect.Width / 4;
            int x50 = rect.Left + rect.Width / 2;
            int x75 = rect.Left + rect.Width * 3 / 4;

            Brush textBrush = new SolidBrush(this.ForeColor);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            int width = rect.Width / 5;
            int height = (int)gImage.MeasureString(" ", scaleTextFont).Height ;
            gImage.DrawString("0%", scaleTextFont, textBrush,
                new Rectangle(leftSpace, rect.Bottom + 4, width, height), sf);

            sf.Alignment = StringAlignment.Center;
            gImage.DrawString("25%", scaleTextFont, textBrush,
                new Rectangle( x25 - width / 2, rect.Bottom + 4, width, height), sf);
            gImage.DrawString("50%", scaleTextFont, textBrush,
                new Rectangle(x50 - width / 2, rect.Bottom + 4, width, height), sf);
            gImage.DrawString("75%", scaleTextFont, textBrush,
                new Rectangle(x75 - width / 2, rect.Bottom + 4, width, height), sf);

            sf.Alignment = StringAlignment.Far;
            gImage.DrawString("100%", scaleTextFont, textBrush,
                new Rectangle(rect.Right - width, rect.Bottom + 3, width, height), sf);

            textBrush.Dispose(); textBrush = null;
        }
        
        #region Base method

        /// <summary>
        /// Builds the frame in the buffer: clears it, then either draws grid and scale text and
        /// snapshots that as backgroundFrame, or copies the existing snapshot. The curve and Max
        /// label are drawn after that, and the finished buffer is copied to the screen in one call.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The buffer is sized to the control when it is created. It is rebuilt after
            // Refresh clears it or when the control size changes.
            if (bufferedFrame != null && bufferedFrame.Size != this.Size)
            {
                bufferedFrame.Dispose();
                bufferedFrame = null;
            }
            if (backgroundFrame != null && backgroundFrame.Size != this.Size)
            {
                backgroundFrame.Dispose();
                backgroundFrame = null;
            }
            if (bufferedFrame == null)
                bufferedFrame = new Bitmap(this.Width, this.Height);
            Graphics gImage = Graphics.FromImage(bufferedFrame);
            gImage.Clear(this.BackColor);

            if (backgroundFrame == null)
            {
                DrawGraphGrid(gImage);
                DrawErrorScaleText(gImage);
                DrawPercentScaleText(gImage);
                
                // The clone is taken before DrawCurve, so the snapshot never contains the curve or
                // Max label.
                backgroundFrame = (Bitmap)bufferedFrame.Clone();
            }
            else
            {
                gImage.DrawImage(backgroundFrame, 0, 0);
            }
            DrawCurve(gImage);
            
            DrawMaxError(gImage);
            e.Graphics.DrawImage(bufferedFrame, 0, 0);
            gImage.Dispose(); gImage = null;
        }
        /// <summary>
        /// Left empty: OnPaint covers the whole control with the full-size buffer, so no separate
        /// background erase is done.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        /// <summary>
        /// Left button down, double-click and up messages get only the default handling. A gesture
        /// message is sent to the parent when IsForwardingClickToParent is set and a parent exists,
        /// and the method then returns zero without default processing.
        /// </summary>
        protected override IntPtr DefWndProc(IntPtr hWnd, SelreFen.OS.WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool bSendMsg = false;
            switch(msg)
            {
                case SelreFen.OS.WM.LBUTTONDOWN:
                case SelreFen.OS.WM.LBUTTONDBLCLK:
                    break;
                case SelreFen.OS.WM.LBUTTONUP:
                    break;
                case SelreFen.OS.WM.GESTURE:
                    if(IsForwardingClickToParent)
                    {
                        if (Parent != null)
                        {
                            SelreFen.OS.Native.SendMessage(Parent.Handle, msg, wParam, lParam);
                            bSendMsg = true;
                        }
                    }
                    break;
            }

            if (bSendMsg) return IntPtr.Zero;
            else
                return base.DefWndProc(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Releases the scale font before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (scaleTextFont != null)
            {
                scaleTextFont.Dispose();
                scaleTextFont = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}

/*
 * Draws a chart control with named data lines, a left Y axis, an optional right Y axis, an X grid
 * and optional dashed split markers. Callers register data with AddOrUpdateLine and set axis
 * ranges with the Update methods; of the data and axis methods, only Clear requests a repaint.
 * Each paint runs DrawContent into a fresh bitmap. Titles and tick labels go onto the full-size
 * image, while grid, border, data lines and split lines go onto a cache bitmap that is then copied
 * in at the top-left margin. XAxis, YAxisLeft and YAxisRight are read on every paint, so they must
 * be assigned first.
 */
#region USING_DIRECTIVES

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using VALDENOR.Windows.Helper;
using VALDENOR.Resources;

#endregion // USING_DIRECTIVES

namespace VALDENOR.Windows.Controls
{
    public class ucLogChart : ucUserControl
    {
        #region 属性
        private DAxis _yAxisLeft;
        public DAxis YAxisLeft
        {
            get
            {
                return _yAxisLeft;
            }
            set
            {
                _yAxisLeft = value;
            }
        }
        /// <summary>
        /// Returning false keeps the Windows Forms designer from writing this property into
        /// generated code; the other ShouldSerialize methods do the same.
        /// </summary>
        private bool ShouldSerializeYAxisLeft()
        {
            return false;
        }
        private DAxis _yAxisRight;
        public DAxis YAxisRight
        {
            get
            {
                return _yAxisRight;
            }
            set
            {
                _yAxisRight = value;
            }
        }
        private bool ShouldSerializeYAxisRight()
        {
            return false;
        }
        private bool _splitEnable;
        /// <summary>
        /// Holds the copy returned by the last GetSnapshot call.
        /// </summary>
        private Image _tempImage = null;
        /// <summary>
        /// NaN means no offset. Once it holds a value, a tap can switch to relative time, in which
        /// the offset is added to every X tick label.
        /// </summary>
        public double TimeStart = double.NaN;
        private bool _RelativeTime = false;
        
        /// <summary>
        /// Both dictionaries are keyed by name, so adding under an existing name updates that entry
        /// instead of adding one.
        /// </summary>
        private Dictionary<string, DLine> lines = new Dictionary<string, DLine>();
        private Dictionary<string, SplitLine> splitLines = new Dictionary<string, SplitLine>();

        private bool _yAxisRightVisiable = true;
        public bool YAxisRightVisiable
        {
            get
            {
                return _yAxisRightVisiable;
            }
            set
            {
                _yAxisRightVisiable = value;
            }
        }

        /// <summary>
        /// Null until set, and the getter then falls back to the control's ForeColor.
        /// </summary>
        private Color? leftAxisYForeColor = null;
        public Color LeftAxisYForeColor
        {
            get
            {
                return leftAxisYForeColor ?? ForeColor;
            }
            set
            {
                leftAxisYForeColor = value;
            }
        }
        private Color? rightAxisYForeColor = null;
        public Color RightAxisYForeColor
        {
            get
            {
                return rightAxisYForeColor ?? ForeColor;
            }
            set
            {
                rightAxisYForeColor = value;
            }
        }
        private DAxis _xAxis;
        public DAxis XAxis
        {
            get
            {
                return _xAxis;
            }
            set
            {
                _xAxis = value;
            }
        }
        private bool ShouldSerializeXAxis()
        {
            return false;
        }
        /// <summary>
        /// Size of the plotting area: the control size less the margins on each side. DrawContent
        /// maps data into this area and sizes its cache bitmap from it.
        /// </summary>
        public Size GridArea
        {
            get
            {
                return new Size(Width - Margins.Left - Margins.Right, Height - Margins.Top - Margins.Bottom);
            }
        }

        private Pen _gridPen = new Pen(ThemesManager.Theme.LogChartGridClr, 1);
        public Pen GridPen
        {
            get
            {
                return _gridPen;
            }
            set
            {
                _gridPen = value;
            }
        }
        private Pen _borderPen = new Pen(ThemesManager.Theme.LogChartGridClr, 1);
        public Pen BorderPen
        {
            get
            {
                return _borderPen;
            }
            set
            {
                _borderPen = value;
            }
        }

        private Margin _margins = new Margin(50, 25, 50, 25);
        public Margin Margins
        {
            get
            {
                return _margins;
            }

            set
            {
                _margins = value;
            }
        }

        public bool SplitEnable
        {
            get
            {
                return _splitEnable;
            }

            set
            {
                _splitEnable = value;
            }
        }
        #endregion // 属性

        public static bool ShowGaugeTime = false;
        public static DateTime StartTime = DateTime.MinValue;

        #region 构造函数
        public ucLogChart()
        {
            BackColor = ThemesManager.Theme.MainScreenBackColor;

            ForeColor = ThemesManager.Theme.ForeColor;
        }
        #endregion

        #region 方法
        /// <summary>
        /// Renders the same content as a paint into an off-screen bitmap and returns a copy, which
        /// is also kept in _tempImage. The working bitmap is disposed.
        /// </summary>
        public Image GetSnapshot()
        {
            Bitmap b = new Bitmap(Width, Height);
            DrawContent(b);
            _tempImage = new Bitmap(b);
            b.Dispose();
            return _tempImage;
        }
        public void Clear()
        {
            splitLines.Clear();
            lines.Clear();
            Invalidate();
        }
        /// <summary>
        /// Color, width and axis side take effect only when the name is new; for an existing line
        /// only the points are replaced.
        /// </summary>
        public void AddOrUpdateLine(string lineName, Color color, int width, bool isLeftAxis, List<DPoint> points)
        {
            if (lines.ContainsKey(lineName))
                lines[lineName].Update(points);
            else
            {
                lines.Add(lineName, new DLine(lineName, color, width, isLeftAxis));
                lines[lineName].Update(points);
            }
        }
        public void UpdateXAxis(int start, int end)
        {
            XAxis.Lower = start;
            XAxis.Upper = end;
        }
        /// <summary>
        /// Only widens the range. With 0..10, a call with 2 and 15 leaves Lower at 0 and raises
        /// Upper to 15. The Force variants set both bounds as given.
        /// </summary>
        public void UpdateYAxisLeft(double low, double up)
        {
            if (YAxisLeft.Lower > low)
                YAxisLeft.Lower = low;
            if (YAxisLeft.Upper < up)
                YAxisLeft.Upper = up;
        }
        public void ForceUpdateYAxisLeft(double low, double up)
        {
            YAxisLeft.Lower = low;
            YAxisLeft.Upper = up;
        }
        public void UpdateYAxisRight(double low, double up)
        {
            if (YAxisRight.Lower > low)
                YAxisRight.Lower = low;
            if (YAxisRight.Upper < up)
                YAxisRight.Upper = up;
        }
        public void ForceUpdateYAxisRight(double low, double up)
        {
            YAxisRight.Lower = low;
            YAxisRight.Upper = up;
        }
        /// <summary>
        /// x is an offset from XAxis.Lower. DrawContent places the marker at x / XAxis.Scale pixels
        /// into the plot and labels it with Lower + x.
        /// </summary>
        public void AddOrUpdateSplitLine(string splitLineName, double x)
        {
            if (!splitLines.ContainsKey(splitLineName))
                splitLines.Add(splitLineName, new SplitLine(splitLineName, x));
            else
                splitLines[splitLineName].Location = x;
        }
        /// <summary>
        /// Unknown names are ignored.
        /// </summary>
        public void SetLineVisible(string lineName, bool visible)
        {
            if (lines.ContainsKey(lineName))
                lines[lineName].Visible = visible;
        }
        public bool IsContainLine(string lineName)
        {
            return lines.ContainsKey(lineName);
        }
        #endregion // 方法

        #region 重写方法
        /// <summary>
        /// Draws into a new bitmap and copies it to the screen in one step. OnPaintBackground is
        /// left empty, so no separate erase happens; DrawContent clears with BackColor itself.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap b = new Bitmap(Width, Height);
            DrawContent(b);
            e.Graphics.DrawImage(b, 0, 0);
            b.Dispose();
        }
        /// <summary>
        /// Paints the whole chart into a bitmap of the control's size, since label positions come
        /// from Width, Height and Margins. heightText, the height of "10" in the title font, shifts
        /// tick labels up so they centre on or sit above their grid line.
        /// </summary>
        private void DrawContent(Bitmap image)
        {
            Graphics _g = Graphics.FromImage(image);
            _g.Clear(BackColor);

            // 使用的字体
            Font fontTitle =
                new Font("Lucida Sans Unicode", 18, FontStyle.Bold);
            Font fontAxis =
                new Font("Lucida Sans Unicode", 12, FontStyle.Bold);

            // 坐标的高
            int heightText = (int)_g.MeasureString("10", fontTitle).Height;

            // 矩形
            Rectangle rectangle = new Rectangle(Margins.Left, Margins.Top,
                Width - Margins.Left - Margins.Right,
                Height - Margins.Top - Margins.Bottom);

            // 缓存区
            Bitmap _cache = new Bitmap(GridArea.Width + 2, GridArea.Height + 2);
            // The cache has its own coordinates, with 0,0 at the plot's top-left corner. It is two
            // pixels larger than GridArea, so the border drawn at GridArea.Width and
            // GridArea.Height still falls inside it.
            Graphics _gCache = Graphics.FromImage(_cache);

            try
            {
                _gCache.Clear(BackColor);

                // 填充色
                Brush brushFill = new SolidBrush(ForeColor);

                // 坐标格式
                StringFormat formatAxis = new StringFormat();
                formatAxis.Alignment = StringAlignment.Center;

                // 坐标刻度
                #region X axis
                for (int i = 0; i <= XAxis.GridCount - 1; i++)
                {
                    // Draws GridCount vertical grid lines at multiples of GridPixels. Scale is
                    // data units per pixel, so line i is labelled Lower + i × GridPixels × Scale;
                    // with Lower 0, GridPixels 100 and Scale 0.5 the labels read 0, 50, 100 and so
                    // on. Each label box is GridPixels wide and centred on its line.
                    _gCache.DrawLine(GridPen,
                        i * XAxis.GridPixels, rectangle.Bottom,
                        i * XAxis.GridPixels, 0);
                    // In relative time the tick value is offset by TimeStart and the box moves 10
                    // pixels further left.
                    if (_RelativeTime)
                        _g.DrawString(XAxis.Format(XAxis.Lower + i * XAxis.GridPixels * XAxis.Scale + TimeStart, true), 
                            fontAxis, brushFill,
                            new RectangleF(i * XAxis.GridPixels + Margins.Left - XAxis.GridPixels / 2 - 10,
                            Height - Margins.Bottom + 10,
                            XAxis.GridPixels, Margins.Bottom), formatAxis);
                    else
                        _g.DrawString(XAxis.Format(XAxis.Lower + i * XAxis.GridPixels * XAxis.Scale, true), 
                            fontAxis, brushFill,
                            new RectangleF(i * XAxis.GridPixels + Margins.Left - XAxis.GridPixels / 2,
                            Height - Margins.Bottom + 10,
                            XAxis.GridPixels, Margins.Bottom), formatAxis);

                }
                // The right-edge label, at index GridCount, is drawn after the loop because that
                // edge has no grid line of its own; the border supplies it.
                if (_RelativeTime)
                    _g.DrawString(XAxis.Format(XAxis.Lower + XAxis.GridCount * XAxis.GridPixels * XAxis.Scale + TimeStart, true),
                                fontAxis, brushFill,
                                new RectangleF(XAxis.GridCount * XAxis.GridPixels + Margins.Left - XAxis.GridPixels / 2 - 10,
                                Height - Margins.Bottom + 10,
                                XAxis.GridPixels, Margins.Bottom), formatAxis);
                else
                    _g.DrawString(XAxis.Format(XAxis.Lower + XAxis.GridCount * XAxis.GridPixels * XAxis.Scale, true),
                                fontAxis, brushFill,
                                new RectangleF(XAxis.GridCount * XAxis.GridPixels + Margins.Left - XAxis.GridPixels / 2,
                                Height - Margins.Bottom + 10,
                                XAxis.GridPixels, Margins.Bottom), formatAxis);
                #endregion

                #region Y axis left
                formatAxis.Alignment = StringAlignment.Center;
                // Title
                _g.DrawString(YAxisLeft.Title, fontTitle, new SolidBrush(LeftAxisYForeColor),
                    new RectangleF(0, 0, Margins.Left * 2, heightText), formatAxis);
                // Left labels count down from Upper because screen Y grows downward. Far alignment
                // right-justifies each label 5 pixels short of the plot.
                for (int i = 0; i <= YAxisLeft.GridCount - 1; i++)
                {
                    // 坐标
                    formatAxis.Alignment = StringAlignment.Far;

                    _gCache.DrawLine(GridPen,
                        0, i * YAxisLeft.GridPixels,
                        GridArea.Width, i * YAxisLeft.GridPixels);
                    // The top label is not shifted, so it stays inside the control. The others
                    // move up half a text height to centre on their line.
                    if (i == 0)
                        _g.DrawString(YAxisLeft.Format(YAxisLeft.Upper
                            - i * YAxisLeft.GridPixels * YAxisLeft.Scale, false),
                            fontAxis, new SolidBrush(LeftAxisYForeColor),
                            new RectangleF(0,
                            Margins.Top,
                            Margins.Left - 5, YAxisLeft.GridPixels), formatAxis);
                    else
                        _g.DrawString(YAxisLeft.Format(YAxisLeft.Upper
                            - i * YAxisLeft.GridPixels * YAxisLeft.Scale, false),
                            fontAxis, new SolidBrush(LeftAxisYForeColor),
                            new RectangleF(0,
                            i * YAxisLeft.GridPixels + Margins.Top - heightText / 2,
                            Margins.Left - 5, YAxisLeft.GridPixels), formatAxis);
                }
                // The bottom label moves up a full text height so it sits above the bottom border.
                _g.DrawString(YAxisLeft.Format(YAxisLeft.Upper
                    - YAxisLeft.GridCount * YAxisLeft.GridPixels * YAxisLeft.Scale, false),
                    fontAxis, new SolidBrush(LeftAxisYForeColor),
                    new RectangleF(0,
                    YAxisLeft.GridCount * YAxisLeft.GridPixels + Margins.Top - heightText,
                    Margins.Left - 5, YAxisLeft.GridPixels), formatAxis);
                #endregion

                #region Y axis right
                if (YAxisRightVisiable)
                {
                    formatAxis.Alignment = StringAlignment.Center;
                    // Title
                    _g.DrawString(YAxisRight.Title, fontTitle, new SolidBrush(RightAxisYForeColor),
                        new RectangleF(Width - Margins.Right * 2, 0, Margins.Right * 2, heightText), formatAxis);
                    // The right axis draws labels only and reuses the left axis grid. The loop
                    // runs through GridCount, so the bottom label is handled inside it, with the
                    // same top, middle and bottom offsets as the left side.
                    for (int i = 0; i <= YAxisRight.GridCount; i++)
                    {
                        // 坐标
                        formatAxis.Alignment = StringAlignment.Near;

                        // 最后一个坐标向上偏移 
                        if (i == 0)
                            _g.DrawString(YAxisRight.Format(YAxisRight.Upper - i * YAxisRight.GridPixels * YAxisRight.Scale, false),
                                fontAxis, new SolidBrush(RightAxisYForeColor),
                                new RectangleF(Width - Margins.Right + 2,
                                Margins.Top,
                                Margins.Right - 5, YAxisRight.GridPixels), formatAxis);
                        else if (i == YAxisRight.GridCount)
                            _g.DrawString(YAxisRight.Format(YAxisRight.Upper - i * YAxisRight.GridPixels * YAxisRight.Scale, false),
                                fontAxis, new SolidBrush(RightAxisYForeColor),
                                new RectangleF(Width - Margins.Right + 2,
                                i * YAxisRight.GridPixels + Margins.Top - heightText,
                                Margins.Right - 5, YAxisRight.GridPixels), formatAxis);
                        else
                            _g.DrawString(YAxisRight.Format(YAxisRight.Upper - i * YAxisRight.GridPixels * YAxisRight.Scale, false),
                                fontAxis, new SolidBrush(RightAxisYForeColor),
                                new RectangleF(Width - Margins.Right + 2,
                                i * YAxisRight.GridPixels + Margins.Top - heightText / 2,
                                Margins.Right - 5, YAxisRight.GridPixels), formatAxis);
                    }
                }
                #endregion

                // Border
                formatAxis.Alignment = StringAlignment.Center;
                // Frames the plot area in cache coordinates.
                _gCache.DrawLine(BorderPen, 0, GridArea.Height, GridArea.Width, GridArea.Height);
                _gCache.DrawLine(BorderPen, 0, 0, GridArea.Width, 0);
                _gCache.DrawLine(BorderPen, GridArea.Width, GridArea.Height, GridArea.Width, 0);
                _gCache.DrawLine(BorderPen, 0, GridArea.Height, 0, 0);

                // 绘制线
                foreach (DLine dataLine in lines.Values)
                {
                    int start = 0;
                    DLine line = dataLine;
                    if (line.Visible)
                    {
                        // 过长 使用二分查找跳过一些点加快速度
                        List<Point> pointCache = new List<Point>(line.Data.Count);
                        // Relies on Data being sorted by X. When the line reaches past Lower,
                        // start jumps forward by half the remaining span while the midpoint lies
                        // left of Lower. The loop stops at the first midpoint that does not, and
                        // it always ends because the last point lies right of Lower. With 1000
                        // points, where index 500 is left of Lower and index 750 is not, start
                        // stays at 500 and the scan below begins there.
                        if (line.Data.Count > 0 && line.Data.Last().X > XAxis.Lower)
                        {
                            while (line.Data[start + (line.Data.Count - start) / 2].X < XAxis.Lower)
                            {
                                start = start + (line.Data.Count - start) / 2;
                            }
                        }

                        // 将数据转换为屏幕点
                        for (int i = start; i < line.Data.Count; i++)
                        {
                            // A point left of Lower is dropped only if the next one is also left
                            // of it, and a point right of Upper only if the previous one is also
                            // right of it. One point beyond each edge is kept so the line runs to
                            // the border; the overshoot is clipped by the cache bitmap.
                            if (line.Data[i].X < XAxis.Lower && ((i >= line.Data.Count - 1 || line.Data[i + 1].X < XAxis.Lower)))
                                continue;
                            if (line.Data[i].X > XAxis.Upper && ((i < 1 || line.Data[i - 1].X > XAxis.Upper)))
                                continue;
                            // Maps X so that Lower lands on pixel 0. Y is flipped so the line's
                            // own axis Lower lands on the plot's bottom row.
                            int x = (int)((line.Data[i].X - XAxis.Lower) / XAxis.Scale);
                            int y = 0;
                            if (line.IsYAxisLeft)
                                y = GridArea.Height - (int)((line.Data[i].Y - YAxisLeft.Lower) / YAxisLeft.Scale);
                            else
                                y = GridArea.Height - (int)((line.Data[i].Y - YAxisRight.Lower) / YAxisRight.Scale);
                            pointCache.Add(new Point(x, y));
                        }
                        // DrawLines needs at least two points.
                        if (pointCache.Count > 1)
                            _gCache.DrawLines(line.LinePen, pointCache.ToArray());
                    }
                }

                // 绘制分割线
                if (_splitEnable)
                {
                    // A font and a dashed pen are made for each marker. The label box starts at
                    // the marker's x pixel and sits 20 pixels above the plot's top margin.
                    foreach (SplitLine splitLine in splitLines.Values)
                    {
                        Font fontSplitLine = new Font("Lucida Sans Unicode", 10, FontStyle.Regular);
                        Pen splitLinePen = new Pen(Color.Yellow);
                        splitLinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        int lineX = (int)(splitLine.Location / XAxis.Scale);
                        string text = string.Format("{0} {1}", splitLine.Name, XAxis.Format(XAxis.Lower + splitLine.Location, true));
                        _g.DrawString(text, fontSplitLine, brushFill, 
                            new RectangleF(lineX, Margins.Top - 20,
                            Margins.Left * 2, heightText), formatAxis);
                        _gCache.DrawLine(splitLinePen, lineX, GridArea.Height, lineX, 0);
                    }
                }
            }
            finally
            {
                // Releases the cache's Graphics before the cache bitmap is copied onto the main
                // image and disposed.
                if (_gCache != null)
                    _gCache.Dispose();
            }

            // 绘画
            _g.DrawImage(_cache, Margins.Left, Margins.Top);

            _cache.Dispose();
            _g.Dispose();
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
        /// <summary>
        /// Acts only when enabled and not locked. A tap plays the touch sound and, when TimeStart
        /// has been set, flips between absolute and relative X labels.
        /// </summary>
        protected override void OnTap(EventArgs e)
        {
            if (this.Enabled && !Locked)
            {
                Utils.TouchingSound();

                if (!double.IsNaN(TimeStart))
                    _RelativeTime = !_RelativeTime;

                base.OnTap(e);
            }
        }
        #endregion
    }
}

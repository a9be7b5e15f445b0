using System;
using System.Collections.Generic;
using System.Drawing;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// One sample of a chart curve: X (time) and Y (value). DataCollector keeps the peaks of a
    /// series by comparing samples, so the comparison operators order by Y.
    /// </summary>
    public struct DPoint
    {
        public double X;
        public double Y;

        public DPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static bool operator >(DPoint a, DPoint b)
        {
            return a.Y > b.Y;
        }

        public static bool operator <(DPoint a, DPoint b)
        {
            return a.Y < b.Y;
        }
    }

    /// <summary>
    /// A named curve of ucLogChart, drawn with its own pen against the left or right Y axis.
    /// </summary>
    public class DLine
    {
        public DLine(string name, Color color, int width, bool isYAxisLeft)
        {
            Name = name;
            LinePen = new Pen(color, width);
            IsYAxisLeft = isYAxisLeft;
            Visible = true;
            Data = new List<DPoint>();
        }

        public string Name { get; private set; }
        public Pen LinePen { get; private set; }
        public bool IsYAxisLeft { get; private set; }
        public bool Visible { get; set; }
        public List<DPoint> Data { get; private set; }

        /// <summary>
        /// Replaces the points; null leaves the line empty.
        /// </summary>
        public void Update(List<DPoint> points)
        {
            Data = points != null ? new List<DPoint>(points) : new List<DPoint>();
        }
    }

    /// <summary>
    /// A named dashed vertical marker of ucLogChart at X offset Location.
    /// </summary>
    public class SplitLine
    {
        public SplitLine(string name, double location)
        {
            Name = name;
            Location = location;
        }

        public string Name { get; private set; }
        public double Location { get; set; }
    }

    /// <summary>
    /// Space around the grid of ucLogChart, in pixels.
    /// </summary>
    public class Margin
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Margin(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}

using System;

namespace VALDENOR.Windows.Helper
{
    /// <summary>
    /// Point of a touch gesture (pan, tap, double tap, hold) in client coordinates.
    /// </summary>
    public class GestureEventArgs : EventArgs
    {
        public GestureEventArgs(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
    }

    public delegate void GestureEventHandler(object sender, GestureEventArgs e);
}

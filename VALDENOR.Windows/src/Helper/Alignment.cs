namespace VALDENOR.Windows.Helper
{
    /// <summary>
    /// Where text or an image sits in a rectangle. One hex digit per row (Top 0x00F, Middle 0x0F0,
    /// Bottom 0xF00) and one bit per column (Left 1, Center 2, Right 4), as AlignmentHelper reads it.
    /// </summary>
    public enum Alignment : uint
    {
        TopLeft = 0x001,
        TopCenter = 0x002,
        TopRight = 0x004,
        MiddleLeft = 0x010,
        MiddleCenter = 0x020,
        MiddleRight = 0x040,
        BottomLeft = 0x100,
        BottomCenter = 0x200,
        BottomRight = 0x400,
        // Short names for the middle row.
        Left = MiddleLeft,
        Center = MiddleCenter,
        Middle = MiddleCenter,
        // Bottom-left under its other name.
        LeftBottom = BottomLeft,
        // Middle-row names the data logger and snapshot screens use.
        LeftCenter = MiddleLeft,
        RightCenter = MiddleRight,
        VCenter = MiddleCenter,
        DefaultEnum = MiddleCenter,
        // Middle-row names the unit converter and PSV test screens use.
        VCenter_Left = MiddleLeft,
        CenterCenter = MiddleCenter,
        CenterRight = MiddleRight,
    }

    public enum VerticalAlignment
    {
        Top,
        Middle,
        Bottom,
    }
}

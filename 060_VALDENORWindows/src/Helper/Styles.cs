namespace VALDENOR.Windows.Helper
{
    /// <summary>
    /// Where a button's image stands against its text; TextImageRelation.CalculateTextImageRelationRectangle
    /// lays them out.
    /// </summary>
    public enum TextImageRelationStyle
    {
        Overlay,
        ImageBeforeText,
        ImageAboveText,
        TextBeforeImage,
        TextAboveImage,
    }

    /// <summary>
    /// What a list row shows at its tail: the detail arrow (Next), a radio or check mark, or nothing.
    /// </summary>
    public enum ListItemStyle
    {
        None,
        Next,
        Radio,
        Check,
    }

    /// <summary>
    /// The kind of value a text box takes.
    /// </summary>
    public enum TextStyle
    {
        Normal,
        Integer,
        Double,
        IPAddress,
        Password,
    }

    /// <summary>
    /// Which input box a ucTextBox opens: the full keypad or the numeric pad.
    /// </summary>
    public enum BoxStyle
    {
        KeypadBox,
        NumericBox,
    }

    /// <summary>
    /// How ucPictureBox draws its image: plainly, or with a transparent key colour (the default one or KeyColor).
    /// </summary>
    public enum ImageDrawingMode
    {
        Normal,
        DefaultKeyColor,
        SetKeyColor,
    }

    /// <summary>
    /// Position of a tab button in its row, which decides the corners it draws.
    /// </summary>
    public enum TabButtonType
    {
        Left,
        Middle,
        Right,
    }
}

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
        // Other names the screens use for these layouts.
        Default = Overlay,
        ImageAtLeftTextAtRight = ImageBeforeText,
        TILeftTextRight = ImageBeforeText,
        TextLeftImageRight = TextBeforeImage,
        OverlayImageBelowText = Overlay,
        // A label with text only.
        None = Overlay,
        TextAloneWithoutImage = Overlay,
        // Image and text side by side (the PSV test result labels).
        Horinzontal = ImageBeforeText,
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
        // A row of head and tail texts only, which still takes taps (None takes none).
        HeadAndTail,
        // Other names the setting screens use: plain rows, rows that open an editor, selectable rows.
        Normal = None,
        BackAndBorderAndText = None,
        Text = None,
        Setting = Next,
        Edit = Next,
        SelectedIcon = Check,
        // Names the setup screens use: plain and information rows, rows that open an editor, rows picked in delete mode.
        LiquidSimple = None,
        HeadOnlyText = None,
        TextStyle = None,
        Border = None,
        WithIcon35 = None,
        RedButton = None,
        Style1 = None,
        WithTailTextButton = Next,
        Style3 = Check,
        Checked = Check,
        // Names the data logger, snapshot and HART screens use: plain rows, rows picked in delete mode.
        Default = None,
        Custom = None,
        Standard = None,
        UnSelectable = None,
        Bottom = None,
        Blue = None,
        List = None,
        DeleteBtn = Check,
        CheckButton = Check,
        // Names the leak and PSV test screens use: rows that open an editor, result rows, rows picked in delete mode.
        Long = Next,
        OnlyHead = Next,
        Information = None,
        SelectItem = Check,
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
        // Other names the screens use: the MD5 password box, the IP box, signed numbers, whole numbers.
        MD5Password = Password,
        IP = IPAddress,
        NumberAndNegative = Double,
        FullKeyBoardANum = Integer,
        Number = Integer,
        Numeric = Integer,
        Float = Double,
        Decimal = Double,
        // Names the setup screens use: page numbers and counts, percent and time values.
        Style2 = Integer,
        W18_TITLE = Integer,
        INT = Integer,
        Float0 = Double,
        Float1 = Double,
        IsFraction = Double,
        // Names the data logger, snapshot and HART screens use: whole numbers, and decimal (Flowing) numbers.
        Int = Integer,
        Display = Integer,
        HalfSizeText = Integer,
        Flowing = Double,
        // The PSV test's page number box, bounded by HighLimit.
        UpperLimit = Integer,
    }

    /// <summary>
    /// Which input box a ucTextBox opens: the full keypad or the numeric pad.
    /// </summary>
    public enum BoxStyle
    {
        KeypadBox,
        NumericBox,
        // Keypad boxes under other names: one drawn without its border, the unit text box.
        NoBorder = KeypadBox,
        Text = KeypadBox,
    }

    /// <summary>
    /// How ucPictureBox draws its image: plainly, or with a transparent key colour (the default one or KeyColor).
    /// </summary>
    public enum ImageDrawingMode
    {
        Normal,
        DefaultKeyColor,
        SetKeyColor,
        // Drawn with the default transparent key colour.
        TransparentDraw = DefaultKeyColor,
        // The whole image scaled into the box, drawn plainly.
        ZoomXY = Normal,
        Automatic = Normal,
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

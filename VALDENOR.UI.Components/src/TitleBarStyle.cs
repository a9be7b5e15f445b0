/*
 * Lists title bar styles in an enum with no explicit values, so each member takes its declaration
 * position: UP is 0, ControlCenter 1, Down 2, Alone 3 and ArrowBack 4. Adding, removing or
 * reordering members shifts the number of every member after the change, which alters the meaning
 * of any stored or cast integer value.
 */
namespace VALDENOR.UI.Components
{ 
    public enum TitleBarStyle
    {
        /// <summary>
        /// 只显示上半部
        /// </summary>
        UP,

        /// <summary>
        /// 显示中部
        /// </summary>
        ControlCenter,

        /// <summary>
        /// 只显示下半部
        /// </summary>
        Down,

        // Styles the screens also ask for; ucTitleBar shows each of them as the plain title label.
        Alone,
        ArrowBack,
        Back,
        BackLabel,
        BackOnly,
        ByPage,
        Center,
        Close,
        CloseButton,
        CloseModelessFormButton,
        CloudBlue,
        Custom,
        Default,
        DefaultArc,
        F1_Title,
        First,
        Flat,
        FormBackArrow,
        Global,
        Goback,
        Greater,
        HasNavigationBar,
        InfoScreen,
        LeftButton,
        LevelMode,
        LockStyle,
        Modal,
        NoConnectionBar,
        None,
        OnlyBackIcon,
        OnlyCloseButton,
        OnlyText,
        PageNumberShow,
        SpacialIconTitleBarStyle2,
        StatusOnly,
        Style1,
        Style5,
        Task,
        Text,
        TimeAndInfomationIcon,
        Title,
        TitleBarCustomStyleShowTime,
        TitleOnly,
        TitleTextAndControlMenu,
        Transparent,
        UnloadFile,
        View,
        WithBack,
        WithMenu,
        WithoutBackButton,
        WithoutImageAndHourGlass,
        WithoutTime,
        /// <summary>
        /// Lower-case name kept as it stands; enum names are case-sensitive, so it differs from
        /// Small.
        /// </summary>
        small,
    }
}

namespace VALDENOR.UI.Components
{ 
    /// <summary>
    /// Chooses which part of the title bar is shown: top, middle or bottom.
    /// </summary>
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

    }
}

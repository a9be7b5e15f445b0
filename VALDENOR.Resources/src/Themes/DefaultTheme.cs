namespace VALDENOR.Resources.Themes
{
    /// <summary>
    /// Built-in theme named by the THEMENAME constant passed to ThemeResource.
    /// </summary>
    public class DefaultTheme : ThemeResource
    {
        /// <summary>
        /// Name of the theme
        /// </summary>
        public const string THEMENAME = "Default";

        /// <summary>
        /// Constructor
        /// </summary>
        public DefaultTheme() : base(THEMENAME)
        {
        }
    }
}

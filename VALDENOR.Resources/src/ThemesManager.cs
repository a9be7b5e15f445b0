/*
 * Static shortcut to ThemeResourceManager.CurrentThemeResource, so reading Theme may load the
 * theme DLL.
 */
using VALDENOR.Resources.Themes;

namespace VALDENOR.Resources
{
    public class ThemesManager
    {
        public static ThemeResource Theme {
            get {
                return ThemeResourceManager.CurrentThemeResource;
            }
        }
    }
}

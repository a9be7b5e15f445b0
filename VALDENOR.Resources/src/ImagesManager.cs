/*
 * Passes every named image lookup straight to the theme resource manager.
 */
using System.Drawing;

namespace VALDENOR.Resources
{
    public partial class ImagesManager
    {
        internal static Image GetImage(string name)
        {
            return Themes.ThemeResourceManager.GetImage(name);
        }
    }
}

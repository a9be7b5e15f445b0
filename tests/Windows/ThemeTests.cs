using VALDENOR.Resources;
using VALDENOR.Resources.Themes;
using Xunit;

namespace VALDENOR.Tests
{
    public class ThemeTests
    {
        [Fact]
        public void ThemeSwitchLoadsDarkThemeFromItsLibrary()
        {
            ThemeResourceManager.CurrentThemeName = "Light";
            Assert.Equal("Default", ThemesManager.Theme.Name);

            ThemeResourceManager.CurrentThemeName = "Dark";
            ThemeResource theme = ThemesManager.Theme;
            Assert.Equal("Dark", theme.Name);
            Assert.Equal("VALDENOR.Dark", theme.GetType().Assembly.GetName().Name);
            // Pictures come from the theme's library; one it has no file for is the program's
            // placeholder.
            Assert.Equal(800, ImagesManager.Keyboard.FullKeyboard_Uppercase.Width);
            Assert.NotNull(ImagesManager.General.DetailArrow);
        }
    }
}

/*
 * Keeps a map of theme names to thumbnails, lazily builds the current theme object from a DLL next
 * to this assembly, and serves embedded PNG images through a shared cache. The static constructor
 * fills the map that GetThemeNames returns. On first read, CurrentThemeResource builds the DLL
 * path from CurrentThemeName, loads the file and creates its first ThemeResource subclass; if no
 * file exists it uses DefaultTheme instead. Setting a different name disposes the cached theme so
 * the next read rebuilds it. Image lookups form manifest resource names like
 * "AsmName.Images.Name.png" and cache every bitmap that loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Reflection;

namespace VALDENOR.Resources.Themes
{
    public static class ThemeResourceManager
    {
        static Dictionary<string, Image> ThemeAssembleInfoDics;

        static ThemeResourceManager()
        {
            var assembly = Assembly.GetExecutingAssembly();

            ThemeAssembleInfoDics = new Dictionary<string, Image>();
            ThemeAssembleInfoDics["Dark"] = GetImageFromAssembly(assembly, "Images.", "DarkThemeThumbnail");
            ThemeAssembleInfoDics["Light"] = GetImageFromAssembly(assembly, "Images.", "DarkThemeThumbnail");
        }

        #region Theme manager

        static ThemeResource _Theme = null;
        public static ThemeResource CurrentThemeResource {
            get {
                // At design time this never loads anything and returns whatever the setter stored.
                // If the DLL exists but has no ThemeResource subclass, _Theme stays null and the
                // load runs again on every read.
                if (_Theme == null && !IsDesignTime) {
                    //Load from dll
                    string asmFile = GetThemeAssemblyFileName(CurrentThemeName);
                    if (File.Exists(asmFile)) {
                        Assembly asm = Assembly.LoadFrom(asmFile);
                        Type themeType = GetThemeType(asm);
                        _Theme = (themeType != null) ? (ThemeResource)asm.CreateInstance(themeType.FullName) : null;
                    }
                    else {
                        _Theme = new DefaultTheme();
                    }
                }
                return _Theme;
            }
            // Run-time assignments are ignored; only design time can replace the theme directly.
            set {
                if (IsDesignTime) {
                    _Theme = value;
                }
            }
        }

        static string _CurrentThemeName = "Dark";
        public static string CurrentThemeName {
            get { return _CurrentThemeName; }
            set {
                // A null name, or one equal to the current one ignoring case ("dark" vs "Dark"),
                // changes nothing and keeps the loaded theme.
                if (value != null && string.Equals(_CurrentThemeName, value, StringComparison.OrdinalIgnoreCase) == false) {
                    _CurrentThemeName = value;
                    if (_Theme != null) {
                        _Theme.Dispose();
                        _Theme = null;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first subclass in the order GetTypes reports, at any depth of inheritance, and
        /// returns null when none is found.
        /// </summary>
        static Type GetThemeType(Assembly assembly)
        {
            Type parent = typeof(ThemeResource);
            var types = assembly.GetTypes();
            foreach (Type t in types) {
                if (t.IsSubclassOf(parent)) {
                    return t;
                }
            }
            return null;
        }

        public static string GetThemeAssemblyFileName(string themeName)
        {
            var myasm = Assembly.GetExecutingAssembly();
            AssemblyName asmName = myasm.GetName();

            string file = string.Format("{0}.{1}.dll",
                asmName.Name,
                themeName ?? CurrentThemeName);

            // For an assembly named Foo and theme "Dark", this gives "<directory of Foo's
            // CodeBase>\Foo.Dark.dll"; a null themeName falls back to CurrentThemeName.
            return string.Format("{0}\\{1}", Path.GetDirectoryName(new Uri(asmName.CodeBase).LocalPath), file);
        }

        public static string[] GetThemeNames()
        {
            return ThemeAssembleInfoDics.Keys.ToArray();
        }

        public static Bitmap GetImageFromAssembly(Assembly asm, string path, string imageName)
        {
            if (string.IsNullOrEmpty(imageName)) return null;
            // No dot is added after path, so path must end with its own dot, as "Images." does.
            var sb = new StringBuilder(asm.GetName().Name);
            sb.Append(".");
            if (!string.IsNullOrEmpty(path)) {
                sb.Append(path);
            }
            sb.Append(imageName);
            sb.Append(".png");

            // A missing resource yields a null stream and so null; any exception while reading,
            // such as invalid image data, is swallowed and also yields null.
            try {
                Bitmap image = null;
                using (Stream s = asm.GetManifestResourceStream(sb.ToString())) {
                    if (s != null) {
                        image = new Bitmap(s);
                        s.Close();
                    }
                }
                return image;
            }
            catch { }
            return null;
        }

        #endregion Theme manager

        #region ImageManager
        
        /// <summary>
        /// Keyed by image name alone, so the same name asked from two assemblies returns whichever
        /// was loaded first. Failed loads are not stored and are retried on each call.
        /// </summary>
        static Dictionary<string, Bitmap> table = new Dictionary<string, Bitmap>(60);

        /// <summary>
        /// Clear all cached images
        /// </summary>
        public static void ClearCachedData()
        {
            table.Clear();
        }

        static Image _NotFoundImage = null;
        static Image NotFoundImage
        {
            get
            {
                // If the placeholder resource itself is missing, this stays null and the load is
                // tried again on each access.
                if (_NotFoundImage == null)
                {
                    _NotFoundImage = GetImageFromAssembly(Assembly.GetExecutingAssembly(), "Images.", "ImageNotFound");
                }
                return _NotFoundImage;
            }
        }

        static Image GetBufferedImage(Assembly assembly, string imageName)
        {
            if (string.IsNullOrEmpty(imageName)) return null;
            Bitmap bitmap = null;
            if (table.ContainsKey(imageName) == false)
            {
                bitmap = GetImageFromAssembly(assembly, "Images.", imageName);
                if (bitmap != null) table[imageName] = bitmap;
            }
            else
            {
                bitmap = table[imageName];
            }
            // A name with no image gets the placeholder instead of null; only a null or empty name
            // returns null.
            return (bitmap != null) ? bitmap : NotFoundImage;
        }

        #region ImageManager

        /// <summary>
        /// Get image from a specificly assembly; then put it into dictionary as cache.
        /// </summary>
        /// <param name="assembly">Assembly</param>
        /// <param name="imageName">ImageName, not including extension name.</param>
        /// <returns>an image</returns>
        public static Image GetImage(Assembly assembly, string imageName)
        {
            return GetBufferedImage(assembly, imageName);
        }

        /// <summary>
        /// Get image from the imagenames of current theme; then put it into dictionary as cache.
        /// </summary>
        /// <param name="imageName">ImageName, not including extension name.</param>
        /// <returns>an image</returns>
        public static Image GetImage(string imageName)
        {
            // Reading CurrentThemeResource here may trigger the theme DLL load; the image comes
            // from the theme object, not from the cache above.
            if (CurrentThemeResource != null)
                return CurrentThemeResource.GetImage(imageName);
            return null;
        }

        #endregion ImageManager

        #endregion ImageManager

        #region Utilities

        public static bool IsDesignTime {
            get {
                // The device's framework is not the desktop one, so the desktop mscorlib
                // (token B77A5C561934E089) meant a designer; now the program itself runs on it.
                return SelreFen.OS.Utility.IsDesignTime;
            }
        }

        #endregion Utilities
    }
}

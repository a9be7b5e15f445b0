using System.IO;
using System.Reflection;
using SelreFen.Resources.Strings;

namespace VALDENOR.Resources
{
    /// <summary>
    /// StringsManager class is used for getting correponding string with localization.
    /// </summary>
    public class StringsManager
    {
        /// <summary>
        /// Get a string of current string resource by the name of string name.
        /// </summary>
        /// <param name="name">the name of string resource</param>
        /// <returns>String | null</returns>
        public static string GetString(string name)
        {
            return StrResMgr.GetString(name);
        }

        /// <summary>
        /// Set current string resource by the name of language name.
        /// </summary>
        /// <param name="langName">the name of language</param>
        public static void SetCurrentLanguage(string langName)
        {
            StrResMgr.SetCurrentLanguage(langName);
        }

        /// <summary>
        /// Get current string resource.
        /// </summary>
        /// <returns></returns>
        public static StringResource GetCurrentStringResource()
        {
            return StrResMgr.CurrentStringResource;
        }

        /// <summary>
        /// Load string resource information. 
        /// It just load common items(name, language).
        /// </summary>
        /// <param name="langName">the name of langauge</param>
        /// <returns></returns>
        public static StringResource LoadStringResourceInfo(string langName)
        {
            // Returns only common items such as name and language, not the full string set.
            return StrResMgr.LoadStringResourceInfo(langName);
        }

        public static bool IsSimplifiedChinese
        {
            get
            {
                // With no current resource this returns false rather than throwing. The comparison
                // is ordinal and ignores case, so "ZH-cn" also counts as Simplified Chinese.
                return (StrResMgr.CurrentStringResource != null) ?
                    string.Equals("zh-CN", StrResMgr.CurrentStringResource.LangName, System.StringComparison.OrdinalIgnoreCase) : false;
            }
        }
        #region Private
        /// <summary>
        /// The language folder is "lang" beside the executing assembly's CodeBase directory. It is
        /// fixed once, when the class is first used.
        /// </summary>
        public static readonly string LangRootPath =
            string.Format("{0}\\lang", Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath));
        
        /// <summary>
        /// This must stay below LangRootPath, because static fields initialize in textual order; if
        /// it came first, the manager would be built with a null root path.
        /// </summary>
        private static readonly StringResourceManager StrResMgr = new StringResourceManager(LangRootPath);
        #endregion
    }
}

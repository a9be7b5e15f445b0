using System;
using System.IO;

namespace SelreFen.Resources.Strings
{
    /// <summary>
    /// Keeps the current language's strings. The language files lie in the root folder, one per
    /// language, named after the culture: "en-US.xml".
    /// </summary>
    public class StringResourceManager
    {
        private readonly string _rootPath;
        private StringResource _current;

        /// <summary>
        /// rootPath may come as an assembly CodeBase folder ("file:" prefix) and with either kind
        /// of separator.
        /// </summary>
        public StringResourceManager(string rootPath)
        {
            string path = rootPath ?? string.Empty;
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(5).TrimStart('/', '\\');
                // "C:\..." stays a drive path; anything else is rooted at "/".
                if (!(path.Length > 1 && path[1] == ':'))
                    path = Path.DirectorySeparatorChar + path;
            }
            _rootPath = path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        public StringResource CurrentStringResource
        {
            get { return _current; }
        }

        /// <summary>
        /// The current language's text for name; null when there is none.
        /// </summary>
        public string GetString(string name)
        {
            StringResource current = _current;
            return current != null ? current.GetString(name) : null;
        }

        /// <summary>
        /// The language whose file ships with the program.
        /// </summary>
        private const string ShippedLanguage = "en-US";

        /// <summary>
        /// Loads the language's file and makes it current. A language without a file gets the
        /// shipped language's file; when a file cannot be read, the current language stays.
        /// </summary>
        public void SetCurrentLanguage(string langName)
        {
            try
            {
                string fileName = GetFileName(langName);
                if (!File.Exists(fileName))
                    fileName = GetFileName(ShippedLanguage);
                if (File.Exists(fileName))
                    _current = StringResource.Load(fileName, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads only the culture of a language's file; null when it is missing or unreadable.
        /// </summary>
        public StringResource LoadStringResourceInfo(string langName)
        {
            try
            {
                string fileName = GetFileName(langName);
                return File.Exists(fileName) ? StringResource.Load(fileName, true) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string GetFileName(string langName)
        {
            return Path.Combine(_rootPath, langName + ".xml");
        }
    }
}

/*
 * Holds one file action: a path, a FileOptionMode saying what to do with it, and SNListName and
 * Category strings. Every property is a plain get/set over its backing field, with no checks.
 */
using SelreFen.Conversion;

namespace App.Updater
{
    public struct FileOption
    {
        private string _Path;
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        /// <summary>
        /// As a struct field, Mode is None (0) until it is set.
        /// </summary>
        private FileOptionMode _Mode;
        public FileOptionMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        private string _SNListName;
        public string SNListName
        {
            get { return _SNListName; }
            set { _SNListName = value; }
        }

        private string _Category;
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        
    }
}

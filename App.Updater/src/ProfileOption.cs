/*
 * Holds one profile write request as a mutable value type whose properties pass straight through
 * to private fields with no checks, so a default instance has null strings and OverWrite false.
 */
using SelreFen.Conversion;

namespace App.Updater
{
    /// <summary>
    /// One profile entry to write: Path, Section and Key locate it, Value is written, OverWrite
    /// decides whether an existing value is replaced.
    /// </summary>
    public struct ProfileOption
    {
        /// <summary>
        /// Assigning or passing the struct copies every field, so setting a property on a copy
        /// leaves the original unchanged.
        /// </summary>
        private string _Path;
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        private string _Section;
        public string Section
        {
            get { return _Section; }
            set { _Section = value; }
        }

        private string _Key;
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        /// <summary>
        /// Value is stored as a string whatever the target entry holds.
        /// </summary>
        private string _Value;
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private bool _OverWrite;
        public bool OverWrite
        {
            get { return _OverWrite; }
            set { _OverWrite = value; }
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

/*
 * Keeps a most-recent-first list of unit strings the user typed, shared through one lazily created
 * instance. The list is read once from its file when the instance is built, changed in memory by
 * Insert, and written back only when Save is called.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VALDENOR.Core
{
    /// <summary>
    /// 用户输入过的文字单位，最近的在前，最多 MAX_COUNT 个；存于 Profiles\Config\StringUnits，每行一个。
    /// </summary>
    public class StringUnits
    {
        public const int MAX_COUNT = 20;

        private static object locker = new object();
        private static StringUnits _Entity = null;
        public static StringUnits Entity
        {
            get
            {
                if (_Entity == null)
                {
                    // Double-checked so only one instance is built even when several threads ask
                    // at once; Insert and Save lock the same object.
                    lock (locker)
                    {
                        if (_Entity == null)
                            _Entity = new StringUnits();
                    }
                }
                return _Entity;
            }
        }

        private readonly string _fileName = string.Format(@"{0}\StringUnits", FilePath.Profiles_Config);
        private List<string> _units = new List<string>();

        public List<string> Units
        {
            get { return _units; }
        }

        private StringUnits()
        {
            // A missing or unreadable file leaves the list empty instead of failing construction.
            try
            {
                if (File.Exists(_fileName))
                {
                    foreach (string line in File.ReadAllLines(_fileName, Encoding.UTF8))
                    {
                        string unit = line.Trim();
                        // Lines are trimmed, blank lines and repeats are skipped, and only the
                        // first MAX_COUNT are kept, so the file order becomes the recency order.
                        if (unit.Length > 0 && !_units.Contains(unit) && _units.Count < MAX_COUNT)
                            _units.Add(unit);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 放到最前；已有的同名单位移到最前，超出 MAX_COUNT 的最旧单位丢弃。
        /// </summary>
        public void Insert(string unit)
        {
            if (string.IsNullOrEmpty(unit))
                return;
            lock (locker)
            {
                // Removing first moves an existing unit to the front without a duplicate: [a,b,c]
                // with b becomes [b,a,c].
                _units.Remove(unit);
                _units.Insert(0, unit);
                if (_units.Count > MAX_COUNT)
                    _units.RemoveRange(MAX_COUNT, _units.Count - MAX_COUNT);
            }
        }

        public bool Save()
        {
            lock (locker)
            {
                try
                {
                    string dir = Path.GetDirectoryName(_fileName);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    // Writes UTF-8 without a byte order mark, one unit per line, so the next load
                    // reads back the same order.
                    File.WriteAllLines(_fileName, _units.ToArray(), new UTF8Encoding(false));
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}

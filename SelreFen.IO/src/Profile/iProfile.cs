using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;

namespace SelreFen.IO.Profile
{
    /// <summary>
    /// A settings file in INI form, read and written key by key:
    ///   [Section]
    ///   Key=Value
    /// Section and key names match without regard to case; lines that are neither (comments, blank
    /// lines) are kept as they are. Every call reads the file anew and every write rewrites it, so
    /// several instances on one file always see each other's values. A missing file or key gives
    /// the caller's default.
    /// </summary>
    public class iProfile
    {
        private static readonly object fileLock = new object();
        private readonly string _fileName;

        public iProfile(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// The value of the key, or an empty string when the file, section or key is missing.
        /// </summary>
        public string GetValue(string section, string key)
        {
            return GetValue(section, key, string.Empty);
        }

        public string GetValue(string section, string key, string defaultValue)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines();
                int index = FindKey(lines, section, key);
                return index < 0 ? defaultValue : ValueOf(lines[index]);
            }
        }

        /// <summary>
        /// Writes the value (its ToString, empty for null) under the key, adding the section and
        /// key where they are missing and the file and its folder where they do not exist yet.
        /// Returns false when the file cannot be written.
        /// </summary>
        public bool SetValue(string section, string key, object value)
        {
            Dictionary<KeyValuePair<string, string>, string> values = new Dictionary<KeyValuePair<string, string>, string>();
            values[new KeyValuePair<string, string>(section, key)] = value == null ? string.Empty : Convert.ToString(value);
            return SetValues(values);
        }

        /// <summary>
        /// Reads every property of this object marked iProfileBinding from the section named after
        /// its class; a property whose key is missing keeps its value.
        /// </summary>
        public void Load()
        {
            Load(this, this);
        }

        /// <summary>
        /// Writes every property of this object marked iProfileBinding to the section named after
        /// its class.
        /// </summary>
        public void Save()
        {
            Save(this, this);
        }

        /// <summary>
        /// Reads the bound properties of target (iProfileKeyAttribute: its Section and Key;
        /// iProfileBinding: class name and property name) from profile. Missing keys and values
        /// that cannot be converted leave the property as it is.
        /// </summary>
        public static void Load(iProfile profile, object target)
        {
            if (profile == null || target == null)
                return;
            List<string> lines;
            lock (fileLock)
            {
                lines = profile.ReadLines();
            }
            foreach (Binding binding in GetBindings(target))
            {
                int index = FindKey(lines, binding.Section, binding.Key);
                if (index < 0)
                    continue;
                try
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(binding.Property.PropertyType);
                    binding.Property.SetValue(target, converter.ConvertFromInvariantString(ValueOf(lines[index])), null);
                }
                catch (Exception)
                {
                    // A value that does not fit the property's type leaves the default in place.
                }
            }
        }

        /// <summary>
        /// Writes all bound properties of target to profile in one rewrite of the file.
        /// </summary>
        public static bool Save(iProfile profile, object target)
        {
            if (profile == null || target == null)
                return false;
            Dictionary<KeyValuePair<string, string>, string> values = new Dictionary<KeyValuePair<string, string>, string>();
            foreach (Binding binding in GetBindings(target))
            {
                object value = binding.Property.GetValue(target, null);
                TypeConverter converter = TypeDescriptor.GetConverter(binding.Property.PropertyType);
                values[new KeyValuePair<string, string>(binding.Section, binding.Key)] =
                    value == null ? string.Empty : converter.ConvertToInvariantString(value);
            }
            return profile.SetValues(values);
        }

        /// <summary>
        /// Reads Key from a "Key1=Value1;Key2=Value2" string such as a program's start arguments.
        /// The key matches without regard to case; a missing key gives an empty string.
        /// </summary>
        public static string GetValueFrom(string text, string key)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(key))
                return string.Empty;
            foreach (string pair in text.Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && string.Equals(pair.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return pair.Substring(eq + 1).Trim();
            }
            return string.Empty;
        }

        #region Private

        private class Binding
        {
            public PropertyInfo Property;
            public string Section;
            public string Key;
        }

        private static List<Binding> GetBindings(object target)
        {
            List<Binding> bindings = new List<Binding>();
            Type type = target.GetType();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0)
                    continue;
                iProfileKeyAttribute attribute = (iProfileKeyAttribute)Attribute.GetCustomAttribute(property, typeof(iProfileKeyAttribute), true);
                if (attribute != null)
                {
                    bindings.Add(new Binding
                    {
                        Property = property,
                        Section = string.IsNullOrEmpty(attribute.Section) ? type.Name : attribute.Section,
                        Key = string.IsNullOrEmpty(attribute.Key) ? property.Name : attribute.Key
                    });
                }
                else if (Attribute.IsDefined(property, typeof(iProfileBindingAttribute), true))
                {
                    bindings.Add(new Binding { Property = property, Section = type.Name, Key = property.Name });
                }
            }
            return bindings;
        }

        private List<string> ReadLines()
        {
            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(_fileName) && File.Exists(_fileName))
            {
                lines.AddRange(File.ReadAllLines(_fileName, Encoding.UTF8));
            }
            return lines;
        }

        private bool SetValues(Dictionary<KeyValuePair<string, string>, string> values)
        {
            lock (fileLock)
            {
                try
                {
                    List<string> lines = ReadLines();
                    foreach (KeyValuePair<KeyValuePair<string, string>, string> item in values)
                    {
                        string section = item.Key.Key;
                        string key = item.Key.Value;
                        string line = string.Format("{0}={1}", key, item.Value);
                        int index = FindKey(lines, section, key);
                        if (index >= 0)
                        {
                            lines[index] = line;
                            continue;
                        }
                        int sectionIndex = FindSection(lines, section);
                        if (sectionIndex < 0)
                        {
                            lines.Add(string.Format("[{0}]", section));
                            lines.Add(line);
                        }
                        else
                        {
                            // After the section's last key, before any blank lines that end it.
                            int end = SectionEnd(lines, sectionIndex);
                            while (end > sectionIndex + 1 && lines[end - 1].Trim().Length == 0)
                                end--;
                            lines.Insert(end, line);
                        }
                    }
                    string folder = Path.GetDirectoryName(_fileName);
                    if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                        Directory.CreateDirectory(folder);
                    File.WriteAllLines(_fileName, lines.ToArray(), new UTF8Encoding(false));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private static string SectionName(string line)
        {
            string trimmed = line.Trim();
            if (trimmed.Length >= 2 && trimmed[0] == '[' && trimmed[trimmed.Length - 1] == ']')
                return trimmed.Substring(1, trimmed.Length - 2).Trim();
            return null;
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (string.Equals(SectionName(lines[i]), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static int SectionEnd(List<string> lines, int sectionIndex)
        {
            int i = sectionIndex + 1;
            while (i < lines.Count && SectionName(lines[i]) == null)
                i++;
            return i;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int sectionIndex = FindSection(lines, section);
            if (sectionIndex < 0 || key == null)
                return -1;
            int end = SectionEnd(lines, sectionIndex);
            for (int i = sectionIndex + 1; i < end; i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), key.Trim(), StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static string ValueOf(string line)
        {
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        #endregion
    }
}

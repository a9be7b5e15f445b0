using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SelreFen.Resources.Strings
{
    /// <summary>
    /// One language file: &lt;StringResource Name="English" LangName="en-US"&gt; holding
    /// &lt;String Name="key"&gt;text&lt;/String&gt; entries.
    /// </summary>
    public class StringResource
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>The culture name, e.g. "en-US".</summary>
        public string LangName { get; private set; }

        /// <summary>
        /// The text of the entry, or null when the file has no entry of that name.
        /// </summary>
        public string GetString(string name)
        {
            string value;
            return name != null && _strings.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Reads the file; with infoOnly only LangName is read.
        /// </summary>
        internal static StringResource Load(string fileName, bool infoOnly)
        {
            StringResource resource = new StringResource();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = XmlReader.Create(fileName, settings))
            {
                reader.MoveToContent();
                resource.LangName = reader.GetAttribute("LangName") ?? Path.GetFileNameWithoutExtension(fileName);
                if (infoOnly)
                    return resource;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "String")
                    {
                        string name = reader.GetAttribute("Name");
                        string text = reader.IsEmptyElement ? string.Empty : reader.ReadString();
                        if (name != null)
                            resource._strings[name] = text;
                    }
                }
            }
            return resource;
        }
    }
}

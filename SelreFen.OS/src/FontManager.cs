using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace SelreFen.OS
{
    /// <summary>
    /// System fonts: loading font files, the font links (a face falls back to another font file for
    /// characters it lacks) and ClearType, all kept in the registry as the system reads them.
    /// </summary>
    public static class FontManager
    {
        private const string FontLinkKey = @"SOFTWARE\Microsoft\FontLink";
        private const string SystemLinkKey = @"SOFTWARE\Microsoft\FontLink\SystemLink";
        private const string ClearTypeKey = @"System\GDI\ClearType";

        /// <summary> True when the system already links fonts on its own (FontLinkMethods set). </summary>
        public static bool FontLinkMethodsEnabled
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(FontLinkKey))
                {
                    if (key == null) return false;
                    object value = key.GetValue("FontLinkMethods");
                    return value != null && Convert.ToInt32(value) != 0;
                }
            }
        }

        /// <summary> Writes one link per face: face name -> "font file,face". </summary>
        public static void SetRegFontLink(Dictionary<string, string> links)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SystemLinkKey))
            {
                foreach (KeyValuePair<string, string> link in links)
                    key.SetValue(link.Key, new string[] { link.Value }, RegistryValueKind.MultiString);
            }
        }

        /// <summary> Loads every font file (.ttf, .ttc, .fon) of the folder; returns how many loaded. </summary>
        public static int AddFontResources(string folder)
        {
            int count = 0;
            if (!Directory.Exists(folder)) return count;
            foreach (string file in Directory.GetFiles(folder))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext != ".ttf" && ext != ".ttc" && ext != ".fon") continue;
                if (Native.AddFontResource(file) != 0) count++;
            }
            return count;
        }

        public static bool ClearTypeEnabled
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ClearTypeKey))
                {
                    return key != null;
                }
            }
            set
            {
                if (value)
                    Registry.LocalMachine.CreateSubKey(ClearTypeKey).Close();
                else
                    Registry.LocalMachine.DeleteSubKeyTree(ClearTypeKey, false);
            }
        }
    }
}

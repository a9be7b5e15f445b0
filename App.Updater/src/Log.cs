/*
 * Appends timestamped tag/text lines to a daily text file under a Log folder, through one shared
 * instance created on first use. Initial swaps in an instance rooted at a given directory.
 * WriteLine calls made before Initial go to the default file beside the running assembly.
 */
using System;
using System.Windows.Forms;
using SelreFen.IO.Profile;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using System.Resources;
using System.Reflection;
using SelreFen.JSON;
using System.IO;
namespace App.Updater
{
    public class Log
    {
        private static Log entity = null;
        public static Log Entity
        {
            get
            {
                if (entity == null)
                    entity = new Log();
                return entity;
            }
            set { entity = value; }
        }
        /// <summary>
        /// The default target is Log\&lt;local date as yyyy-MM-dd&gt;.txt in the folder of the
        /// executing assembly's code base.
        /// </summary>
        public Log()
            :this(string.Format("{0}\\Log\\{1}.txt", Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), DateTime.Now.ToString("yyyy-MM-dd")))
        {
            
        }

        string _fileName = string.Empty;

        public Log(string fileName)
        {
            // Creates the Log folder beside the executing assembly, whatever folder fileName
            // itself names.
            if (!Directory.Exists(string.Format("{0}\\Log", Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath))))
            {
                Directory.CreateDirectory(string.Format("{0}\\Log", Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath)));
            }
            _fileName = fileName;
        }

        public Log(string directory, string fileName)
        {
            if (!Directory.Exists(string.Format("{0}\\Log", directory)))
            {
                Directory.CreateDirectory(string.Format("{0}\\Log", directory));
            }
            // A null, empty or all-whitespace name falls back to the UTC date as yyyy-MM-dd.txt.
            // Otherwise the name is used as given: with directory X and name a.txt, the path is
            // X\Log\a.txt.
            if (fileName != null && fileName.Trim() != string.Empty)
            {
                _fileName = string.Format("{0}\\Log\\{1}", directory, fileName);
            }
            else
            {
                _fileName = string.Format("{0}\\Log\\{1}.txt", directory, DateTime.UtcNow.ToString("yyyy-MM-dd"));
            }
        }

        public void WriteLine2(string tag, string text)
        {
            try
            {
                // The file is opened in append mode and closed for every line, and any failure is
                // caught and dropped, so WriteLine2 never throws to its callers.
                StreamWriter writer = new StreamWriter(_fileName, true);
                writer.WriteLine(string.Format("{0}      {1}   {2}", DateTime.UtcNow.ToString("HH:mm:ss"), tag, text));
                writer.Close();
            }
            catch
            {
 
            }
        }

        public static void Initial(string Path)
        {
            Entity = new Log(Path, null);
        }

        public static void WriteLine(string tag, string text)
        {
            Entity.WriteLine2(tag, text);
        }
    }
}

using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace SelreFen.IO.Zip
{
    /// <summary>
    /// Unpacks update packages (zip files, plain or password protected) through SharpZipLib.
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// Extracts every entry of zipFile under targetPath. Returns false when the package cannot
        /// be read or an entry cannot be written (for example with a wrong password).
        /// </summary>
        public bool Extract(string zipFile, string password, string targetPath)
        {
            return Extract(zipFile, password, targetPath, null);
        }

        /// <summary>
        /// Extracts only the entries inside the package folder folderPath (e.g.
        /// "\app.ddlibraryupdater\"), keeping their place in the package under targetPath. A null
        /// or empty folderPath extracts everything.
        /// </summary>
        public bool Extract(string zipFile, string password, string targetPath, string folderPath)
        {
            string folder = string.IsNullOrEmpty(folderPath) ? string.Empty : folderPath.Replace('\\', '/').Trim('/') + "/";
            string root = targetPath;
            try
            {
                using (ZipFile zip = new ZipFile(zipFile))
                {
                    if (!string.IsNullOrEmpty(password))
                        zip.Password = password;
                    foreach (ZipEntry entry in zip)
                    {
                        string name = entry.Name.Replace('\\', '/');
                        if (folder.Length > 0 && !name.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                            continue;
                        string destination = Path.Combine(root, name.Replace('/', Path.DirectorySeparatorChar));
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(destination);
                            continue;
                        }
                        if (!entry.IsFile)
                            continue;
                        Directory.CreateDirectory(Path.GetDirectoryName(destination));
                        using (Stream input = zip.GetInputStream(entry))
                        using (FileStream output = File.Create(destination))
                        {
                            input.CopyTo(output);
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

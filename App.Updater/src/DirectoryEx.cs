using System.IO; 
namespace App.Updater
{
    public class DirectoryEx
    {
        public static void Copy(string sourcePath, string destPath)
        {
            // Appends a trailing separator so names can be joined by plain concatenation; an empty
            // destPath throws here.
            if (destPath[destPath.Length - 1] != Path.DirectorySeparatorChar) destPath += Path.DirectorySeparatorChar;
            if (!Directory.Exists(destPath)) Directory.CreateDirectory(destPath);
            string[] fileSystemEntryList = Directory.GetFileSystemEntries(sourcePath);
            foreach (string fileSystemEntry in fileSystemEntryList)
            {
                // Subfolders recurse, so the whole tree is mirrored under destPath.
                if (Directory.Exists(fileSystemEntry))
                    Copy(fileSystemEntry, destPath + Path.GetFileName(fileSystemEntry));
                else
                {
                    // A file that cannot be copied ends the copy with its exception, so the
                    // caller does not take a partial copy for a completed one.
                    try
                    {
                        FileInfo file = new FileInfo(destPath + Path.GetFileName(fileSystemEntry));
                        // Clears read-only on an existing target file before copying over it.
                        if (file.Exists && (file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            file.Attributes = file.Attributes & ~FileAttributes.ReadOnly;
                        File.Copy(fileSystemEntry, destPath + Path.GetFileName(fileSystemEntry), true);
                         
                    }
                    catch (System.Exception ex)
                    {
                        Log.WriteLine("Program", "Copy File Exception:" + ex.Message);
                        throw;
                    }
                }
            }
        }
    }
}

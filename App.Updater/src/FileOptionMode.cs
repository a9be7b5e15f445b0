/*
 * Copy and delete actions for files and directories; the relative-path copy variants start at 11.
 */
namespace App.Updater
{
    public enum FileOptionMode
    {
        None = 0,
        CopyFile = 1,
        CopyDirectory = 2,
        DeleteFile = 3,
        DeleteDirectory = 4,
        CopyFileRelativePath = 11,
        CopyDirectoryRelativePath = 12,
    }
}

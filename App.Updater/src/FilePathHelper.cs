namespace App.Updater
{
    /// <summary>
    /// These are path pieces to be combined by callers. Only FlashDisk starts with a backslash. For
    /// example, UpdateLogIni is "UpdateLog\UpdateLog.ini" and Boot_Data is
    /// "FlashDisk\VALDENOR\boot.data".
    /// </summary>
    public class FilePathHelper
    {
        public static readonly string FlashDisk = string.Format("{0}", "\\FlashDisk");
        public static readonly string Boot_Dll = string.Format("{0}\\{1}", "FlashDisk", "VALDENOR\\boot.dll");
        public static readonly string Boot_Data = string.Format("{0}\\{1}", "FlashDisk", "VALDENOR\\boot.data");
        public static readonly string AppMainFormText = "VALDENOR";
        public static readonly string AppExe = "VALDENOR.EXE";
        public static readonly string UpdateLog = "UpdateLog";
        public static readonly string UpdateLogIni = string.Format("{0}\\{1}", UpdateLog, "UpdateLog.ini");
        public static readonly string StartupPath = "FlashDisk\\StartUp";
        public static readonly string LogoPath = "Logo";
        public static readonly string AppHostProfile = "Profiles\\VALDENOR.Host";
        public static readonly string AppConfigProfile = "Profiles\\VALDENOR.Configuration.Host";
        public static readonly string ServiceApp = "Application";
    }
}

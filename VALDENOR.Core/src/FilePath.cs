/*
 * Builds a fixed table of directory and file paths as static strings. Most are composed from a
 * parent entry with string.Format, so each tree is rooted in one field: flash storage under Root,
 * the SD card, the USB disk and the startup folder. Other code reads these fields, and nothing
 * here touches the file system. Static initializers run once, in textual order, the first time the
 * class is used.
 */
using SelreFen.OS;

namespace VALDENOR.Core
{
    public class FilePath
    {
        /// <summary>
        /// Root has no leading backslash, so every path derived from it is relative, such as System
        /// as "FlashDisk\VALDENOR\system". SDCard, UDisk, StartUpLink and ExtractPath start with a
        /// backslash.
        /// </summary>
        public static readonly string Root = @"FlashDisk\VALDENOR";
        public static readonly string StartUpLink = @"\FlashDisk\StartUp\P22.lnk";
        /// <summary>
        /// Each derived field must stay below the field it formats from. A static field read before
        /// its initializer has run is still null, and string.Format renders null as empty, so
        /// moving Font above System would give just "\Fonts".
        /// </summary>
        public static readonly string System = string.Format(@"{0}\system", Root);
        public static readonly string UserData = string.Format(@"{0}\userdata", Root);

        public static readonly string Boot_A = string.Format(@"{0}\boot_a", Root);
        public static readonly string Boot_B = string.Format(@"{0}\boot_b", Root);

        public static readonly string Font = string.Format(@"{0}\Fonts", System);
        public static readonly string Waves = string.Format(@"{0}\Waves", System);
        public static readonly string Drivers = string.Format(@"{0}\Drivers", System);
        public static readonly string IME = string.Format(@"{0}\IME", System);

        public static readonly string Profiles = string.Format(@"{0}\Profiles", UserData);
        public static readonly string Profiles_Config = string.Format(@"{0}\Config", Profiles);
        public static readonly string Profiles_Diagnosis = string.Format(@"{0}\Diagnosis", Profiles);
        public static readonly string Profiles_Task = string.Format(@"{0}\Task", Profiles);
        public static readonly string Profiles_QuickTest = string.Format(@"{0}\QuickTest", Profiles);
        public static readonly string Profiles_QuickTestTemp = string.Format(@"{0}\QuickTestTemp", Profiles);
        /// <summary>
        /// Uses a forward slash and no base path, unlike the other entries, and no field here is
        /// built from it.
        /// </summary>
        public static readonly string CsvTempDirectory = "/csvTemp";
        public static readonly string Log = string.Format(@"{0}\Log", UserData);
        public static readonly string UpdateLog = string.Format(@"{0}\UpdateLog", UserData);

        /// <summary>
        /// Utility.StartupPath is read once, at class initialization, so these two paths do not
        /// follow later changes to it.
        /// </summary>
        public static readonly string Lang = string.Format(@"{0}\Lang", Utility.StartupPath);
        public static readonly string Apps = string.Format(@"{0}\Apps", Utility.StartupPath);

        public static readonly string SDCard = @"\SD Card";
        public static readonly string DataManagement = string.Format(@"{0}\DataManagement", SDCard);
        public static readonly string Snapshots = string.Format(@"{0}\Snapshots", DataManagement);
        public static readonly string DataLogger = string.Format(@"{0}\DataLogger", DataManagement);
        public static readonly string LeakTest = string.Format(@"{0}\LeakTest", DataManagement);
        public static readonly string SafetyValveTest = string.Format(@"{0}\SafetyValveTest", DataManagement);
        public static readonly string HighSpeedRecorder = string.Format(@"{0}\HighSpeedRecorder", DataManagement);
        public static readonly string ExportTemp = string.Format(@"{0}\ExportTemp", DataManagement);

        public static readonly string RemoteUpdate = string.Format(@"{0}\Update", SDCard);
        public static readonly string Maintenance = string.Format(@"{0}\Maintenance", SDCard);
        public static readonly string CalibrationHistory = string.Format(@"{0}\CalibrationHistory", Maintenance);
        public static readonly string RepairHistory = string.Format(@"{0}\RepairHistory", Maintenance);
        public static readonly string MainBoardProfilePath = string.Format(@"{0}\MainBoardProfilePath", Maintenance);
        /// <summary>
        /// Names a file rather than a directory, four levels below the SD card.
        /// </summary>
        public static readonly string HARTDDVersionProfilePath = string.Format(@"{0}\HCF\DDL\Library\DDVersionList\DDPVersion.ini", SDCard);

        public static readonly string UDiskName = "USB HD";
        /// <summary>
        /// Gives "\USB HD". UDiskName keeps the bare volume name for code that needs it without the
        /// separator.
        /// </summary>
        public static readonly string UDisk = string.Format(@"\{0}", UDiskName);
        public static readonly string ExtractPath = @"\Temp\Update";
        public static readonly string AppUpdateZipPath = string.Format(@"{0}\ZipPath", SDCard);
    }
}

using System;

namespace VALDENOR.RemoteUpdater
{
    /// <summary>
    /// Version and package details for one published program. RequestRemotePackInfo joins Path with
    /// PackagePath and builds the version string, adding RevisionVersion only when it has a value.
    /// </summary>
    public class ProgramInfo
    {
        public string ProgramID { get; set; }

        public string ProductID { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public int BuildVersion { get; set; }

        public int? RevisionVersion { get; set; }

        public int RepublishTimes { get; set; }

        public DateTime PublishTime { get; set; }

        public string Description { get; set; }

        public string Path { get; set; }

        public string PackagePath { get; set; }

        public bool IsIncrementUpdatable { get; set; }

        public string HashCode { get; set; }

        public long Size { get; set; }

        public bool IsEnable { get; set; }

        public bool IsSpecial { get; set; }

        public ProgramType ProgramType { get; set; }

        public DateTime? CreateTime { get; set; }

        public DateTime? ModifyTime { get; set; }

        public bool IsDeleted { get; set; }
    }
}

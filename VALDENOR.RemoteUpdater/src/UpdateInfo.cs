/*
 * Contracts for protobuf-net describing one published update package and the individual files it
 * lists. The numbers in ProtoMember are the field tags written to the stream, so changing a number
 * stops existing serialized data from mapping back to the same property. DetailFileInfo gives
 * files value equality, so two entries can be matched by content instead of by reference.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace VALDENOR.RemoteUpdater
{
    [ProtoContract]
    public class UpdateInfo
    {
        [ProtoMember(1)]
        public string VersionCode { get; set; }
        [ProtoMember(2)]
        public DateTime PublishTime { get; set; }
        [ProtoMember(3)]
        public string Description { get; set; }
        [ProtoMember(4)]
        public List<string> ServerUrl { get; set; }
        [ProtoMember(5)]
        public string WholePackagePath { get; set; }
        [ProtoMember(6)]
        public string HashCode { get; set; }
        [ProtoMember(7)]
        public string SavePath { get; set; }
        [ProtoMember(8)]
        public long Size { get; set; }
        [ProtoMember(9)]
        public List<DetailFileInfo> FileList { get; set; }
        [ProtoMember(10)]
        public int RepublishTimes { get; set; } //重新发布的次数
    }

    [ProtoContract]
    public class DetailFileInfo
    {
        [ProtoMember(1)]
        public string SavePath { get; set; }
        [ProtoMember(2)]
        public string FileUrl { get; set; }
        [ProtoMember(3)]
        public string HashCode { get; set; }
        [ProtoMember(4)]
        public long Size { get; set; }
        /// <summary>
        /// State is serialized but plays no part in equality, so the same file in different update
        /// states compares equal.
        /// </summary>
        [ProtoMember(5)]
        public UpdateState State { get; set; }

        public override bool Equals(object obj)
        {
            DetailFileInfo file = obj as DetailFileInfo;
            if (file == null)
                return false;
            // FileUrl and State are ignored: two entries match when path, hash and size are all
            // equal.
            return this.SavePath == file.SavePath && this.HashCode == file.HashCode && this.Size == file.Size;
        }

        public override int GetHashCode()
        {
            // Combines exactly the fields Equals compares, so equal entries always produce equal
            // hash codes.
            return this.HashCode.GetHashCode() ^ this.SavePath.GetHashCode() ^ this.Size.GetHashCode();
        }
    }
}

using System;
using ProtoBuf;

namespace VALDENOR.RemoteUpdater
{
    /// <summary>
    /// Subtype tag 5 must not clash with member tags 1 to 4. DeviceInfo's own tags start again at 1
    /// because protobuf-net writes the subtype as a nested message.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(5, typeof(DeviceInfo))]
    public class DeviceBasicInfo
    {
        [ProtoMember(1)]
        public string DeviceID { get; set; }

        [ProtoMember(2)]
        public string Category { get; set; }

        [ProtoMember(3)]
        public string Model { get; set; }

        [ProtoMember(4)]
        public string SN { get; set; }
    }

    [ProtoContract]
    public class DeviceInfo : DeviceBasicInfo
    {
        [ProtoMember(1)]
        public string MainVersion { get; set; }

        [ProtoMember(2)]
        public string ComponentsVersion { get; set; }

        [ProtoMember(3)]
        public string Range { get; set; }

        [ProtoMember(4)]
        public string Name { get; set; }

        [ProtoMember(5)]
        public string ManufactureName { get; set; }

        [ProtoMember(6)]
        public DateTime ManufactureDate { get; set; }
    }
}

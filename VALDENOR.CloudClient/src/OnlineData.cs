/*
 * Protobuf contracts for an organization name and the users following the device, each with name,
 * email, id and follow flag.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace VALDENOR.CloudClient 
{
    [ProtoContract]
    public class DeviceFollowedInfo 
    {
        [ProtoMember(1)]
        public string UserName { get; set; }

        [ProtoMember(2)]
        public string Email { get; set; }

        [ProtoMember(3)]
        public bool Follow { get; set; }

        [ProtoMember(4)]
        public string UserID { get; set; }
    }

    [ProtoContract]
	public class OnlineData
    {
        [ProtoMember(1)]
        public string OrganizationName { get; set; }

        /// <summary>
        /// protobuf-net creates this list only when at least one entry is read, so a message with
        /// no followers can decode with FollowInfo null.
        /// </summary>
        [ProtoMember(2)]
        public List<DeviceFollowedInfo> FollowInfo { get; set; }

    }
}

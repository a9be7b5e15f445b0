/*
 * Protobuf message naming a user id with two flags, Add and Refresh, describing a relation change.
 */
using ProtoBuf;

namespace VALDENOR.CloudClient
{
    [ProtoContract]
    public class RelationChangeModel
    {
        [ProtoMember(1)]
        public string UserID { get; set; }

        [ProtoMember(2)]
        public bool Add { get; set; }
        [ProtoMember(3)]
        public bool Refresh { get; set; }//重置一堆均可

    }
}

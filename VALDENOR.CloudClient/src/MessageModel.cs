/*
 * Protobuf envelope for messages the server publishes on the device's IO topic. Received decodes
 * it and uses MessageType to decide how to read Content, which holds either raw SCPI command bytes
 * or a nested protobuf model. The ProtoMember numbers 1 to 4 fix the wire layout.
 */
using ProtoBuf;

namespace VALDENOR.CloudClient
{
    /// <summary>
    /// 服务器发布的消息体
    /// </summary>
    [ProtoContract]
    public class MessageModel
    {
        private string source;
        [ProtoMember(1)]
        public string Source
        {
            get { return source; }
            set { source = value; }
        }//终端类型--后台程序  或者  设备类型


        private MessageType messageType;
        [ProtoMember(2)]
        public MessageType MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }//消息类型


        private bool echo;
        [ProtoMember(3)]
        public bool Echo
        {
            get { return echo; }
            set { echo = value; }
        }

        private byte[] content;
        [ProtoMember(4)]
        public byte[] Content
        {
            get { return content; }
            set { content = value; }
        }//消息载荷
    }
}

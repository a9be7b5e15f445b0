/*
 * Builds and reads UWP message-channel frames on top of UWPBase, adding a reserve mark,
 * serialisation type, message type and message id to its header. The building constructors pack
 * these fields into header bytes after the base has laid out the frame. The parsing constructors
 * let the base decode the bytes, then downgrade PackageState when a valid frame is of the wrong
 * kind; the JSON variant also rejects other serialisation types.
 */
using System;
using System.Collections.Generic;

using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.UWP
{
    /// <summary>
    /// UWP消息通道包的实现
    /// </summary>
    public class UWPMessagePackage : UWPBase
    {
        /// <summary>
        /// 预留标识
        /// </summary>
        public ushort ReserveMark
        {
            get
            {
                // The reserve mark is 12 bits: all eight bits of the reserve byte followed by the
                // high nibble of the serialisation byte.
                return (ushort)((this.Header[PackageIndex.ReserveIndex] << 4) + (this.Header[PackageIndex.SerializeTypeIndex] >> 4));
            }
        }

        /// <summary>
        /// 序列化类型
        /// </summary>
        public SerializeType SerializeType
        {
            get
            {
                // Low nibble only; the high nibble belongs to the reserve mark.
                return (SerializeType)(this.Header[PackageIndex.SerializeTypeIndex] & 0x0F);
            }
        }

        /// <summary>
        /// 消息类型
        /// </summary>
        public MessageType MessageType
        {
            get
            {
                return (MessageType)this.Header[PackageIndex.MessageTypeIndex];
            }
        }

        /// <summary>
        /// 消息的ID
        /// </summary>
        public ushort MessageID
        {
            get
            {
                return (ushort)((this.Header[PackageIndex.MessageIdIndexHigh] << 8) + this.Header[PackageIndex.MessageIdIndexLow]);
            }
        }

        /// <summary>
        /// Defaults: CRC enabled and reserve mark 0.
        /// </summary>
        public UWPMessagePackage(byte version, SerializeType serializeType, MessageType messageType, ushort messageId, byte[] body) : this(version, serializeType, messageType, messageId, body, true, 0)
        {
        }

        public UWPMessagePackage(byte version, SerializeType serializeType, MessageType messageType, ushort messageId, byte[] body, bool enableCRC) : this(version, serializeType, messageType, messageId, body, enableCRC, 0)
        {
        }

        public UWPMessagePackage(byte version, SerializeType serializeType, MessageType messageType, ushort messageId, byte[] body, bool enableCRC, ushort reserveMark) : base(FrameType.Message, version, body, enableCRC)
        {
            // Packing example: reserve 0x123 with serialisation type 1 gives bytes 0x12 and 0x31,
            // which the getters read back as 0x123 and 1. Bits above the low 12 are dropped, so
            // 0x1234 reads back as 0x234.
            byte[] rhl = { (byte)(reserveMark >> 4), (byte)(((reserveMark << 4) & 0xF0) + ((byte)serializeType & 0x0F)) };
            // These bytes go to consecutive positions from ReserveIndex while the getters read
            // ReserveIndex and SerializeTypeIndex, so SerializeTypeIndex must be the next index;
            // likewise MessageIdIndexLow must follow MessageIdIndexHigh.
            rhl.CopyTo(this.Header, PackageIndex.ReserveIndex);
            byte[] rhm = { (byte)messageType };
            rhm.CopyTo(this.Header, PackageIndex.MessageTypeIndex);
            byte[] rht = { (byte)(messageId >> 8), (byte)(messageId) };
            rht.CopyTo(this.Header, PackageIndex.MessageIdIndexHigh);
        }

        /// <summary>
        /// A frame the base accepts whose frame type is not Message is marked NotMeetProtocol.
        /// </summary>
        public UWPMessagePackage(byte[] package) : base(package)
        {
            if(this.IsValid == true)
                this.PackageState = this.FrameType == FrameType.Message ? this.PackageState : PackageState.NotMeetProtocol;
        }
    }

    /// <summary>
    /// UWP消息通道包的实现，使用JSON序列化协议传输
    /// </summary>
    public class UWPMessageJsonPackage : UWPMessagePackage
    {
        public UWPMessageJsonPackage(byte version, MessageType messageType, ushort messageId, byte[] body) : base(version, SerializeType.JSON, messageType, messageId, body)
        {
        }

        public UWPMessageJsonPackage(byte version, MessageType messageType, ushort messageId, byte[] body, bool enableCRC) : base(version, SerializeType.JSON, messageType, messageId, body, enableCRC)
        {
        }

        public UWPMessageJsonPackage(byte version, MessageType messageType, ushort messageId, byte[] body, bool enableCRC, ushort reserveMark) : base(version, SerializeType.JSON, messageType, messageId, body, enableCRC, reserveMark)
        {
        }

        /// <summary>
        /// A valid frame whose serialisation type is not JSON is marked ProtocolError.
        /// </summary>
        public UWPMessageJsonPackage(byte[] source): base(source)
        {
            if(this.IsValid == true)
                this.PackageState = this.SerializeType == SerializeType.JSON ? this.PackageState : PackageState.ProtocolError;
        }
    }
}

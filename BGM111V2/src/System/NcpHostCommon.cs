using System;
using System.Collections.Generic;
using BGM111V2.Common;
using BGM111V2.DataTransport;

namespace BGM111V2.System
{
    /// <summary>
    /// Host side of the module's binary serial protocol. Every message is a 4-byte header (type byte
    /// with the top 3 length bits, low length byte, class id, message id) and its payload; a command
    /// is answered by a response with the same class and message id whose payload starts with a
    /// 16-bit status. Events that arrive while a response is awaited are kept for ReadEvent.
    /// </summary>
    public static class NcpHostCommon
    {
        private const int HeaderLength = 4;
        private const byte MessageTypeCommand = 0x20;
        private const byte MessageTypeEvent = 0xA0;

        private const byte ClassSystem = 0x01;
        private const byte SystemGetIdentityAddressId = 0x15;
        private const byte SystemGetVersionId = 0x1b;

        private static readonly object _locker = new object();
        private static readonly Queue<byte[]> _events = new Queue<byte[]>();
        private static ISerialPortCommunication _port = null;

        /// <summary>
        /// Sets the serial link to the module; events still queued from an earlier link are dropped.
        /// </summary>
        public static void Initialize(ISerialPortCommunication port)
        {
            lock (_locker)
            {
                _port = port;
                _events.Clear();
            }
        }

        public static StatusCode SystemGetVersion(ref UInt16 major, ref UInt16 minor, ref UInt16 patch, ref UInt16 build, ref UInt32 bootloader, ref UInt32 hash)
        {
            byte[] rsp;
            StatusCode status = SendCommand(ClassSystem, SystemGetVersionId, null, 18, out rsp);
            if (status == StatusCode.SL_STATUS_OK)
            {
                major = BitConverter.ToUInt16(rsp, 2);
                minor = BitConverter.ToUInt16(rsp, 4);
                patch = BitConverter.ToUInt16(rsp, 6);
                build = BitConverter.ToUInt16(rsp, 8);
                bootloader = BitConverter.ToUInt32(rsp, 10);
                hash = BitConverter.ToUInt32(rsp, 14);
            }
            return status;
        }

        public static StatusCode GetIdentityAddress(ref bd_addr address, ref AddressType type)
        {
            byte[] rsp;
            StatusCode status = SendCommand(ClassSystem, SystemGetIdentityAddressId, null, 9, out rsp);
            if (status == StatusCode.SL_STATUS_OK)
            {
                address = new bd_addr(rsp, 2);
                type = (AddressType)rsp[8];
            }
            return status;
        }

        /// <summary>
        /// Takes the next event from the module without waiting: false when none has arrived. The id
        /// is the header with its length bits cleared (type | class &lt;&lt; 16 | message &lt;&lt; 24).
        /// </summary>
        public static bool ReadEvent(out UInt32 eventId, out byte[] data)
        {
            eventId = 0;
            data = null;
            lock (_locker)
            {
                byte[] packet = null;
                if (_events.Count > 0)
                    packet = _events.Dequeue();
                else if (_port != null && _port.Peek() > 0)
                {
                    packet = ReadPacket();
                    if (packet != null && (packet[0] & 0xF8) != MessageTypeEvent) packet = null;
                }
                if (packet == null) return false;
                eventId = (UInt32)((packet[0] & 0xF8) | (packet[2] << 16) | (packet[3] << 24));
                data = new byte[packet.Length - HeaderLength];
                Array.Copy(packet, HeaderLength, data, 0, data.Length);
                return true;
            }
        }

        /// <summary>
        /// Sends one command and waits for its response. rsp is the response payload, status first;
        /// a payload shorter than minLength counts as a failure.
        /// </summary>
        internal static StatusCode SendCommand(byte classId, byte messageId, byte[] payload, int minLength, out byte[] rsp)
        {
            rsp = null;
            lock (_locker)
            {
                if (_port == null) return StatusCode.SL_STATUS_NOT_INITIALIZED;
                int length = payload == null ? 0 : payload.Length;
                byte[] message = new byte[HeaderLength + length];
                message[0] = (byte)(MessageTypeCommand | ((length >> 8) & 0x07));
                message[1] = (byte)length;
                message[2] = classId;
                message[3] = messageId;
                if (length > 0) Array.Copy(payload, 0, message, HeaderLength, length);
                _port.Write((uint)message.Length, message);

                while (true)
                {
                    byte[] packet = ReadPacket();
                    if (packet == null) return StatusCode.SL_STATUS_TIMEOUT;
                    if ((packet[0] & 0xF8) == MessageTypeEvent)
                    {
                        _events.Enqueue(packet);
                        continue;
                    }
                    // A late response to an earlier, timed-out command is skipped.
                    if (packet[2] != classId || packet[3] != messageId) continue;
                    rsp = new byte[packet.Length - HeaderLength];
                    Array.Copy(packet, HeaderLength, rsp, 0, rsp.Length);
                    if (rsp.Length < Math.Max(2, minLength)) return StatusCode.SL_STATUS_FAIL;
                    return (StatusCode)BitConverter.ToUInt16(rsp, 0);
                }
            }
        }

        /// <summary>
        /// Reads one whole message (header and payload); null when the link gives no more bytes. Bytes
        /// that cannot start a message are skipped.
        /// </summary>
        private static byte[] ReadPacket()
        {
            byte[] header = new byte[HeaderLength];
            if (_port.Read(HeaderLength, ref header) < HeaderLength) return null;
            while ((header[0] & 0xF8) != MessageTypeCommand && (header[0] & 0xF8) != MessageTypeEvent)
            {
                Array.Copy(header, 1, header, 0, HeaderLength - 1);
                byte[] one = new byte[1];
                if (_port.Read(1, ref one) < 1) return null;
                header[HeaderLength - 1] = one[0];
            }
            int length = ((header[0] & 0x07) << 8) | header[1];
            byte[] packet = new byte[HeaderLength + length];
            Array.Copy(header, packet, HeaderLength);
            if (length > 0)
            {
                byte[] body = new byte[length];
                if (_port.Read((uint)length, ref body) < length) return null;
                Array.Copy(body, 0, packet, HeaderLength, length);
            }
            return packet;
        }
    }
}

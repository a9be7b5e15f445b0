/*
 * Wraps the four-byte header of a BGLib message and decodes it on each read: byte 0 holds type
 * flags and the top length bits, byte 1 the low length byte, and bytes 2 and 3 the class and
 * command ids. The payload is kept apart in Data.
 */
using System;

namespace VALDENOR.Wlan.WGM110
{
    public class wifi_cmd_packet
    {
        private const int BGLIB_MSG_HEADER_LEN = 4;
        private byte[] header = new byte[BGLIB_MSG_HEADER_LEN];

        public uint HeaderInteger
        {
            get
            {
                return (((uint)header[0]) << 24) | (((uint)header[1]) << 16) | (((uint)header[2]) << 8) | header[3];
            }
        }

        public byte MsgTypeAndTechType
        {
            get
            {
                return (byte)(header[0] & 0xF8);
            }
        }

        public uint MsgLen
        {
            get
            {
                // The length has eleven bits, so header[0]=0x8A and header[1]=0x10 give (0x02 <<
                // 8) | 0x10 = 528.
                return (uint)((header[0] & 0x07) << 8 | header[1]);  // MSB 5 bits is not length but some special flags
            }
        }

        public byte ClassId
        {
            get
            {
                return header[2];
            }
        }

        public byte CommandId
        {
            get
            {
                return header[3];
            }
        }

        public uint ID
        {
            // On a little-endian machine, header 88 05 01 02 yields 0x02010588, which the mask
            // turns into 0x02010088.
            get
            {
                // The header read little-endian with the length bits cleared, as the wifi_rsp_ and
                // wifi_evt_ ids are written.
                return BitConverter.ToUInt32(header, 0) & 0xFFFF00F8;
            }
        }

        private byte[] _Data;
        public byte[] Data
        {
            get => _Data;
            set => _Data = value;
        }

        public wifi_cmd_packet(byte hilen, byte lolen, byte cls, byte cmd)
        {
            header[0] = hilen;
            header[1] = lolen;
            header[2] = cls;
            header[3] = cmd;
        }

        public bool IsEvent
        {
            get
            {
                // Both 0x80 and 0x08 must be set, so 0x8A counts as an event and 0x80 does not.
                return (header[0] & 0x88) == 0x88;
            }
        }
    }
}

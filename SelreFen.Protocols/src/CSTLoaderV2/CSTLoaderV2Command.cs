using System;
using System.Collections.Generic;
using System.Linq;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.CSTLoaderV2
{
    /// <summary>
    /// The command header is 9 bytes: header, master address, slave address, code, length(2) and a
    /// header CRC(2). Data and a data CRC follow only when there is data.
    /// </summary>
    public class CSTLoaderV2Command : CSTLoaderV2Telegram
    {
        private const int COMMAND_HEADER_LENGTH = 9;

        public ushort HeaderCRC
        {
            get
            {
                return (ushort)((Telegram[7] << 8) | Telegram[8]);
            }
        }

        /// <summary>
        /// Gets sending data only.
        /// </summary>
        public byte[] Block
        {
            get
            {
                byte[] data = new byte[Length];

                Array.Copy(Telegram, COMMAND_HEADER_LENGTH, data, 0, data.Length);

                return data;
            }
        }

        /// <summary>
        /// Gets the CRC checksum.
        /// </summary>
        public ushort DataCRC
        {
            get
            {
                // This reads past the end of the buffer when there is no data, because no data CRC
                // is written then.
                return (ushort)((Telegram[COMMAND_HEADER_LENGTH + Length] << 8) | (Telegram[COMMAND_HEADER_LENGTH + Length + 1]));
            }
        }

        public CSTLoaderV2Command(byte masterAddress,byte slaveAddress, byte code) : this(masterAddress,slaveAddress, code, null) { }

        public CSTLoaderV2Command(byte masterAddress,byte slaveAddress, byte code, byte[] data)
        {
            List<byte> _telegram = new List<byte>();

            _telegram.AddRange(HEADER);     //Header

            _telegram.Add(masterAddress);         //Master Address     
            _telegram.Add(slaveAddress);         //Slave Address     
            _telegram.Add(code);                 //Function code

            ushort DataLength = 0;
            if (data != null)
                DataLength = (ushort)data.Length;

            _telegram.Add((byte)(DataLength >> 8));   //Data length (H)
            _telegram.Add((byte)DataLength); //Data length (L)

            //calculate Cmd CRC checksum
            CRC.CRCEntity crc = new CRC.CRCEntity(CRC.CRCCoding.CRC_XModem);
            // The header CRC runs over every byte from the telegram's start up to the data length,
            // including the header bytes.
            ushort CmdCRCChecksum = crc.Sum(_telegram,0, _telegram.Count);

            //Write command CRC
            _telegram.Add((byte)(CmdCRCChecksum >> 8));
            _telegram.Add((byte)CmdCRCChecksum);

            // With no data, both the data bytes and their CRC are left out, so the frame is
            // exactly 9 bytes.
            if(DataLength>0)//data length may be 0 when action like reset and ping.
            {
                _telegram.AddRange(data);//Data or Command information.  [Data]

                ushort DataCRCChecksum = crc.Sum(data, 0, DataLength);
                _telegram.Add((byte)(DataCRCChecksum >> 8));    //Data CRC (H)
                _telegram.Add((byte)DataCRCChecksum);     //Data CRC (L)
            }

            Telegram = _telegram.ToArray();
        }
    }
}

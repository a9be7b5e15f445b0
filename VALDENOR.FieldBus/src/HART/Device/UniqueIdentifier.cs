using System;

namespace VALDENOR.FieldBus.HART.Device
{
    /// <summary>
    /// The identity a field device reports in its command 0 reply, together with the polling
    /// address it answered on. The long-frame address (UniqueAddress) is built from it.
    /// </summary>
    public class UniqueIdentifier : IDisposable
    {
        private byte[] _UniqueAddress;

        /// <summary>
        /// Reads the command 0 reply data: 254, expanded device type (2 bytes), preambles,
        /// universal revision, device revision, software revision, hardware revision (upper 5 bits),
        /// flags, device ID (3 bytes); from revision 7 on the manufacturer ID stands in bytes 17-18.
        /// </summary>
        /// <param name="pollingAddress">polling address the device answered on</param>
        /// <param name="cmd0Data">data field of the command 0 reply (at least 12 bytes)</param>
        public UniqueIdentifier(byte pollingAddress, byte[] cmd0Data)
        {
            Polling_Address = pollingAddress;
            Device_Type = (ushort)((cmd0Data[1] << 8) | cmd0Data[2]);
            Preambles = cmd0Data[3];
            Universal_Revision = (HARTRev)cmd0Data[4];
            Device_Revision = cmd0Data[5];
            Software_Revision = cmd0Data[6];
            Hardware_Revision = (byte)(cmd0Data[7] >> 3);
            Device_Func_Flags = cmd0Data[8];
            Device_ID = (uint)((cmd0Data[9] << 16) | (cmd0Data[10] << 8) | cmd0Data[11]);
            if (cmd0Data[4] >= 7 && cmd0Data.Length >= 19)
                Manufacture_ID = (ushort)((cmd0Data[17] << 8) | cmd0Data[18]);
            else
                Manufacture_ID = cmd0Data[1];
            _UniqueAddress = new byte[] { (byte)(cmd0Data[1] & 0x3F), cmd0Data[2], cmd0Data[9], cmd0Data[10], cmd0Data[11] };
        }

        public byte Polling_Address { get; set; }

        /// <summary>
        /// Number of preambles the device asks the master to send.
        /// </summary>
        public byte Preambles { get; set; }

        public ushort Manufacture_ID { get; private set; }

        public ushort Device_Type { get; private set; }

        public HARTRev Universal_Revision { get; private set; }

        public byte Device_Revision { get; private set; }

        public byte Software_Revision { get; private set; }

        public byte Hardware_Revision { get; private set; }

        public byte Device_Func_Flags { get; private set; }

        public uint Device_ID { get; private set; }

        /// <summary>
        /// The 5-byte long-frame address: device type code (master and burst bits cleared) and
        /// the 3-byte device ID.
        /// </summary>
        public byte[] UniqueAddress
        {
            get { return _UniqueAddress; }
        }

        /// <summary>
        /// Same device: same manufacturer, device type, device ID and device revision.
        /// </summary>
        public bool IsEqual(UniqueIdentifier other)
        {
            if (other == null)
                return false;
            return Manufacture_ID == other.Manufacture_ID && Device_Type == other.Device_Type
                && Device_ID == other.Device_ID && Device_Revision == other.Device_Revision;
        }

        public void Dispose()
        {
            _UniqueAddress = null;
        }
    }
}

namespace SelreFen.Protocols.UWP
{
    /// <summary>
    /// CRC over a UWP package body, for the codings of this namespace's CRCCoding:
    /// CRC16CCITT (polynomial 0x1021, start 0xFFFF, MSB first), CRC16 (polynomial 0x8005
    /// reflected, start 0) and CRC32 (polynomial 0x04C11DB7 reflected, start and final xor
    /// 0xFFFFFFFF). Sum returns the value in the low bits of a uint.
    /// </summary>
    public class CRCEntity
    {
        private readonly CRCCoding coding;

        public CRCEntity(CRCCoding coding)
        {
            this.coding = coding;
        }

        public uint Sum(byte[] data)
        {
            return Sum(data, 0, data.Length);
        }

        public uint Sum(byte[] data, int offset, int count)
        {
            switch (coding)
            {
                case CRCCoding.CRC16CCITT:
                    {
                        uint crc = 0xFFFF;
                        for (int i = offset; i < offset + count; i++)
                        {
                            crc ^= (uint)data[i] << 8;
                            for (int k = 0; k < 8; k++)
                                crc = ((crc & 0x8000) != 0) ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
                        }
                        return crc;
                    }
                case CRCCoding.CRC16:
                    {
                        uint crc = 0;
                        for (int i = offset; i < offset + count; i++)
                        {
                            crc ^= data[i];
                            for (int k = 0; k < 8; k++)
                                crc = ((crc & 1) != 0) ? (crc >> 1) ^ 0xA001 : crc >> 1;
                        }
                        return crc;
                    }
                default:
                    {
                        uint crc = 0xFFFFFFFF;
                        for (int i = offset; i < offset + count; i++)
                        {
                            crc ^= data[i];
                            for (int k = 0; k < 8; k++)
                                crc = ((crc & 1) != 0) ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                        }
                        return ~crc;
                    }
            }
        }
    }
}

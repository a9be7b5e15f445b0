namespace SelreFen.CRC
{
    /// <summary>
    /// The CRC kinds the protocols ask for. Names that the callers use for one frame family share
    /// one value: a CST loader command is built with CRC_XModem while its replies are checked with
    /// UIntBigEndian (SelreFen.Protocols) and Standard (App.Updater), so these, Default (CPPI) and
    /// ByteOrder (SCPI file upload) are the same MSB-first CRC-16 (poly 0x1021, init 0).
    /// </summary>
    public enum CRCCoding
    {
        /// <summary>CRC-16/XMODEM: poly 0x1021, init 0x0000, not reflected, no final xor. Check "123456789" = 0x31C3.</summary>
        CRC_XModem = 0,
        Default = CRC_XModem,
        Standard = CRC_XModem,
        UIntBigEndian = CRC_XModem,
        ByteOrder = CRC_XModem,

        /// <summary>CRC-16/X-25: poly 0x1021 reflected, init 0xFFFF, final xor 0xFFFF. Check "123456789" = 0x906E.</summary>
        CRC16_X25 = 1,

        /// <summary>The 1-byte CRC of the short CPPI v2 frame: CRC-8 poly 0x07, init 0, no final xor. Check "123456789" = 0xF4.</summary>
        CRC_III = 2,
    }
}

namespace BGM111V2.Common
{
    /// <summary>
    /// Kind of a Bluetooth device address, one byte on the wire.
    /// </summary>
    public enum AddressType : byte
    {
        PublicAddress = 0,
        RandomAddress = 1,
        PublicIdentityAddress = 2,
        RandomIdentityAddress = 3,
    }
}

namespace BGM111V2.Scanner
{
    /// <summary>
    /// Radio PHY of a received or synchronized advertisement, one byte on the wire.
    /// </summary>
    public enum PHYType : byte
    {
        Phy1M = 1,
        Phy2M = 2,
        PhyCoded = 4,
    }

    /// <summary>
    /// Address type of the advertiser, one byte on the wire.
    /// </summary>
    public enum AddressType : byte
    {
        PublicAddress = 0,
        RandomAddress = 1,
        PublicIdentityAddress = 2,
        RandomIdentityAddress = 3,
    }
}

namespace BGM111V2.Security
{
    /// <summary>
    /// Security mode 1 level of a connection, one byte on the wire.
    /// </summary>
    public enum ConnectionSecurity : byte
    {
        Mode1Level1 = 0,
        Mode1Level2 = 1,
        Mode1Level3 = 2,
        Mode1Level4 = 3,
    }
}

namespace SelreFen.OS.Platform
{
    /// <summary> Direction of a general-purpose I/O pin. </summary>
    public enum GPIOMode
    {
        Input = 0,
        Output = 1
    }

    /// <summary> Level of a general-purpose I/O pin. </summary>
    public enum GPIOLevel
    {
        Low = 0,
        High = 1
    }
}

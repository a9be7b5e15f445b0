namespace SDCModule.SDCSupportModule
{
    /// <summary>
    /// Thread support a host may hand to the module; the module registers nothing of it with the
    /// engine (RegisterThreadSupport).
    /// </summary>
    public interface ISDCThreadSupport
    {
    }

    /// <summary>
    /// File support a host may hand to the module; the engine takes none (RegisterFileSupport).
    /// </summary>
    public interface ISDCFileSupport
    {
    }
}

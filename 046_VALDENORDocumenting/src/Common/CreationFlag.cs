namespace VALDENOR.Documenting.Common
{
    /// <summary>
    /// Whether an item was made on this device or came from elsewhere.
    /// </summary>
    public enum CreationFlag
    {
        Local,

        Remote
    }
}

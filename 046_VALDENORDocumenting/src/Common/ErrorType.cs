namespace VALDENOR.Documenting.Common
{
    /// <summary>
    /// The reference that an error limit is measured against.
    /// </summary>
    public enum ErrorType
    {
        RELATIVETOSPAN, 

        RELATIVETOREADING,

        ABSOLUTE
    }
}

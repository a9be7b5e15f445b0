namespace VALDENOR.Documenting.Common
{
    /// <summary>
    /// Whether an error is given as a value or as a percent.
    /// </summary>
    public enum ErrorDivideType
    {
        Value,

        Percent
    }
}

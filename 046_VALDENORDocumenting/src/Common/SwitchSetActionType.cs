namespace VALDENOR.Documenting.Common
{
    /// <summary>
    /// Unknown is last, so Open and Closed keep the values 0 and 1.
    /// </summary>
    public enum SwitchSetActionType
    {
        Open, Closed, Unknown
    }
}

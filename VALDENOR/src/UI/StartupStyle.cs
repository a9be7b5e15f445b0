namespace VALDENOR.UI
{
    /// <summary>
    /// What the start-up form shows: nothing chosen yet, the charging screen (StandBy) or the
    /// start animation while the application loads (Waiting).
    /// </summary>
    public enum StartupStyle
    {
        None,
        StandBy,
        Waiting
    }
}

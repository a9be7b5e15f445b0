namespace VALDENOR.App.LeakTest
{
    /// <summary>
    /// Function codes of the ResultInfoForm menu.
    /// </summary>
    public enum MenusForCheckResult
    {
        ViewChart,
        ViewDetailData,
        Export,
        Delete
    }
}

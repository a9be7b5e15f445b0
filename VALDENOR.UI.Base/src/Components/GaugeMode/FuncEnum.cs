namespace VALDENOR.UI.Base.Components.GaugeMode
{
    /// <summary>
    /// Codes of the gauge manager's menu items.
    /// </summary>
    public enum FuncEnum
    {
        Reset,
        New,
        Setpagenumber,
        Deletemode,
        DeletemodeDelete,
    }
}

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// The entries of the SDC screens' pop-up menus; the menu hands the chosen one back as its
    /// FuncCode.
    /// </summary>
    public enum FunctionCode
    {
        CommStatus = 1,
        DeviceStatus,
        StandardSource,
        Help,
        OK,
        Commit
    }
}

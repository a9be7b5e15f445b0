namespace VALDENOR.Fieldbus.HART.DataLink.Driver
{
    /// <summary>
    /// Result of AD5700.Initialize: zero is success, every other value names the step that failed.
    /// </summary>
    public enum ReturnError
    {
        Success = 0,
        GpioInitFail = 1,
        GpioOpenFail = 2,
        OcdThreadCreationFail = 3,
        SysIrqResolveFail = 4,
        SysIrqInitFail = 5,
    }
}

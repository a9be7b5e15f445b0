namespace VALDENOR.Core.Settings
{
    /// <summary>
    /// 超时时间的单位。Never 与 INFINITE 同为"永不"；其余名称也是界面上对应文字的资源键。
    /// </summary>
    public enum TimeOutUnit
    {
        Never = 0,
        INFINITE = Never,
        Second,
        Seconds,
        Minute,
        Minutes,
        Hour,
        Hours
    }
}

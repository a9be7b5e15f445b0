namespace VALDENOR.App.LeakTest
{
    /// <summary>
    /// State of a leak test run in LeakTestRunningForm: not set up, ready, running, finished.
    /// </summary>
    public enum RunningState
    {
        None = 0,
        Ready,
        Running,
        Finished
    }
}

namespace VALDENOR.Module.Electricity.Scopes
{
    /// <summary>
    /// State of a recording run (the data logger's running form): set up, then running, paused
    /// or finished.
    /// </summary>
    public enum RunningState
    {
        None = 0,
        Ready,
        Running,
        Pause,
        Finished
    }
}

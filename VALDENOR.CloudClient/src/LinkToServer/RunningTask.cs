namespace VALDENOR.CloudClient.LinkToServer
{
    /// <summary>
    /// 正在运行的测试任务，随实时数据上传 (LiveData.RunningTest)
    /// </summary>
    public enum RunningTask
    {
        None
    }

    /// <summary>
    /// 应用的运行状态：当前运行的测试任务，未运行测试时为None
    /// </summary>
    public static class AppRunningStatus
    {
        public static RunningTask RunningTest { get; set; }
    }
}

namespace VALDENOR.RemoteUpdater
{
    /// <summary>
    /// Remote下载状态改变处理器
    /// </summary>
    /// <param name="state"></param>
    public delegate void OnRemoteUpdateStateChangedEventHandler(RemoteDownloadState state);

    /// <summary>
    /// Remote下载进度改变事件处理器
    /// </summary>
    /// <param name="percent"></param>
    public delegate void OnRemoteUpdateProcessChangedEventHandler(float percent);
}

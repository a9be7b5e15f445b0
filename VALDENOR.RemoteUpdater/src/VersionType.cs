namespace VALDENOR.RemoteUpdater
{
    /// <summary>
    /// 版本类型
    /// </summary>
    public enum VersionType
    {
        /// <summary>
        /// 所有
        /// </summary>
        All,

        /// <summary>
        /// 已下载
        /// </summary>
        New,

        /// <summary>
        /// 未下载
        /// </summary>
        History
    }

    /// <summary>
    /// 更新进度
    /// </summary>
    public enum ProgressState
    {
        /// <summary>
        /// 开始更新
        /// </summary>
        StartUpdate,

        /// <summary>
        /// 正在更新
        /// </summary>
        Updating,

        /// <summary>
        /// 更新成功
        /// </summary>
        UpdateDone,

        /// <summary>
        /// 更新失败
        /// </summary>
        UpdateError,

        /// <summary>
        /// 更新被放弃
        /// </summary>
        UpdateAbandoned

    }

    /// <summary>
    /// Remote下载状态
    /// </summary>
    public enum RemoteDownloadState
    {
        /// <summary>
        /// 已经是最新版本
        /// </summary>
        IsTheLatestVersion,

        /// <summary>
        /// 等待开始
        /// </summary>
        WaitingToStart,

        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,

        /// <summary>
        /// 暂停下载
        /// </summary>
        Downloading_Pause,

        /// <summary>
        /// 已经下载
        /// </summary>
        Downloaded

    }


    /// <summary>
    /// 程序类型
    /// </summary>
    public enum ProgramType
    {

        /// <summary>
        /// 主程序
        /// </summary>
        MainProgram,

        /// <summary>
        /// 下载器
        /// </summary>
        Downloader,

    }
}

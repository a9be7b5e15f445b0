namespace VALDENOR.RemoteUpdater
{
    /// <summary>
    /// 更新状态
    /// </summary>
    public enum UpdateState
    {
        /// <summary>
        /// 等待下载
        /// </summary>
        WaitDownload,

        /// <summary>
        /// 已下载
        /// </summary>
        Downloaded,

        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,

        /// <summary>
        /// 本地文件
        /// </summary>
        LocalFile
    }

}

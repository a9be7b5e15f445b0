/*
 * Contract for a moving window over a SampledData ring buffer. Update binds and aligns it,
 * MoveForward shifts it per new sample, and StatisticInfo carries the resulting figures and the
 * stability thresholds.
 */
namespace VALDENOR.Core.Stability
{
    /// <summary>
    /// 统计接口：一段采样窗口（Start..End，环形缓冲中的索引）上的统计信息。
    /// </summary>
    public interface IStatistics
    {
        int Start { get; }
        int End { get; }
        int Count { get; }
        bool IsEmpty { get; }
        SampledData SampledData { get; }
        StatisticInfo StatisticInfo { get; }

        /// <summary>
        /// 绑定到缓冲区，并把窗口的末端对齐到 currentHead，窗口长度不变。
        /// </summary>
        void Update(SampledData data, int currentHead);

        /// <summary>
        /// 缓冲区每加入一个数据，窗口整体后移一格。
        /// </summary>
        void MoveForward();

        /// <summary>
        /// 更新稳定判定用的稳定度和目标偏差。
        /// </summary>
        void UpdateStatisticInfo(double stability, double targetDeviation);
    }
}

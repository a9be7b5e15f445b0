/*
 * Chooses whether error segments are split by value or by percent; Gauge equals Percent.
 */
namespace VALDENOR.Documenting.Common
{
    public enum ErrorDivideType
    {
        Value,

        Percent,

        // 快速测试压力表用的名称：按量程百分比分段
        Gauge = Percent
    }
}

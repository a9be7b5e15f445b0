/*
 * Error reference: relative to span, relative to reading, or absolute; PercentSpan and Span both
 * equal RELATIVETOSPAN.
 */
namespace VALDENOR.Documenting.Common
{
    public enum ErrorType
    {
        RELATIVETOSPAN, 

        RELATIVETOREADING,

        ABSOLUTE,

        // 快速测试用的名称
        PercentSpan = RELATIVETOSPAN, Span = RELATIVETOSPAN
    }
}

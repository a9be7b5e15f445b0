/*
 * Chooses whether error is calculated on the output side or the input side; Largest equals Output.
 */
namespace VALDENOR.Documenting.Common
{
    public enum ErrorCalType
    {
        Output,

        Input,

        // 快速测试压力表用的名称
        Largest = Output
    }
}

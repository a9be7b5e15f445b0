/*
 * Process direction codes: UP is 0, DOWN is 1 and Unkown is -1; Increase equals UP.
 */
namespace VALDENOR.Documenting.Common
{
    public enum ProcessDirection
    {
        Unkown = -1,

        UP = 0,

        DOWN = 1,

        // 快速测试用的名称
        Increase = UP
    }
}

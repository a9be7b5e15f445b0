/*
 * Run states from none through running to finished; Final equals Finished.
 */
namespace VALDENOR.Documenting.Common
{
    public enum RunningState
    {
        None,

        Running,

        Finished,

        // 快速测试用的名称
        Final = Finished
    }
}

/*
 * Switch set-point action as Open, Closed or Unknown, with several aliases mapped onto Open and
 * Closed.
 */
namespace VALDENOR.Documenting.Common
{
    public enum SwitchSetActionType
    {
        Open, Closed, Unknown,
        // 快速测试用的名称：设定点动作为断开（下降沿）或闭合（上升沿）
        On = Open, OpenOnIncrease = Open, Increase = Open, FallingEdge = Open,
        Off = Closed, Rise = Closed
    }
}

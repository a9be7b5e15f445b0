namespace SelreFen.Comm.Dispatcher
{
    /// <summary>
    /// 调度策略 (timeouts and checks of one exchange). Each protocol's policy class implements it.
    /// </summary>
    public interface IPolicy
    {
    }
}

namespace SelreFen.Comm.Dispatcher
{
    /// <summary>
    /// 设备返回的数据 (a device's reply). Each protocol's response class implements it.
    /// </summary>
    public interface IResponse
    {
    }
}

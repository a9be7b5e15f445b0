namespace SelreFen.Comm.Dispatcher
{
    /// <summary>
    /// 与设备通讯的指令 (a command sent to a device). Each protocol's command class implements it.
    /// </summary>
    public interface ICommand
    {
    }
}

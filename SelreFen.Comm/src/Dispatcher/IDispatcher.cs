using SelreFen.Comm.Core;

namespace SelreFen.Comm.Dispatcher
{
    /// <summary>
    ///  调度器。
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// Used by Execute(command) when no policy is passed.
        /// </summary>
        IPolicy DefaultPolicy { get; set; }

        /// <summary>
        /// 调度入口
        /// </summary>
        /// <param name="command">与设备通讯的指令</param>
        /// <returns>设备返回的数据</returns>
        IResponse Execute(ICommand command);

        /// <summary>
        /// 调度入口
        /// </summary>
        /// <param name="command">与设备通讯的指令</param>
        /// <returns>设备返回的数据</returns>
        IResponse Execute(ICommand command, IPolicy policy);

        /// <summary>
        /// 调度入口
        /// </summary>
        /// <param name="command">与设备通讯的指令</param>
        /// <returns>设备返回的数据</returns>
        IResponse Execute(IComm client, ICommand command, IPolicy policy);

    }
}

namespace SelreFen.Comm.Core
{
    /// <summary>
    /// 客户端接口
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="message"></param>
        void Send(string message);
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="bytes"></param>
        void Send(byte[] bytes);
    }
}

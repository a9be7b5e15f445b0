namespace SelreFen.Comm.Core
{
    /// <summary>
    /// Common surface for TCP and serial transports; callers can lock Locker to group a write and
    /// its read.
    /// </summary>
    public interface IComm
    {
        /// <summary>
        /// 锁对象
        /// </summary>
        object Locker { get; }
        /// <summary>
        /// 是否连接
        /// </summary>
        bool IsOpen { get; }
        /// <summary>
        /// 返回端口缓冲区中的数据的字节数
        /// </summary>
        int Available { get; }
        /// <summary>
        ///  连接
        /// </summary>
        bool Connect();
        /// <summary>
        /// 关闭 IComm 对象的连接 
        /// </summary>
        void Close();

        /// <summary>
        /// 放弃来自驱动程序的输入缓存区的数据
        /// </summary>
        void DiscardInputBuffer();
        /// <summary>
        /// 丢弃来自串行驱动程序的输出缓冲区的数据
        /// </summary>
        void DiscardOutputBuffer();
        /// <summary>
        /// 从输入缓冲区读取所有可用的字节数
        /// </summary>
        /// <param name="buffer">目标字节数组</param>
        /// <returns>读取的字节数</returns>
        int Read(byte[] buffer);
        /// <summary>
        /// 读取一个字节
        /// </summary>
        byte ReadByte();
        /// <summary>
        /// 从输入缓冲区读取一些字符，并写入字节缓冲区
        /// </summary>
        /// <param name="buffer">目标字节数组</param>
        /// <param name="size">读取字符数</param>
        /// <returns>读取的字节数</returns>
        int Read(byte[] buffer, int size);
        /// <summary>
        /// 从输入缓冲区读取一些字符，并写入字节缓冲区
        /// </summary>
        /// <param name="buffer">目标字节数组</param>
        /// <param name="offset">偏移量</param>
        /// <param name="size">读取字符数</param>
        /// <returns>读取的字节数</returns>
        int Read(byte[] buffer, int offset, int size);
        /// <summary>
        /// 写入数据
        /// </summary>
        void Write(byte[] buffer);
        /// <summary>
        /// 写入数据
        /// </summary>
        void Write(byte[] buffer, int offset);
        /// <summary>
        /// 写入字符串
        /// </summary>
        void Write(string str);
        /// <summary>
        /// 偏移量及写入字节数
        /// </summary>
        void Write(byte[] buffer, int offset, int size);
        
        /// <summary>
        /// Raised with the IComm as sender, so one handler can serve several connections.
        /// </summary>
        event DataReceivedEventHandler OnDataReceived;

        

    }

    /// <summary>
    /// Carries the raw port so the wrapper can forward it as an IComm event.
    /// </summary>
    public delegate void iSerialDataReceivedEventHandler(iSerialPort sp);

}

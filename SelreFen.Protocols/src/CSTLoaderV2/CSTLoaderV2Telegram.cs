/*
 * Base for CST Loader V2 frames: a byte array read at fixed offsets. The header 0x55 0xAA sits at
 * 0 and 1, master and slave addresses at 2 and 3, the code at 4 and a big-endian length at 5 and
 * 6.
 */
using SelreFen.Comm.Dispatcher;
using SelreFen.CRC;

namespace SelreFen.Protocols.CSTLoaderV2
{
	/// <summary>
	/// CST Loader V2版协议 - 描述协议内容
	/// </summary>
	public abstract class CSTLoaderV2Telegram : ICommand, IResponse
	{
		#region 属性

		public byte[] Telegram
		{
			get { return _telegram; }
			protected set { _telegram = value; }
		}

		public byte MasterAddress
		{
			get { return Telegram[2]; }
		}

		public byte SlaveAddress
		{
			get { return Telegram[3]; }
		}

		/// <summary>
		/// 命令类型或响应类型编号
		/// </summary>
		public byte Code
		{
			get { return Telegram[4]; }
		}

		public ushort Length
		{
			get { return (ushort)((Telegram[5] << 8) | Telegram[6]); }
		}

		#endregion

		#region 字段

		public static readonly byte[] HEADER = new byte[] {0x55, 0xAA};
		/// <summary>
		/// Starts empty, so the offset accessors throw until a subclass sets Telegram.
		/// </summary>
		private byte[] _telegram = new byte[0];

		#endregion

		#region 方法

		public CSTLoaderV2Telegram()
        {
        }
		#endregion
	}
}

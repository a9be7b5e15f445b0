/*
 * Sends one binary CST Loader V2 command and collects the reply byte by byte until a whole frame
 * is found or the link stays silent past the policy timeout. Execute holds the link's lock for the
 * entire exchange and clears a reusable buffer. It then writes the telegram and scans arriving
 * bytes for the 0x55 0xAA header. Next it checks the header CRC, reads the big-endian payload
 * length and cuts exactly one frame out of the buffer. Every failure yields a response built from
 * null.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using SelreFen.Comm;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.CRC;

namespace SelreFen.Protocols.CSTLoaderV2
{
	public class CSTLoaderV2Dispatcher : IDispatcher
	{

		#region 属性

		public IComm Client
		{
			get { return _client; }
		}

		/// <summary>
		/// 此分发器维护一个缺省的连接策略
		/// </summary>
		public IPolicy DefaultPolicy
		{
			get { return _defaultPolicy; }
			set { _defaultPolicy = value; }
		}

		#endregion

		#region 字段

		private IComm _client = null;
		private IPolicy _defaultPolicy = new CSTLoaderV2Policy();
		/// <summary>
		/// Receive buffer reused by each Execute on this instance and cleared before every send.
		/// </summary>
		private List<byte> data = new List<byte>(128);

		#endregion

		#region 方法

		public CSTLoaderV2Dispatcher(IComm client)
		{
			_client = client;
		}

		#region IDispatcher接口方法

		public IResponse Execute(ICommand command)
		{
			return Execute(Client, command, DefaultPolicy);
		}

		public IResponse Execute(ICommand command, IPolicy policy)
		{
			return Execute(Client, command, policy);
		}

		#endregion

		public IResponse Execute(IComm client, ICommand command, IPolicy policy)
		{
			// The lock stops other users of the same link from interleaving their traffic with
			// this request and reply.
			lock (client.Locker)
			{
				CRCEntity entity = new CRCEntity(CRCCoding.UIntBigEndian);
				CSTLoaderV2Command c = command as CSTLoaderV2Command;
				CSTLoaderV2Policy p = policy as CSTLoaderV2Policy;
				if (!client.IsOpen || c == null || p == null)
				{
					return new CSTLoaderV2Response(null);
				}
				data.Clear();
				// Stale input is dropped before writing so it cannot be taken for this reply.
				client.DiscardInputBuffer();
				client.Write(c.Telegram);
				if (p.Delay > 0) 
					Thread.Sleep(p.Delay);

				CSTLoaderV2Response response = null;

				int tick = Environment.TickCount;
				// start is the candidate frame's offset in data, flag1 means the header bytes
				// matched there, and flag2 means the ten-byte header passed its CRC.
				int start = 0;
				bool flag1 = false;
				bool flag2 = false;
				int dataLength = 0;
				while (true) 
				{
                    Thread.Sleep(20);  
                    int readed = client.Available;
					if (readed > 0)
					{
						while(client.Available > 0)
						{
							data.Add(client.ReadByte());

							//当JUNO接收到广播点亮命令时，会多发送一个05，所以有了下面的处理
							if (data.Count < CSTLoaderV2Telegram.HEADER.Length)
								continue;

                            // The search slides one byte per byte received: for 05 55 AA, the
                            // check at offset 0 fails, start becomes 1, and the next byte confirms
                            // the header there.
                            if (!flag1)
                            {
                                //检查HEADER
                                int m;
                                for (m = start; m < start + CSTLoaderV2Telegram.HEADER.Length; m++)
                                {
                                    if (data[m] != CSTLoaderV2Telegram.HEADER[m - start])
                                        break;
                                }

                                if (m == start + CSTLoaderV2Telegram.HEADER.Length)
                                    flag1 = true;
                                else
                                   start++;
                                continue;
                            }

							//检查头部长度
                            if (data.Count - start < CSTLoaderV2Response.RESPONSE_HEADER_LENGTH)
								continue;

                            // 校验头部CRC
                            if (!flag2)
                            {
                                // Bytes 8 and 9 hold the big-endian CRC of the first eight bytes;
                                // on a mismatch the frame is dropped and the search restarts one
                                // byte later.
                                UInt16 headerCRC = (UInt16)((data[start + 8] << 8) | data[start + 9]);
                                if (headerCRC != entity.Sum(data, start, CSTLoaderV2Response.RESPONSE_HEADER_LENGTH - 2))
                                {
                                    flag1 = false;
                                    start++;
                                    dataLength = 0;
                                    continue;
                                }

                                flag2 = true;
                                dataLength = (UInt16)((data[start + 5] << 8) | data[start + 6]);

                                // A frame is ten header bytes, plus the payload and a two-byte
                                // data CRC only when the payload is non-empty: length 4 needs 16
                                // bytes, length 0 needs 10.
                                int length = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
                                if (dataLength > 0)
                                    length = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH + dataLength + 2;
                                if(data.Count - start < length)
                                    continue;
                                
                                response = new CSTLoaderV2Response(data.GetRange(start, length));
                                break;
                            }

							// Reached after a valid header whose payload was still short; each
							// later byte repeats the size test until the frame is complete.
							int l = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
							if (dataLength > 0)
								l +=  dataLength + 2;
                            if(data.Count - start < l)
								continue;
							
							response = new CSTLoaderV2Response(data.GetRange(start, l));
                            break;
						}
						// 接收到有数据的情况下重置计时器
						tick = Environment.TickCount;
					}

					// 读取完响应直接跳出循环
					if (response != null)
						break;

					// 如果超时，跳出循环，接收结束
					int k = Environment.TickCount - tick;
					if (k >= 0)
					{
						// Silence since the last received byte is compared in milliseconds with
						// the policy timeout.
						if (k > p.Timeout)
						{
							break;
						}
					}
					else
					{
						if ((k + Int32.MaxValue - Int32.MinValue) > p.Timeout)
						{
							break;
						}
					}
				}

				return (response == null) ? new CSTLoaderV2Response(null) : response;
			}
		}
		#endregion
	}
}

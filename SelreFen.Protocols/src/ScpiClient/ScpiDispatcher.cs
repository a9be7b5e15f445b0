/*
 * Sends one SCPI text command and collects the reply until a terminator character arrives or the
 * link stays silent longer than the policy timeout. The gathered bytes are decoded as UTF-8 and
 * parsed against the command's final form, so even a partial or empty reply becomes a
 * ScpiResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using SelreFen.Comm;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.ScpiClient
{
    /// <summary>
    /// SCPI协议远程命令的数据包发送、接受解析
    /// </summary>
    public class ScpiDispatcher : IDispatcher
	{
		#region 属性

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

		private IComm _Client = null;
		private IPolicy _defaultPolicy = new ScpiPolicy();
		/// <summary>
		/// Receive buffer reused across calls on this instance and cleared before each send.
		/// </summary>
		private List<byte> data = new List<byte>(64);

		#endregion

		#region 方法

		public ScpiDispatcher(IComm client)
		{
            _Client = client;
		}

		#region IDispatcher接口方法

		public IResponse Execute(ICommand command)
		{
            return this.Execute(_Client, command, DefaultPolicy);
		}

		public IResponse Execute(ICommand command, IPolicy policy)
		{
            return this.Execute(_Client, command, policy);
		}

		#endregion

		public virtual IResponse Execute(IComm client, ICommand command, IPolicy policy)
		{
			lock (client.Locker)
			{
				ScpiCommand c = command as ScpiCommand;
				ScpiPolicy p = policy as ScpiPolicy;
				
				if ((client == null) || (!client.IsOpen) || (c == null) || (p == null))
					return ScpiResponse.Empty;
				
				data.Clear();
				string result = null;
				try
				{
					client.DiscardInputBuffer();
					client.Write(c.GetBytes());
					int readed = 0;
					int tick = Environment.TickCount;
					bool terminated = false;
					while(!terminated)
					{
						Thread.Sleep(20);
						// Reads only the bytes reported as available and stops at the first
						// terminator. Bytes of 128 or more are never compared with the
						// terminators, so multibyte UTF-8 sequences cannot end the reply early.
						while(!terminated && (readed = client.Available) > 0)
						{
							while (readed-- > 0)
							{
								byte dataByte = client.ReadByte();
								data.Add(dataByte);
								if (dataByte < 128 &&
									Array.IndexOf(c.ResponseTerminator, (char)dataByte) != -1)
								{
									terminated = true;
									break;
								}
							}
							// Any arrival of data restarts the silence timer.
							tick = Environment.TickCount;
						}
						//如果超时，跳出循环，接收结束
						if (!terminated && Environment.TickCount - tick > p.Timeout)
						{
							break;
						}
					}
				}
				catch
				{
				}

				// An exception during the exchange is swallowed, and whatever was received so far
				// is still decoded and parsed.
				result = Encoding.UTF8.GetString(data.ToArray(), 0, data.Count);
                return ScpiResponse.Parse(result, c.FinalCommand, c.ResponseTerminator);
			}
		}

		#endregion
	}
}

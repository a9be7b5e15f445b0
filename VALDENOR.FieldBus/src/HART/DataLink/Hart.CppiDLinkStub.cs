/*
 * Sends HART frames through a CPPI dispatcher as a two-step exchange: a request telegram carrying
 * the frame, then repeated response telegrams that poll for the device's reply. Initialize must
 * succeed first, because each exchange stops with DatalinkNotReadyError while the dispatcher's
 * client is closed. Every sending method holds a lock for the whole exchange, sleeps included.
 * Received data goes to OnDataReceived, or to OnDataReceivedForSDC for SendFrameForSDC. A missing
 * reply is published through Hart.ErrorPublished and also returned.
 */
using System;
using SelreFen.Protocols.Cppi;
using SelreFen.Comm.Dispatcher;
using System.Xml.Serialization;
using VALDENOR.Core;

namespace VALDENOR.FieldBus.HART.DataLink
{
	public partial class CPPIDataLink : HartDataLink
	{
		private SelreFen.Protocols.Cppi.iCppiDispatcher _DLinkStub = null;
		public SelreFen.Protocols.Cppi.iCppiDispatcher DLinkStub
		{
			get { return _DLinkStub; }
		}

		/// <summary>
		/// Created with defaults; constructors that take a CPPIDataLinkParam replace it. Retries,
		/// delays, headers and command numbers all come from whichever object is here when a frame
		/// is sent.
		/// </summary>
		private CPPIDataLinkParam _DLinkParam = new CPPIDataLinkParam();

		public CPPIDataLinkParam DLinkParam
		{
			get { return _DLinkParam; }
			private set { _DLinkParam = value;}
		}

		/// <summary>
		/// When true, the link locks on the static shared object instead of its own, so no two
		/// shared links run exchanges at the same time.
		/// </summary>
		private bool _IsShared = false;
		private bool IsShared
		{
			get { return _IsShared; }
			set { _IsShared = value; }
		}
		
		private byte _Address = 0x02;   	  //Hart 遵从短帧地址

		/// <summary>
		/// Constructors that take a parameter object or sharing flag first call a shorter
		/// constructor, then overwrite DLinkParam and IsShared. Without an address, _Address stays
		/// 0x02.
		/// </summary>
		public CPPIDataLink(Hart hart, SelreFen.Protocols.Cppi.iCppiDispatcher dispatcher, byte address)
			: base(hart)
		{
			_DLinkStub = dispatcher;
			_Address = address;
		}

		public CPPIDataLink(Hart hart, SelreFen.Protocols.Cppi.iCppiDispatcher dispatcher, byte address, CPPIDataLinkParam linkParam)
			:
			this(hart, dispatcher, address)
		{
			DLinkParam = linkParam;
		}

		public CPPIDataLink(SelreFen.Protocols.Cppi.iCppiDispatcher dispatcher, byte address)
			: base()
		{
			_DLinkStub = dispatcher;
			_Address = address;
		}

		public CPPIDataLink(SelreFen.Protocols.Cppi.iCppiDispatcher dispatcher, byte address, CPPIDataLinkParam linkParam,
			bool isShared)
			: this(dispatcher, address)
		{
			DLinkParam = linkParam;
			IsShared = isShared;
		}

		public CPPIDataLink(SelreFen.Protocols.Cppi.iCppiDispatcher dispatcher)
			: base()
		{
			_DLinkStub = dispatcher;
		}

		public CPPIDataLink(SelreFen.Protocols.Cppi.iCppiDispatcher dispatcher, CPPIDataLinkParam linkParam, bool isShared):
			this(dispatcher)
		{
			DLinkParam = linkParam;
			IsShared = isShared;
		}

		private bool Open()
		{
			if (_DLinkStub.Client.IsOpen)//连接设备成功
				return true;
			else
				return _DLinkStub.Client.Connect();
		}

		private void Close()
		{
			_DLinkStub.Client.Close();
		}

		#region IDataLink 成员

		/// <summary>
		/// Reuses an already open client and calls Connect only when the client is closed; the
		/// result tells whether the send methods can run.
		/// </summary>
		public override bool Initialize()
		{
			return Open();
		}

		#endregion

		#region IDataLink 成员

		public byte Address
		{
			get	{ return _Address; }
			set { _Address = value; }
		}

		/// <summary>
		/// SharedSynObject is static, so every link with IsShared true serializes against all the
		/// others; synObject serializes only calls made on this instance.
		/// </summary>
		private static object SharedSynObject = new object();
		private object synObject = new object();

		private object SynchronizedObject
		{
			get { return (this.IsShared ? CPPIDataLink.SharedSynObject : this.synObject); }
		}

		public override HartError SendFrame(HartFrame frame)
		{
			lock (this.SynchronizedObject)
			{
				// A null frame counts as nothing to send and returns success, before the link
				// state is even checked.
				if (frame == null)
					return HartError.NoError;
				if (_DLinkStub == null || !_DLinkStub.Client.IsOpen)			//输出设备未初始化
					return HartError.DatalinkNotReadyError;

				byte[] b1 = frame.ToBuffer();
				byte[] b2 = null;
				// With request headers configured, the data sent is a new buffer sized header
				// length plus frame length, with the header copied to the front and the frame
				// bytes copied from index 8. Without headers, the frame bytes are sent as they
				// are.
				if (DLinkParam.RequestDataHeads != null)
				{
					b2 = new byte[DLinkParam.RequestDataHeads.Length + b1.Length];
					Array.Copy(DLinkParam.RequestDataHeads, b2, DLinkParam.RequestDataHeads.Length);
					Array.Copy(b1, 0, b2, 8, b1.Length);
				}
				else
				{
					b2 = b1;
				}
				// Resends the request up to Retries times. With Retries set to 0, no telegram is
				// sent and the method goes straight to the no-response error.
				for (int r1 = 0; r1 < DLinkParam.Retries; r1++)
				{
					SelreFen.Protocols.Cppi.iCppiTelegram t1 = DLinkStub.Execute(
						new SelreFen.Protocols.Cppi.iCppiTelegram(Address, DLinkParam.RequestCommand, b2)) as iCppiTelegram;

					if (SelreFen.Protocols.Cppi.iCppiTelegram.IsStatusOk(t1))
					{
						// Waits once before polling, then sleeps the retry interval before each
						// poll, all while holding the lock. For example, with Retries 3,
						// ResponseRetries 5, a 100 ms wait and a 50 ms interval, a silent device
						// blocks for at least 3 × (100 + 5 × 50) = 1050 ms.
						System.Threading.Thread.Sleep(DLinkParam.WaittingToResponseMilliSeconds);
						for (byte r2 = 0; r2 < DLinkParam.ResponseRetries; r2++)
						{
							System.Threading.Thread.Sleep(DLinkParam.ResponseRetryIntervalMilliseconds);
							SelreFen.Protocols.Cppi.iCppiTelegram t2 = DLinkStub.Execute(
								new SelreFen.Protocols.Cppi.iCppiTelegram(Address, DLinkParam.ResponseCommand, DLinkParam.ResponseDataHeads)) as iCppiTelegram;

							if (SelreFen.Protocols.Cppi.iCppiTelegram.IsStatusOk(t2))
							{
								// The first byte of the response block picks the outcome. A 0
								// hands the block to OnDataReceived, read from index 8 up to the
								// block's length. A 2 stops polling and sends the request again.
								// Any other value, or a failed status, moves on to the next poll.
								if (t2.Block[0] == 0) //收到数据
									return OnDataReceived(t2.Block, 8, t2.Block.Length, frame);
								else if (t2.Block[0] == 2)
									break;//继续重试
							}
						}
					}
				}
				// Reached only after all requests and polls are used up. The error carries the
				// frame's command number.
				HartError error = HartError.NoResponseError(frame.Command);//未收到数据，或一直等待返回；
				HartErrorReceivedEventArgs e = new HartErrorReceivedEventArgs(error);
				Hart.ErrorPublished(e);
				return error;
			}
		}

		/// <summary>
		/// 发送命令并获取返回的数据，但是不调用OnDataReceived方法
		/// </summary>
		public override HartError SendFrameForSDC(HartFrame frame, out byte[] receivedData,
			out byte receivedDataCount, out byte[] commStatus)
		{
			// Out parameters are cleared first, so the early returns and the no-response path give
			// back null buffers and a zero count.
			receivedData = null;
			receivedDataCount = 0;
			commStatus = null;

			lock (this.SynchronizedObject)
			{
				if (frame == null)
					return HartError.NoError;
				if (_DLinkStub == null || !_DLinkStub.Client.IsOpen)			//输出设备未初始化
					return HartError.DatalinkNotReadyError;

				byte[] b1 = frame.ToBuffer();
				byte[] b2 = null;
				if (DLinkParam.RequestDataHeads != null)
				{
					b2 = new byte[DLinkParam.RequestDataHeads.Length + b1.Length];
					Array.Copy(DLinkParam.RequestDataHeads, b2, DLinkParam.RequestDataHeads.Length);
					Array.Copy(b1, 0, b2, 8, b1.Length);
				}
				else
				{
					b2 = b1;
				}
				for (int r1 = 0; r1 < DLinkParam.Retries; r1++)
				{
					SelreFen.Protocols.Cppi.iCppiTelegram t1 = DLinkStub.Execute(
						new SelreFen.Protocols.Cppi.iCppiTelegram(Address, DLinkParam.RequestCommand, b2)) as iCppiTelegram;

					if (SelreFen.Protocols.Cppi.iCppiTelegram.IsStatusOk(t1))
					{
						System.Threading.Thread.Sleep(DLinkParam.WaittingToResponseMilliSeconds);
						for (byte r2 = 0; r2 < DLinkParam.ResponseRetries; r2++)
						{
							System.Threading.Thread.Sleep(DLinkParam.ResponseRetryIntervalMilliseconds);
							SelreFen.Protocols.Cppi.iCppiTelegram t2 = DLinkStub.Execute(
								new SelreFen.Protocols.Cppi.iCppiTelegram(Address, DLinkParam.ResponseCommand, DLinkParam.ResponseDataHeads)) as iCppiTelegram;

							if (SelreFen.Protocols.Cppi.iCppiTelegram.IsStatusOk(t2))
							{
								// Same lock, buffer layout and retry timing as SendFrame; only
								// this success path differs, passing the block to
								// OnDataReceivedForSDC, which fills the out parameters.
								if (t2.Block[0] == 0) //收到数据
									return OnDataReceivedForSDC(t2.Block, 8, t2.Block.Length, frame,
										out receivedData, out receivedDataCount, out commStatus);
								else if (t2.Block[0] == 2)
									break;//继续重试
							}
						}
					}
				}
				HartError error = HartError.NoResponseError(frame.Command);//未收到数据，或一直等待返回；
				HartErrorReceivedEventArgs e = new HartErrorReceivedEventArgs(error);
				Hart.ErrorPublished(e); 
				return error;
			}
		}


		public override HartError GetBurstFrame(HartFrame frame)
		{
			lock (this.SynchronizedObject)
			{
				if (_DLinkStub == null || !_DLinkStub.Client.IsOpen)			//通讯设备未初始化
					return HartError.DatalinkNotReadyError;

				HartError error = null;
				// Sends one telegram with the fixed command 913 and no data, with no retries or
				// delays.
				SelreFen.Protocols.Cppi.iCppiTelegram t = DLinkStub.Execute(new SelreFen.Protocols.Cppi.iCppiTelegram(
					Address, 913, null)) as iCppiTelegram;
				// A reply counts only if its status is OK and it came from this link's own
				// Address; anything else is reported as no response.
				if (SelreFen.Protocols.Cppi.iCppiTelegram.IsStatusOk(t) && t.Address == Address)
				{
					// A non-empty reply is parsed from index 8, like a polled response; an empty
					// one means no burst frame was waiting. Either failure is published before it
					// is returned.
					if (t.Length > 0)
						return OnDataReceived(t.Block, 8, t.Block.Length, frame);
					else
						error = HartError.NoBurstFrameError();
				}
				else
					error = HartError.NoResponseError(255);

				HartErrorReceivedEventArgs e = new HartErrorReceivedEventArgs(error);
				Hart.ErrorPublished(e); 

				return error;
			}
		}

		public override void ClearBurstFrame()
		{

		}

		#endregion
	}
}

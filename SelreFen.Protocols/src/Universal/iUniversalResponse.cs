/*
 * Turns raw reply bytes for an iUniversalCommand into a response holding both bytes and decoded
 * text. iUniversalResponse.Parse decodes one buffer. iUniversalEchoResponse.Parse takes reply
 * chunks and, when two terminators are expected, treats the first as the device's echo of the
 * command and the second as data. Both decode the command's own bytes in the same style and strip
 * only trailing reply terminators from the data text.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
	public class iUniversalResponse : IResponse
	{
		#region 属性

		public byte[] CommandBytes
		{
			get { return _commandB; }
		}

		public string CommandStr
		{
			get { return _commandS; }
		}

		public byte[] DataBytes
		{
			get { return _dataB; }
		}

		public string DataStr
		{
			get { return _dataS; }
		}

		#endregion

		#region 字段

		protected byte[] _commandB = new byte[0];
		protected string _commandS = string.Empty;
		protected byte[] _dataB = new byte[0];
		protected string _dataS = string.Empty;
		public static readonly iUniversalResponse Empty = new iUniversalResponse();

		#endregion

		#region 方法

		protected iUniversalResponse()
		{ }

		protected iUniversalResponse(byte[] datas, string dataStr, byte[] commandb, string commandStr)
		{
            _commandB = commandb;
			_commandS = commandStr;
			_dataB = datas;
			_dataS = dataStr;
		}

		/// <summary>
		/// The command is re-encoded with the given style so CommandBytes and CommandStr match what
		/// GetBytes produces; Binary and unknown styles decode as ASCII.
		/// </summary>
		public static iUniversalResponse Parse(byte[] datas, iUniversalCommand universalCommand, iUniversalTextStyle style)
		{
			byte[] commandBytes = universalCommand.GetBytes(style);
			string dataStr = string.Empty;
			string commandStr = string.Empty;
			
			switch (style)
			{
				case iUniversalTextStyle.Utf_16:
					{
						dataStr = Encoding.Unicode.GetString(datas, 0, datas.Length);
						commandStr = Encoding.Unicode.GetString(commandBytes, 0, commandBytes.Length);
						break;
					}
				case iUniversalTextStyle.Utf_8:
					{
						dataStr = Encoding.UTF8.GetString(datas, 0, datas.Length);
						commandStr = Encoding.UTF8.GetString(commandBytes, 0, commandBytes.Length);
						break;
					}
				case iUniversalTextStyle.Ascii:
				default:
					{
						dataStr = Encoding.ASCII.GetString(datas, 0, datas.Length);
						commandStr = Encoding.ASCII.GetString(commandBytes, 0, commandBytes.Length);
						break;
					}
			}

			// DataBytes keep the raw bytes with their terminators, and only DataStr is trimmed:
			// "1.5\r\n" becomes "1.5".
			return new iUniversalResponse(datas, dataStr.TrimEnd(universalCommand.ResponseTerminator), commandBytes, commandStr);
		}

		/// <summary>
		/// Only checks for a non-null reference; the content is not inspected.
		/// </summary>
		public static bool IsStatusOk(iUniversalResponse response)
		{
			return response != null;
		}
		#endregion

	}

	public class iUniversalEchoResponse : iUniversalResponse
	{
		#region 属性

		public byte[] CommandEchoBytes
		{
			get { return _commandEchoB; }
		}

		public string CommandEchoStr
		{
			get { return _commandEchoS; }
		}

		protected byte[] _commandEchoB = new byte[0];
		protected string _commandEchoS = string.Empty;
		/// <summary>
		/// Hides the base Empty so the echo type has its own empty instance.
		/// </summary>
		public new static readonly iUniversalEchoResponse Empty = new iUniversalEchoResponse();
		#endregion

		#region 方法
		protected iUniversalEchoResponse()
		{ }

		protected iUniversalEchoResponse(byte[] datas, string dataStr, byte[] commandb, string commandStr, byte[] commandEchob, string commandEchoStr)
		{
            _commandB = commandb;
			_commandS = commandStr;
			_dataB = datas;
			_dataS = dataStr;
			_commandEchoB = commandEchob;
			_commandEchoS = commandEchoStr;
		}

		public static iUniversalEchoResponse Parse(List<byte[]> datas, iUniversalCommand universalCommand, iUniversalTextStyle style, int terminatorCount)
        {
            byte[] commandBytes = universalCommand.GetBytes(style);
			string dataStr = string.Empty;
			string commandStr = GetString(commandBytes, style);
			string commandEchoStr = string.Empty;
			byte[] dataBytes = new byte[0];
			byte[] commandEchoBytes = new byte[0];

			// With enough chunks, one expected terminator means the first chunk is data, and two
			// mean echo then data; any other count leaves everything empty.
			if (datas.Count >= terminatorCount)
			{
				switch (terminatorCount)
				{
					case 1:
					{
						dataBytes = datas[0];
						dataStr = GetString(dataBytes, style);
						break;
					}
					case 2:
					{
						commandEchoBytes = datas[0];
						commandEchoStr = GetString(commandEchoBytes, style);
						dataBytes = datas[1];
						dataStr = GetString(dataBytes, style);
						break;
					}
				}
            }
			else if (datas.Count > 0)
			{
				// With fewer chunks than expected but at least one, the first chunk is taken as
				// data and the echo stays empty.
				dataBytes = datas[0];
				dataStr = GetString(dataBytes, style);
				commandStr = GetString(commandBytes, style);
			}

			// Example with two terminators and chunks "MEAS?\r" and "1.5\r": CommandEchoStr stays
			// "MEAS?\r" untrimmed, while DataStr becomes "1.5". With no chunks, data and echo stay
			// empty.
			return new iUniversalEchoResponse(dataBytes, dataStr.TrimEnd(universalCommand.ResponseTerminator), commandBytes, commandStr, commandEchoBytes, commandEchoStr);
		}

		/// <summary>
		/// Same text-style mapping as iUniversalResponse.Parse: UTF-16 as Unicode, UTF-8 as UTF-8,
		/// anything else as ASCII.
		/// </summary>
		private static string GetString(byte[] buffer, iUniversalTextStyle style)
		{
			string str = string.Empty;
			switch (style)
			{
				case iUniversalTextStyle.Utf_16:
					{
						str = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
						break;
					}
				case iUniversalTextStyle.Utf_8:
					{
						str = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
						break;
					}
				case iUniversalTextStyle.Ascii:
				default:
					{
						str = Encoding.ASCII.GetString(buffer, 0, buffer.Length);
						break;
					}
			}
			return str;
		}
		#endregion

	}
}

/*
 * Wraps the bytes of one received CST Loader V2 frame and derives its fields and a validity
 * verdict from them. ResponseStatus checks, in order, the length and leading header, the header
 * CRC and the status byte. For a non-empty payload it then checks that the payload and its CRC are
 * present and that the CRC matches.
 */
using System;
using System.Collections.Generic;

using SelreFen.Comm.Dispatcher;
using SelreFen.CRC;

namespace SelreFen.Protocols.CSTLoaderV2
{
	public enum CSTLoaderV2ResponseStatus
	{
		/// <summary>
		/// 响应接收到且CRC校验通过
		/// </summary>
		OK,

		/// <summary>
		/// 响应接收到但CRC校验未通过
		/// </summary>
		CRCError,

		/// <summary>
		/// 响应机器返回非0错误码
		/// </summary>
		ErrorCode,

		/// <summary>
		/// 未匹配规定格式的响应
		/// </summary>
		InvalidTelegram,

		/// <summary>
		/// 命令超时，未接收到响应
		/// </summary>
		Timeout,
	}

	/// <summary>
	/// CST Loader V2版协议 - 反馈响应
	/// </summary>
	public class CSTLoaderV2Response: CSTLoaderV2Telegram
	{
		#region 属性

		public byte StatusCode
		{
			get { return Telegram[7]; }
		}

		public ushort HeaderCRC
		{
			get { return (ushort)((Telegram[8] << 8) | Telegram[9]); }
		}

		public byte[] Block
		{
			get
			{
				// Copies the Length payload bytes that follow the ten-byte header; the telegram
				// must hold them or Array.Copy throws.
				byte[] buffer = new byte[Length];
				Array.Copy(Telegram, RESPONSE_HEADER_LENGTH, buffer, 0, buffer.Length);
				return buffer;
			}
		}
		
		public ushort DataCRC
		{
			// The two bytes right after the payload, read big-endian.
			get { return (ushort)((Telegram[RESPONSE_HEADER_LENGTH + Length] << 8) | Telegram[RESPONSE_HEADER_LENGTH + Length + 1]); }
		}

		public CSTLoaderV2ResponseStatus ResponseStatus
		{
			get
			{
				CRCEntity entity = new CRCEntity(CRCCoding.UIntBigEndian);
				
				// A timed-out or rejected exchange yields ten zero bytes, which fail the 0x55 0xAA
				// comparison and report InvalidTelegram.
				if((Telegram.Length < RESPONSE_HEADER_LENGTH) || (!ArrayCompare(Telegram, 0, CSTLoaderV2Telegram.HEADER, 0, CSTLoaderV2Telegram.HEADER.Length)))
					return CSTLoaderV2ResponseStatus.InvalidTelegram;
				if(HeaderCRC != entity.Sum(Telegram, 0, RESPONSE_HEADER_LENGTH - 2))
					return CSTLoaderV2ResponseStatus.InvalidTelegram;
				if(StatusCode != 0x00)
					return CSTLoaderV2ResponseStatus.ErrorCode;
				else
				{
					if(Length == 0x0000)
						return CSTLoaderV2ResponseStatus.OK;
					else
					{
						// Example: a declared length of 4 needs 16 bytes, so a 14-byte telegram
						// reports CRCError without reading the data CRC.
						if(Telegram.Length < (RESPONSE_HEADER_LENGTH + Length) + 2)
							return CSTLoaderV2ResponseStatus.CRCError;
						else
						{
							if(DataCRC != entity.Sum(Telegram, RESPONSE_HEADER_LENGTH, Length))
								return CSTLoaderV2ResponseStatus.CRCError;
							else
								return CSTLoaderV2ResponseStatus.OK;
						}
					}
				}
			}
		}

		#endregion

		#region 字段

		public static readonly int RESPONSE_HEADER_LENGTH = 10;

		#endregion

		#region 方法

		public CSTLoaderV2Response(List<byte> buffer)
		{
			// Anything shorter than the header becomes ten zero bytes so the fixed-offset
			// accessors stay in range.
			if((buffer == null) || (buffer.Count < RESPONSE_HEADER_LENGTH))
				this.Telegram = new byte[RESPONSE_HEADER_LENGTH];
			else
			{
				this.Telegram = new byte[buffer.Count];
				buffer.CopyTo(this.Telegram);
			}
		}

		private bool ArrayCompare(byte[] buffer1, int buffer1StartIndex, byte[] buffer2, int buffer2StartIndex, int size)
		{
			for (int i = 0; i < size; i++)
			{
				if (buffer1[buffer1StartIndex + i] != buffer2[buffer2StartIndex + i])
					return false;
			}
			return true;
		}

		public bool IsOK()
		{
			return ResponseStatus == CSTLoaderV2ResponseStatus.OK;
		}

		#endregion
	}
}

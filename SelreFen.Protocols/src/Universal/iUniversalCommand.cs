/*
 * Wraps one request for a plain link as either text, encoded in a chosen text style, or raw bytes.
 * It also carries the terminator appended to text and the characters that mark the end of a reply.
 */
using System.Text;

using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
	/// <summary>
	/// 通用命令封装类
	/// </summary>
	public class iUniversalCommand : ICommand
	{
		/// <summary>
		/// 通用命令的字节形式，编码方式由Style决定
		/// </summary>
		public byte[] CommandBytes
		{
			// Encodes only the command text, without Terminator; a binary command returns its
			// bytes as given.
			get
			{
				switch(_style)
				{
					case iUniversalTextStyle.Ascii:
						{
							return Encoding.ASCII.GetBytes(_command);
						}
					case iUniversalTextStyle.Utf_8:
						{
							return Encoding.UTF8.GetBytes(_command);
						}
					case iUniversalTextStyle.Utf_16:
						{
							return Encoding.Unicode.GetBytes(_command);
						}
					case iUniversalTextStyle.Binary:
					default:
						{
							return _commandB;
						}
				}
			}
		}

		public iUniversalTextStyle Style
		{
			get { return _style; }
			private set { _style = value; }
		}

		public string Terminator
		{
			get { return _terminator; }
			set { _terminator = value; }
		}

		public char[] ResponseTerminator
		{
			get { return _responseTerminator; }
		}

		private string _command = string.Empty;
		private byte[] _commandB = new byte[0];
		private iUniversalTextStyle _style = iUniversalTextStyle.Utf_8;
		/// <summary>
		/// A single NUL character appended after the text by ToString.
		/// </summary>
		private string _terminator = "\0";
		/// <summary>
		/// Default reply terminators: NUL, carriage return and line feed.
		/// </summary>
		private char[] _responseTerminator = new char[] { '\0', '\r', '\n' };

		public iUniversalCommand(string command)
		{
			_command = command;
		}

		public iUniversalCommand(string command, string terminator)
		{
			_command = command;
			_terminator = terminator;
		}

		/// <summary>
		/// responseTerminators replaces the default set as given.
		/// </summary>
		public iUniversalCommand(string command, string terminator, char[] responseTerminators)
		{
			_command = command;
			_terminator = terminator;
			_responseTerminator = responseTerminators;
		}

		/// <summary>
		/// Binary commands leave the text empty, so ToString yields only the terminator.
		/// </summary>
		public iUniversalCommand(byte[] command)
		{
			_commandB = command;
			_style = iUniversalTextStyle.Binary;
		}

		public iUniversalCommand(byte[] command, char[] responseTerminators)
		{
			_commandB = command;
			_style = iUniversalTextStyle.Binary;
			_responseTerminator = responseTerminators;
		}

		public iUniversalCommand(string command, iUniversalTextStyle style)
		{
			_command = command;
			Style = style;
		}

		public iUniversalCommand(string command, iUniversalTextStyle style, string terminator)
		{
			_command = command;
			Style = style;
			_terminator = terminator; 
		}

		/// <summary>
		/// The style argument chooses how command plus Terminator is encoded, and Binary or unknown
		/// styles fall back to UTF-8. An instance built from bytes ignores the argument and returns
		/// its raw bytes with no terminator.
		/// </summary>
		public byte[] GetBytes(iUniversalTextStyle style)
		{
			string command = ToString();
			byte[] b = new byte[command.Length];
			if (_style == iUniversalTextStyle.Binary)
			{
				b = _commandB;
			}
			else
			{
				switch (style)
				{
					case iUniversalTextStyle.Utf_16:
						{
							b = Encoding.Unicode.GetBytes(command);
							break;
						}
					case iUniversalTextStyle.Utf_8:
					default:
						{
							b = Encoding.UTF8.GetBytes(command);
							break;
						}
					case iUniversalTextStyle.Ascii:
						{
							b = Encoding.ASCII.GetBytes(command);
							break;
						}
				}
			}
			return b;
		}

		public override string ToString()
		{
			return string.Format("{0}{1}", _command, Terminator);
		}
	}
}

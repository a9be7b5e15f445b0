using System;

namespace VALDENOR.FieldBus.HART.Common
{
	/// <summary>
	/// A class representing the possible RC's for a command.
	/// </summary>
	public class HCommandRC
	{
		/// <summary>
		/// 指令编号
		/// </summary>
		private byte _code;
		/// <summary>
		/// Returns the command RC's code byte.
		/// </summary>
		/// <returns>The response code's byte value.</returns>
		public byte Code
		{
			get
			{
				return this._code;
			}
		}


		/// <summary>
		/// 指令类型编号：0 成功；1 担警； 2～4 不同程序的错误
		/// </summary>
		private HCommandRCType _type;	
			/// <summary>
		/// Returns the RC's type.
		/// </summary>
		/// <returns>The error code's factory defined type.</returns>
		public HCommandRCType Type
		{
			get
			{
				return this._type;
			}
		}


		/// <summary>
		/// 指令返回编号含义的键。
		/// </summary>
		private string _meaningKey;	
		public string MeaningKey
		{
			get { return this._meaningKey; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="code">Response code value.</param>
		/// <param name="type">Response code type. </param>
		public HCommandRC(byte code, HCommandRCType type)
		{
			this._code = code;
			this._type = type;
			// A code built without a key falls back to RC_Undefined_KEY.
			this._meaningKey = HCommandResponseCodes.RC_Undefined_KEY;
		}

		public HCommandRC(byte code, HCommandRCType type, string meaningKey)
		{
			this._code = code;
			this._type = type;
			this._meaningKey = meaningKey;
		}

		/// <summary>
		/// 根据命令编号获得返回RC码的含义KEY。
		/// </summary>
		public virtual string GetMeaningKey(byte cmd)
		{
			// The base ignores cmd, so one key serves every command.
			return this._meaningKey;
		}
	}

	/// <summary>
	/// 多条命令共用了同一个RC码.
	/// </summary>
	public class HCommandMultipleRC : HCommandRC
	{
		public HMultipleRCDefinition[] Definitions { get { return this._definitions; } }
		private HMultipleRCDefinition[] _definitions = null; //命令集合

		/// <summary>
		/// 构造函数。
		/// </summary>
		public HCommandMultipleRC(byte code, HCommandRCType type, params HMultipleRCDefinition[] definitions)
			: base (code, type)
		{
			// This goes through the two-argument base constructor, so MeaningKey on this type is
			// always RC_Undefined_KEY. The per-command key is only available through
			// GetMeaningKey.
			this._definitions = definitions;
		}

		/// <summary>
		/// 根据命令编号，获取对应返回码的含义资源键ID。
		/// </summary>
		public override string GetMeaningKey(byte cmd) 
		{
			if (this._definitions != null)
			{
				// The first definition that lists cmd wins. A null definitions array or null
				// Commands are skipped.
				foreach (var definition in this._definitions)
				{
					if (definition.Commands != null && Array.IndexOf<byte>(definition.Commands, cmd) != -1)
					{
						return definition.MeaningKey;
					}
				}
			}
			// No match yields an empty string, unlike the base class, which returns
			// RC_Undefined_KEY for codes built without a key.
			return String.Empty;
		}
	}

	public class HMultipleRCDefinition
	{
		/// <summary>
		/// 使用了该定义的命令清单。
		/// </summary>
		public byte[] Commands { get { return this._commands; } }
		private byte[] _commands = null;

		/// <summary>
		/// 资源表的解析关键字.
		/// </summary>
		public string MeaningKey { get { return this._meaningKey; } }
		private string _meaningKey = string.Empty;

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="commands">使用了该定义的命令清单。</param>
		/// <param name="meaningKey">资源表的解析关键字</param>
		public HMultipleRCDefinition(byte[] commands, string meaningKey)
		{
			// The array reference is stored as passed, so later changes by the caller change which
			// commands match.
			this._commands = commands;
			this._meaningKey = meaningKey;
		}
	}
}

/*
 * Holds one set of header values as plain get/set properties that protobuf-net serializes, with
 * each field identified in the data by its ProtoMember number. No property checks or changes its
 * value, so any range or format rules must be kept by the code that fills or reads the object.
 */
using System;

namespace VALDENOR.UI.DataLogger
{
	/// <summary>
	/// protobuf-net builds instances through the implicit parameterless constructor, so adding a
	/// constructor with parameters also needs a parameterless one.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class LoggerHeaderPB
	{
		/// <summary>
		/// Each field backs exactly one property; strings start as null and numbers as zero until
		/// set.
		/// </summary>
		private string iD;
		private string name;
		private DateTime startTime;
		private int testTimeSeconds;
		private int intervalMilliseconds;
		private int actualSamples;
		private int version;
		private string @operator;
		private string note;
		private int ptype;
		private VALDENOR.Module.Base.ChannelFunctionType channelType;
		private int decimalSymbolIndex;
		private string dateFormat;
		private string timeFormat;
		private int triggerMode;

		/// <summary>
		/// The tag number, not the property name or its position, identifies the field on the wire.
		/// Renaming a property keeps old data readable, but changing or reusing a number makes
		/// previously written data land in the wrong property.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1)]
		public string ID
		{
			get
			{
				return this.iD;
			}
			set
			{
				this.iD = value;
			}
		}

		[global::ProtoBuf.ProtoMember(2)]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		[global::ProtoBuf.ProtoMember(3)]
		public DateTime StartTime
		{
			get
			{
				return this.startTime;
			}
			set
			{
				this.startTime = value;
			}
		}

		[global::ProtoBuf.ProtoMember(4)]
		public int TestTimeSeconds
		{
			get
			{
				return this.testTimeSeconds;
			}
			set
			{
				this.testTimeSeconds = value;
			}
		}

		[global::ProtoBuf.ProtoMember(5)]
		public int IntervalMilliseconds
		{
			get
			{
				return this.intervalMilliseconds;
			}
			set
			{
				this.intervalMilliseconds = value;
			}
		}

		[global::ProtoBuf.ProtoMember(6)]
		public int ActualSamples
		{
			get
			{
				return this.actualSamples;
			}
			set
			{
				this.actualSamples = value;
			}
		}

		[global::ProtoBuf.ProtoMember(7)]
		public int Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}

		/// <summary>
		/// Tags jump from 7 to 12, leaving 8 through 11 unassigned in this class.
		/// </summary>
		[global::ProtoBuf.ProtoMember(12)]
		public string Operator
		{
			get
			{
				return this.@operator;
			}
			set
			{
				this.@operator = value;
			}
		}

		[global::ProtoBuf.ProtoMember(13)]
		public string Note
		{
			get
			{
				return this.note;
			}
			set
			{
				this.note = value;
			}
		}

		[global::ProtoBuf.ProtoMember(14)]
		public int Ptype
		{
			get
			{
				return this.ptype;
			}
			set
			{
				this.ptype = value;
			}
		}

		/// <summary>
		/// The enum travels as its underlying integer value, so renumbering ChannelFunctionType
		/// members changes how stored headers read back.
		/// </summary>
		[global::ProtoBuf.ProtoMember(15)]
		public VALDENOR.Module.Base.ChannelFunctionType ChannelType
		{
			get
			{
				return this.channelType;
			}
			set
			{
				this.channelType = value;
			}
		}

		[global::ProtoBuf.ProtoMember(16)]
		public int DecimalSymbolIndex
		{
			get
			{
				return this.decimalSymbolIndex;
			}
			set
			{
				this.decimalSymbolIndex = value;
			}
		}

		[global::ProtoBuf.ProtoMember(17)]
		public string DateFormat
		{
			get
			{
				return this.dateFormat;
			}
			set
			{
				this.dateFormat = value;
			}
		}

		[global::ProtoBuf.ProtoMember(18)]
		public string TimeFormat
		{
			get
			{
				return this.timeFormat;
			}
			set
			{
				this.timeFormat = value;
			}
		}

		[global::ProtoBuf.ProtoMember(19)]
		public int TriggerMode
		{
			get
			{
				return this.triggerMode;
			}
			set
			{
				this.triggerMode = value;
			}
		}
	}
}

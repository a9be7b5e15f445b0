/*
 * Writes sensor trim settings to a HART pressure transmitter. Setting the low or high trim point
 * sends command 144 or 145, and setting the restore value sends command 139. The constructor
 * registers a parser for each of these commands in the base class's sensor trim table, and each
 * parser returns NoError without reading the frame.
 */
using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
	public class VDD_0012 : HartPresureTransmitterDevice
	{
		public VDD_0012(Hart hart, VALDENOR.FieldBus.HART.Device.UniqueIdentifier uniqIdentifier)
			: base(hart, uniqIdentifier)
		{
			base.SensorTrimCommandParsers[145] = new CommandParserHandler(Command145_Parser);
			base.SensorTrimCommandParsers[144] = new CommandParserHandler(Command144_Parser);
			base.SensorTrimCommandParsers[139] = new CommandParserHandler(Command139_Parser);
		}

		public HartError Command144_Parser(HartFrame rcvFrame)
		{
			return HartError.NoError;
		}

		public HartError Command145_Parser(HartFrame rcvFrame)
		{
			return HartError.NoError;
		}

		public HartError Command139_Parser(HartFrame rcvFrame)
		{

			return HartError.NoError;
		}

		/// <summary>
		/// 低限修调点
		/// </summary>
		public override float LowTrimPoint
		{
			get
			{
				return base.LowTrimPoint;
			}
			set
			{
				// The payload is 5 bytes: byte 0 holds the current unit code, and bytes 1 to 4
				// hold the trim value as converted by Hart.FloatToBytes.
				byte[] values = new byte[5];
				values.SetValue(iPV_Unit_Code.Value, 0);
				Array.Copy(Hart.FloatToBytes(value), 0, values, 1, 4);

				HartError err = SendCommand(144, values);
				// Any returned error becomes a HartException, so a failed write reaches the
				// caller.
				if (!HartError.IsNullOrNoError(err))
				{
					throw new HartException(err);
				}
			}
		}
		/// <summary>
		/// 高限修调点
		/// </summary>
		public override float HighTrimPoint
		{
			get
			{
				return base.HighTrimPoint;
			}
			set
			{
				byte[] values = new byte[5];
				values.SetValue(iPV_Unit_Code.Value, 0);
				Array.Copy(Hart.FloatToBytes(value), 0, values, 1, 4);

				HartError err = SendCommand(145, values);
				if (!HartError.IsNullOrNoError(err))
				{
					throw new HartException(err);
				}
			}
		}
		/// <summary>
		/// 恢复出厂修调
		/// </summary>
		public override byte TrimRestore
		{
			set
			{
				// No payload is sent, and the assigned value is ignored.
				HartError err = SendCommand(139, null);
				if (!HartError.IsNullOrNoError(err))
				{
					throw new HartException(err);
				}
			}
		}
	}
}

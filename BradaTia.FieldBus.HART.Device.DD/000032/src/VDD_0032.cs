using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// DeviceDriver
    /// </summary>
    public class VDD_0032 : HartPresureTransmitterDevice
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="hart">Hart 구조체</param>
        /// <param name="uniqIdentifier">UniQue Identifer</param>
        public VDD_0032(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier) 
		{
			//센서교정을 위한 추가 명령어 처리
			base.SensorTrimCommandParsers[135] = new CommandParserHandler(this.Command135_Parser);
			// Lower trim uses command 145 here, not the next number after 135; each handler is
			// keyed by the command number LowTrimPoint and HighTrimPoint send.
			base.SensorTrimCommandParsers[145] = new CommandParserHandler(this.Command145_Parser);
			base.SensorTrimCommandParsers[136] = new CommandParserHandler(this.Command136_Parser);
        }

        /// <summary>
        /// 135. Upper Trim 응답 처리
        /// </summary>
        /// <param name="rcvFrame">응답 프레임</param>
        /// <returns>Error</returns>
        public HartError Command135_Parser(HartFrame rcvFrame)
        {
            // The reply carries nothing this driver reads, so any frame counts as success; a
            // failed command surfaces through SendCommand's error instead.
            return HartError.NoError;
        }

        /// <summary>
        /// 145. Lower Trim 응답 처리
        /// </summary>
        /// <param name="rcvFrame">응답 프레임</param>
        /// <returns>Error</returns>
        public HartError Command145_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// 136. 공장 출고 데이터 복원 응답 처리
        /// </summary>
        /// <param name="rcvFrame">응답 프레임</param>
        /// <returns>Error</returns>
        public HartError Command136_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

		/// <summary>
		/// Lower Trim을 행한다(Zero Value를 변경 할 수 있다.)(145)
		/// </summary>
		public override float LowTrimPoint
		{
			set
			{
				// Request layout is 5 bytes: byte 0 is the primary variable unit code, bytes 1 to
				// 4 are the trim point as a float.
				byte[] requestData = new byte[5];
				// The trim point is read in the device's current primary unit, so it must be given
				// in that unit.
				requestData.SetValue(iPV_Unit_Code.Value ,0);	// [0] iPV_Unit_Code
				Array.Copy(Hart.FloatToBytes(value), 0, requestData, 1, 4);
				// A null or no-error result passes; any other error is thrown, so a failed trim
				// never returns quietly.
				HartError err = SendCommand(145, requestData);
				if(!HartError.IsNullOrNoError(err))
					throw new HartException(err);
			}
		}

		/// <summary>
		/// Upper Trim을 행한다(Span Value를 변경 할 수 있다.)(135)
		/// </summary>
		public override float HighTrimPoint
		{
			set
			{
				byte[] requestData = new byte[5];
				requestData.SetValue(iPV_Unit_Code.Value,0);	// [0] iPV_Unit_Code
				Array.Copy(Hart.FloatToBytes(value), 0, requestData, 1, 4);
				HartError err = SendCommand(135, requestData);
				if(!HartError.IsNullOrNoError(err))
					throw new HartException(err);
			}
		}

		/// <summary>
		/// 공장 출고 데이터
		/// </summary>
		public override byte TrimRestore
		{
			set
			{
				// Factory restore sends no data bytes; the value assigned to the property is never
				// used.
				HartError err = SendCommand(136, null);
				if(!HartError.IsNullOrNoError(err))
					throw new HartException(err);
			}
		}
    }
}

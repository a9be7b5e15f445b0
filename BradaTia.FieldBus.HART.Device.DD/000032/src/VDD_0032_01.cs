using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// DeviceDriver
    /// </summary>
    public class VDD_0032_01 : HartPresureTransmitterDevice
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="hart">Hart 구조체</param>
        /// <param name="uniqIdentifier">UniQue Identifer</param>
        public VDD_0032_01(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier) 
		{
			//센서교정을 위한 추가 명령어 처리
			base.SensorTrimCommandParsers[131] = new CommandParserHandler(this.Command131_Parser);
			// This revision uses 131 for upper and 132 for lower trim and registers no
			// factory-restore handler.
			base.SensorTrimCommandParsers[132] = new CommandParserHandler(this.Command132_Parser);
        }

        /// <summary>
        /// 131. Upper Trim 응답 처리
        /// </summary>
        /// <param name="rcvFrame">응답 프레임</param>
        /// <returns>Error</returns>
        public HartError Command131_Parser(HartFrame rcvFrame)
        {
            // The reply is not inspected; success or failure comes only from SendCommand.
            return HartError.NoError;
        }

        /// <summary>
        /// 132. Lower Trim 응답 처리
        /// </summary>
        /// <param name="rcvFrame">응답 프레임</param>
        /// <returns>Error</returns>
        public HartError Command132_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

		/// <summary>
		/// Lower Trim을 행한다(132)
		/// </summary>
		public override float LowTrimPoint
		{
			set
			{
				// Same 5-byte layout as the other revision: unit code in byte 0, float trim point
				// in bytes 1 to 4.
				byte[] requestData = new byte[5];
				requestData.SetValue(iPV_Unit_Code.Value ,0);	// [0] iPV_Unit_Code
				Array.Copy(Hart.FloatToBytes(value), 0, requestData, 1, 4);
				// Any error other than null or no-error is thrown as a HartException.
				HartError err = SendCommand(132, requestData);
				if(!HartError.IsNullOrNoError(err))
					throw new HartException(err);
			}
		}

		/// <summary>
		/// Upper Trim을 행한다(131)
		/// </summary>
		public override float HighTrimPoint
		{
			set
			{
				byte[] requestData = new byte[5];
				requestData.SetValue(iPV_Unit_Code.Value,0);	// [0] iPV_Unit_Code
				Array.Copy(Hart.FloatToBytes(value), 0, requestData, 1, 4);
				HartError err = SendCommand(131, requestData);
				if(!HartError.IsNullOrNoError(err))
					throw new HartException(err);
			}
		}
    }
}

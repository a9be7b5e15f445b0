/*
 * Extends a HART universal device with the common-practice commands: write methods that send
 * commands 34–47, 59, 108 and 109, and parsers that decode their replies into cached values. Each
 * write first marks the cached values it affects Bad, then calls SendCommand with a payload laid
 * out as the matching parser reads it. When a reply is handled, GetCommandParser picks a handler
 * by command number, and the handler stores the decoded values and marks them Good. The properties
 * wrap the write methods and turn any error other than NoError into a HartException.
 */
using System;
using VALDENOR.FieldBus.HART.Common;

namespace VALDENOR.FieldBus.HART.Device
{
    //公用设备
    public class HartCommonDevice : HartUniversalDevice
    {
        /// <summary>
        /// Derived only from command 40 replies: 0 when the reported current is exactly 0,
        /// otherwise 1.
        /// </summary>
        protected HValueStatus<byte> _iFixed_Current_Flag;
        //hart:用于消息发送 
        //uniqIdentifier:唯一标识符
        public HartCommonDevice(Hart hart,UniqueIdentifier uniqIdentifier)
            :
            base(hart,uniqIdentifier)
        {
        }
        /// <summary>
        /// The base lookup runs first, so a command number the base class already handles keeps its
        /// base parser. A number neither class knows yields null.
        /// </summary>
        protected override CommandParserHandler GetCommandParser(byte command)
        {
            CommandParserHandler cmdParser = base.GetCommandParser(command);
            if (cmdParser != null)
            {
                return cmdParser;
            }
            switch (command)
            { 
                case 34:
                    return new CommandParserHandler(Command34_ParseData);
                case 35:
                    return new CommandParserHandler(Command35_ParseData);
                case 40:
                    return new CommandParserHandler(Command40_ParseData);
                case 43:
                    return new CommandParserHandler(Command43_ParseData);
                case 44:
                    return new CommandParserHandler(Command44_ParseData);
                case 45:
                    return new CommandParserHandler(Command45_ParseData);
                case 46:
                    return new CommandParserHandler(Command46_ParseData);
                case 47:
                    return new CommandParserHandler(Command47_ParseData);
                case 59:
                    return new CommandParserHandler(Command59_ParseData);
                case 108:
                    return new CommandParserHandler(Command108_ParseData);
                case 109:
                    return new CommandParserHandler(Command109_ParseData);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Read-only; it changes only when a command 40 reply is parsed.
        /// </summary>
        public HValueStatus<byte> iFixed_Current_Flag
        {
            get
            {
                return _iFixed_Current_Flag;
            }
        }
        #region 命令解释
        //命令34解释
        protected HartError Command34_ParseData(HartFrame rcvFrame)
        {
            // Damping is a float decoded from the reply data at offset 0.
            _iDamping.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iDamping.Status = HValueStatus.Good;
            return HartError.NoError;
        }
        //命令35解释
        private HartError Command35_ParseData(HartFrame rcvFrame)
        {
            // Reply layout: byte 0 is the range unit code, the float at offset 1 is URV and the
            // float at offset 5 is LRV. This is the same 9-byte layout WriteRange sends, with URV
            // before LRV.
            _iRange_Unit_Code.Value = rcvFrame.Data[0];
            _iRange_Unit_Code.Status = HValueStatus.Good;
            _iURV.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
            _iURV.Status = HValueStatus.Good;
            _iLRV.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
            _iLRV.Status = HValueStatus.Good;
            return HartError.NoError;
        }
        //命令40解释
        private HartError Command40_ParseData(HartFrame rcvFrame)
        {
            _iCurrent.Value              = Hart.BytesToFloat(rcvFrame.Data,0);
            _iCurrent.Status             = HValueStatus.Good;
            // The comparison is exact: a reply of 0.0 gives flag 0, while 4.0, or even 0.001,
            // gives flag 1.
            if (_iCurrent.Value == 0)
                _iFixed_Current_Flag.Value = 0;
            else
                _iFixed_Current_Flag.Value = 1;
     
            _iFixed_Current_Flag.Status = HValueStatus.Good;
            return HartError.NoError;
        }
        //命令43解释
        private HartError Command43_ParseData(HartFrame rcvFrame)
        {
            // A command 43 reply updates no cached value.
            return HartError.NoError;
        }
        //命令44解释
        protected HartError Command44_ParseData(HartFrame rcvFrame)
        {
            // Only the PV unit code is refreshed here; the range and sensor values that
            // WritePVUnit marked Bad stay Bad until their own commands are parsed.
            _iPV_Unit_Code.Value = rcvFrame.Data[0];
            _iPV_Unit_Code.Status = HValueStatus.Good;
           
            return HartError.NoError;
        }
        //命令45解释
        private HartError Command45_ParseData(HartFrame rcvFrame)
        {
            // Command 45 and command 46 replies both refresh the cached loop current from the
            // float at offset 0.
            _iCurrent.Value     = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iCurrent.Status    = HValueStatus.Good;
            return HartError.NoError;
        }
        //命令46解释
        private HartError Command46_ParseData(HartFrame rcvFrame)
        {
            _iCurrent.Value     = Hart.BytesToFloat(rcvFrame.Data,0);
            _iCurrent.Status    = HValueStatus.Good;
            return HartError.NoError;
        }
        //命令47解释
        private HartError Command47_ParseData(HartFrame rcvFrame)
        {
            _iTransfer_Function_Code.Value  = rcvFrame.Data[0];
            _iTransfer_Function_Code.Status = HValueStatus.Good;
            return HartError.NoError;
        }
        private HartError Command59_ParseData(HartFrame rcvFrame)
        {
            // The preamble count goes into IdentifierInfo, which has no status flag to update.
            IdentifierInfo.Preambles = rcvFrame.Data[0];
            return HartError.NoError;
        }

        private HartError Command108_ParseData(HartFrame rcvFrame)
        {
            _iBurst_Command.Value = rcvFrame.Data[0];
            _iBurst_Command.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        private HartError Command109_ParseData(HartFrame rcvFrame)
        {
            _iBurst_Mode_Code.Value = rcvFrame.Data[0];
            _iBurst_Mode_Code.Status = HValueStatus.Good;
            // After a burst mode change, the burst command status becomes Initial, so a previously
            // cached burst command is no longer reported as Good.
            _iBurst_Command.Status = HValueStatus.Initial;
            return HartError.NoError;
        }
        #endregion

        /// <summary>
        /// Returns the cached byte for two command names and defers every other name to the base
        /// class; a null or empty name returns null without calling the base.
        /// </summary>
        public override byte[] GetSpecialLogicCommandReplyData(string commandName)
        {
            byte[] data = null;
            if (!string.IsNullOrEmpty(commandName))
            {
                switch (commandName)
                {
                    case "Write_Burst_Mode_Code":
                        data = new byte[1];
                        data[0] = _iBurst_Mode_Code.Value;
                        break;
                    case "Write_Burst_Command":
                        data = new byte[1];
                        data[0] = _iBurst_Command.Value;
                        break;
                    default:
                        data = base.GetSpecialLogicCommandReplyData(commandName);
                        break;
                }
            }
            return data;
        }

        #region 写方法
        /// <summary>
        /// Marking damping Bad first means the old cached value is not reported Good until a
        /// command 34 reply is parsed.
        /// </summary>
        protected HartError WriteDamping(float damping)
        {
            _iDamping.Status    = HValueStatus.Bad;
            byte[] bs           = Hart.FloatToBytes(damping);
            return this.SendCommand(34, bs);
        }

        public HartError WriteRange(byte rangeUnitCode, float lrv, float urv)
        {
            _iRange_Unit_Code.Status = HValueStatus.Bad;
            _iLRV.Status = HValueStatus.Bad;
            _iURV.Status = HValueStatus.Bad;
            // The PV decimal value is also marked Bad, although the command 35 parser does not
            // refresh it.
            _iPVDecimal.Status = HValueStatus.Bad;
            // Example: WriteRange(u, 0f, 100f) gives values[0]=u, the bytes of 100 at 1–4 and the
            // bytes of 0 at 5–8. The 0X23 below is command 35.
            byte[] values = new byte[9]; // 1 +  4 + 4
            values.SetValue(rangeUnitCode, 0);
            Array.Copy(Hart.FloatToBytes(urv), 0, values, 1, 4);
            Array.Copy(Hart.FloatToBytes(lrv), 0, values, 5, 4);
            return SendCommand(0X23, values);
        }
      
        public HartError WriteFixedCurrent(float current)
        {
            _iCurrent.Status    = HValueStatus.Bad;
            byte[] bs           = Hart.FloatToBytes(current);
            return this.SendCommand(40, bs); 
        }

        public HartError WritePVZero()
        {
            // Command 43 carries no payload.
            return this.SendCommand(43, null);
        }

        public virtual HartError WritePVUnit(byte pvUnitCode)
        {
            // The lock keeps the status invalidation and the send together with respect to other
            // code that locks syncObject. A PV unit change invalidates the range, sensor-limit and
            // decimal values as well as the unit itself.
            lock (syncObject)
            {
                _iPV_Unit_Code.Status = HValueStatus.Bad;

                _iURV.Status = HValueStatus.Bad;
                _iLRV.Status = HValueStatus.Bad;
                _iRange_Unit_Code.Status = HValueStatus.Bad;
                _iSensor_Unit_Code.Status = HValueStatus.Bad;
                _iSensor_Lower_Limit.Status = HValueStatus.Bad;
                _iSensor_Upper_Limit.Status = HValueStatus.Bad;
                _iSensor_Min_Span.Status = HValueStatus.Bad;
                _iPVDecimal.Status = HValueStatus.Bad;

                return this.SendCommand(44, new byte[] { pvUnitCode });
            }
        }
        public HartError WriteLoopCurrentZero(float measuredCurrent)
        {
            _iCurrent.Status    = HValueStatus.Bad;
            byte[] bs           = Hart.FloatToBytes(measuredCurrent);
            return this.SendCommand(45, bs);
        }

        public HartError WriteLoopCurrentGain(float measuredCurrent)
        {
            _iCurrent.Status    = HValueStatus.Bad;
            byte[] bs           = Hart.FloatToBytes(measuredCurrent);
            return this.SendCommand(46, bs);
        }

        public HartError WriteTransferFunction(byte transferFunc)
        {
            _iTransfer_Function_Code.Status = HValueStatus.Bad;
            return this.SendCommand(47, new byte[] { transferFunc });
        }
        
        public HartError WritePreambles(byte preambles)
        {
            return this.SendCommand(59, new byte[]{preambles});
        }

        public HartError WriteBurstCommand(byte[] commandNumber)
        {
            // Only a one-byte array is sent. Null or any other length sends nothing and still
            // returns NoError, so a caller cannot tell a skipped write from a successful one.
            if (commandNumber != null && commandNumber.Length == 1)
            {
                _iBurst_Command.Status = HValueStatus.Bad;
                return this.SendCommand(108, new byte[] { commandNumber[0] });
            }
            return HartError.NoError;
        }

        public HartError WriteBurstModeCode(byte[] burstModeCode)
        {
            if (burstModeCode != null && burstModeCode.Length == 1)
            {
                _iBurst_Mode_Code.Status = HValueStatus.Bad;
                HartError err = this.SendCommand(109, new byte[] { burstModeCode[0] });
                // The data link's burst frame is cleared only when the send succeeded and the new
                // mode code is 0x00.
                if (HartError.IsNullOrNoError(err) && burstModeCode[0] == 0x00)
                {
                    Hart.DataLink.ClearBurstFrame();
                }
                return err;
            }
            return HartError.NoError;
        }

        #endregion
        /// <summary>
        /// Write-only. IsNullOrNoError treats a null error as success, so only a non-null error
        /// other than NoError throws.
        /// </summary>
        public virtual float FixedCurrent
        {
            set
            {
                HartError err = this.WriteFixedCurrent(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        #region 属性
        /// <summary>
        /// The getter reads the base class value; the setter sends command 34 with the new damping.
        /// </summary>
        public float Damping
        {
            get
            {
                return base.Damping;
            }
            set
            {
                HartError err = this.WriteDamping(value);
                if (!HartError.IsNullOrNoError( err ) )
                    throw new HartException(err);
            }
        }
        public float LRV
        {
            get
            {
                return base.LRV;
            }
            set
            {
                // The setter reuses the cached unit code and URV, so whatever is cached is sent,
                // even if its status is Bad. Example: cached URV 100, set LRV 20 → sends (unit,
                // URV 100, LRV 20).
                HartError err = this.WriteRange(this.iRange_Unit_Code.Value, value, this.iURV.Value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        public float URV
        {
            get
            {
                return base.URV;
            }
            set
            {
                HartError err = this.WriteRange(this.iRange_Unit_Code.Value, this.iLRV.Value, value );
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public string PVUnit
        {
            get
            {
                return base.PVUnit;
            }
            set
            {
                // An unknown unit name makes this setter do nothing, with no exception.
                HUnit unit = HUnit.GetUnitByName(value);
                if (unit != null)
                {
                    HartError err = this.WritePVUnit(unit.Code);
                    if (!HartError.IsNullOrNoError(err))
                        throw new HartException(err);
                }   
            }
        }

        public byte PVUnitCode
        {
            get
            {
                return base.PVUnitCode;
            }
            set
            {
                HartError err = this.WritePVUnit(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public virtual float LoopCurrentZero
        {
            set
            {
                HartError err = this.WriteLoopCurrentZero(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public virtual float LoopCurrentGain
        {
            set
            {
                HartError err = this.WriteLoopCurrentGain(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public byte TransferFunction
        {
            get
            {
                return base.TransferFunctionCode;
            }
            set
            {
                HartError err = this.WriteTransferFunction(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        /// <summary>
        /// The assigned bool is ignored: any assignment sends a fixed current of 0.0, which the
        /// command 40 parser reports as flag 0.
        /// </summary>
        public virtual bool ExitFixedCurrent
        {
            set
            {
                this.FixedCurrent = 0.0f;
            }
        }

        /// <summary>
        /// The assigned value is ignored; any assignment fixes the current at 4.0.
        /// </summary>
        public virtual bool EntryDAZero
        {
            set
            {
                this.FixedCurrent = 4.0f;
            }
        }
        /// <summary>
        /// The assigned value is ignored; any assignment fixes the current at 20.0.
        /// </summary>
        public virtual bool EntryDAGain
        {
            set
            {
                this.FixedCurrent = 20.0f;
            }
        }
        /// <summary>
        /// The getter reads the base value; the setter sends command 59, whose reply updates
        /// IdentifierInfo.
        /// </summary>
        public byte Preambles
        {
            get
            {
                return base.Preambles;
            }
            set
            {
                HartError err = this.WritePreambles(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        #endregion
        /// <summary>
        /// The assigned float is ignored; any assignment sends command 43 with no data.
        /// </summary>
        public virtual float PVZero
        {
            set
            {
                HartError err = this.WritePVZero();
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        /// <summary>
        /// Returns false here; derived device classes may override it.
        /// </summary>
        public virtual bool IsTemperatureHart
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false here; derived device classes may override it.
        /// </summary>
        public virtual bool IsSecondSensorEnable
        {
            get { return false; }
        }
    }
}

/*
 * Adapts a single-sensor HART temperature transmitter to the temperature-transmitter base class by
 * mapping its sensor type, wiring, serial number, damping, unit and trim properties onto numbered
 * device commands. Property accessors call private Read/Write helpers that build byte payloads and
 * pass them to SendCommand. The Command*_ParseData handlers, registered in the constructor under
 * the same command numbers those helpers send, copy reply fields into the base class's cached
 * values or into trimResult. Write helpers mark the cached sensor type and wire values invalid
 * first, so later getters fetch them again. A sensor trim runs in a fixed order: trim mode 4, the
 * trim point command, about 24 seconds of waiting with progress notifications, then a command 48
 * status read. The dictionaries at the top supply display names for sensor and wire codes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0026_2618_3And4 : HartTemperatureTransmitterDevice
    {
        #region Private members
        /// <summary>
        /// Byte 2 of the last command 48 reply with data. ReadMoreStatus hands it out, and the trim
        /// methods then check its bits 0x08 and 0x10.
        /// </summary>
        byte trimResult;
        /// <summary>
        /// Sensor type codes the device accepts, with display names. GetSensorClass treats any code
        /// missing here as INVALID, and GetSensorName and GetSensorNames read from it.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>{
            {0x00, "Ohms"},
            {0x01, "PT100, a=385"},
            {0x02, "PT100, a=392"},
            {0x03, "PT200, a=385"},
            {0x04, "PT500, a=385"},
            {0x05, "Ni120"},
            {0x80, "Millivolts"},
            {0x81, "T/C type B"},
            {0x82, "T/C type E"},
            {0x83, "T/C type J"},
            {0x84, "T/C type K"},
            {0x85, "T/C type N"},
            {0x86, "T/C type R"},
            {0x87, "T/C type S"},
            {0x88, "T/C type T"},
            {0x89, "T/C type DIN L"},
            {0x8C, "T/C type DIN U"}
        };
        /// <summary>
        /// Wire counts this device offers, keyed by the byte sent as the second data byte of
        /// command 131.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>
        {
            {0x02, "2Wire"},
            {0x03, "3Wire"},
            {0x04, "4Wire"}
        };

        /// <summary>
        /// Registers reply parsers keyed by command number. Each Read/Write helper below sends the
        /// hex form of one of these numbers, for example 0x82 for 130 and 0x83 for 131.
        /// </summary>
        public VDD_0026_2618_3And4(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            //message headers
            this.TemperatureSensorsCommandParsers[130] = new CommandParserHandler(this.Command130_ParseData);
            this.TemperatureSensorsCommandParsers[131] = new CommandParserHandler(this.Command131_ParseData);
            this.TemperatureSensorsCommandParsers[49] = new CommandParserHandler(this.Command49_ParseData);
            this.TemperatureSensorsCommandParsers[34] = new CommandParserHandler(this.Command34_ParseData);
            this.TemperatureSensorsCommandParsers[159] = new CommandParserHandler(this.Command159_ParseData);
            this.TemperatureSensorsCommandParsers[181] = new CommandParserHandler(this.Command181_ParseData);
            this.TemperatureSensorsCommandParsers[135] = new CommandParserHandler(this.Command135_ParseData);
            this.TemperatureSensorsCommandParsers[48] = new CommandParserHandler(this.Command48_ParseData);
            this.TemperatureSensorsCommandParsers[191] = new CommandParserHandler(this.Command191_ParseData);
            this.TemperatureSensorsCommandParsers[192] = new CommandParserHandler(this.Command192_ParseData);
        }
        #endregion

        #region Command Parser methods

        /// <summary>
        /// Command 130 message parser
        /// </summary>
        /// <param name="rcvFrame">Received frame instance</param>
        /// <returns>It is device operation error if not HartError.NoError</returns>
        private HartError Command130_ParseData(HartFrame rcvFrame)
        {
            // An empty reply leaves both cached values and their statuses as they were, so a
            // status set to invalid by a write helper stays invalid.
            if (rcvFrame.DataCount > 0)
            {
                // Reply layout: byte 0 is the sensor type code, byte 1 the wire count. Both are
                // marked good only here.
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.eStatusGood;
                _iWire_01.Value = rcvFrame.Data[1];
                _iWire_01.Status = HValueStatus.eStatusGood;
            }

            // Returns NoError in every case, so the caller's error comes from the send itself, not
            // from the reply contents.
            return HartError.NoError;
        }

        /// <summary>
        /// Command 131 message parser
        /// </summary>
        /// <param name="rcvFrame">Received frame instance</param>
        /// <returns>It is device operation error if not HartError.NoError</returns>
        private HartError Command131_ParseData(HartFrame rcvFrame)
        {
            // Replies to command 131, the write used by WriteSensorType and WriteWires, use the
            // same two-byte layout as command 130. A successful write therefore refreshes the
            // cache.
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.eStatusGood;
                _iWire_01.Value = rcvFrame.Data[1];
                _iWire_01.Status = HValueStatus.eStatusGood;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command 49
        /// </summary>
        private HartError Command49_ParseData(HartFrame rcvFrame)
        {
            // The three reply bytes are most significant first. For Data = 12 34 56 (hex), the
            // array becomes 56 34 12 00, which reads little-endian as 0x00123456.
            _iSensor_SN.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[2], rcvFrame.Data[1], rcvFrame.Data[0], 0 }, 0);
            _iSensor_SN.Status = HValueStatus.eStatusGood;

            return HartError.NoError;
        }

        /// <summary>
        /// Command 34
        /// </summary>
        private HartError Command34_ParseData(HartFrame rcvFrame)
        {

            // Damping arrives as a four-byte float at offset 0 and is the value SensorDamping01
            // reads through ReadDamping.
            _iDamping.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iDamping.Status = HValueStatus.eStatusGood;

            return HartError.NoError;
        }

        /// <summary>
        /// Command 159
        /// </summary>
        private HartError Command159_ParseData(HartFrame rcvFrame)
        {

            // Command 159 (0x9F, sent by WriteConstantCurrentMode) and the parsers below for 181,
            // 135, 191 and 192 accept the reply without reading any data.
            return HartError.NoError;
        }

        /// <summary>
        /// Command 181
        /// </summary>
        private HartError Command181_ParseData(HartFrame rcvFrame)
        {

            return HartError.NoError;
        }

        /// <summary>
        /// Command 135
        /// </summary>
        private HartError Command135_ParseData(HartFrame rcvFrame)
        {


            // Command 135 is the trim mode write. Its reply is not stored, and the trim methods
            // check only the returned error.
            return HartError.NoError;
        }

        /// <summary>
        /// Command 191
        /// </summary>
        private HartError Command191_ParseData(HartFrame rcvFrame)
        {


            // Command 191 (0xBF) is the lower trim point write. Its outcome is judged later from
            // the command 48 status, not from this reply.
            return HartError.NoError;
        }

        /// <summary>
        /// Command 192
        /// </summary>
        private HartError Command192_ParseData(HartFrame rcvFrame)
        {


            return HartError.NoError;
        }

        /// <summary>
        /// Command 48
        /// </summary>
        private HartError Command48_ParseData(HartFrame rcvFrame)
        {
            // Only byte 2 of the reply is kept. If the reply has no data, trimResult keeps its
            // earlier value.
            if (rcvFrame.DataCount > 0)
            {
                trimResult = rcvFrame.Data[2];
            }

            return HartError.NoError;
        }


        #endregion

        #region members from INTERFACE Device and DD

        public override TrimInfoMode DeviceTrimInfoMode
        {
            // Reports TCSInfo as this device's trim info mode to the base class.
            get { return TrimInfoMode.TCSInfo; }
        }
        #endregion

        #region members from INTERFACE HartTemperatureTransmitterBase

        public override bool IsSecondSensorEnable
        {
            // Only the first sensor is exposed, and every sensor property in this class uses the
            // 01 suffix.
            get { return false; }
        }

        #endregion

        #region sensor interface
        /// <summary>
        /// Temperature value
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float val;
                // Each get sends a device read; nothing is cached here. If the read fails, val is
                // whatever ReadVolatilePV left in it.
                HartError error = ReadVolatilePV(out val);
                // The final argument is false on every read path in this class and true on every
                // write path.
                ManagerPropertyHartError("SensorValue01", error, false);

                return val;
            }
        }

        public override byte SensorUnit01
        {
            get
            {
                byte unit;
                // Like SensorValue01, the unit is read from the device on every get, and the
                // setter writes it straight back.
                HartError error = ReadPVUnitCode(false,out unit);

                ManagerPropertyHartError("SensorUnit01", error, false);
                return unit;
            }
            set
            {
                HartError error = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", error, true);
            }
        }

        public override SensorClass SensorClassType01
        {
            // Uses the cached type value with no device read, so the class follows the last parsed
            // or written type.
            get { return GetSensorClass(this.iSensor_Type_01.Value); }
            // Assignments are ignored; the class is always derived from the sensor type code.
            protected set { }
        }

        public override byte SensorType01
        {
            get
            {
                // Always goes to the device: ReadSensorTypeAndWires marks the type invalid and
                // sends command 130, whose parser refills both type and wires.
                HartError error = ReadSensorTypeAndWires();
                
                ManagerPropertyHartError("SensorType01", error, false);
                // If the reply had no data, this returns the previous cached code even though its
                // status is now invalid.
                return _iSensor_Type_01.Value;

            }
            set
            {
                HartError error = WriteSensorType(value);


                ManagerPropertyHartError("SensorType01", error, true);
            }
        }

        public override byte Wires01
        {
            get
            {
                // Reads from the device only when the cached wire value is not good, such as after
                // a type or wire write. Otherwise it returns the cache.
                if (!_iWire_01.IsGood)
                {
                    HartError error = ReadSensorTypeAndWires();
                    ManagerPropertyHartError("Wires01", error, false);
                }
                return _iWire_01.Value;
            }
            set
            {
                // Counts above 2 are dropped for millivolt and thermocouple types without a device
                // write or error report. For example, type 0x84 (TCS015) with value 3 returns
                // here.
                if (value > 2 && (SensorClassType01 == SensorClass.MV || SensorClassType01 == SensorClass.TCS015))
                {
                    return;
                }

                HartError error = WriteWires(value);


                ManagerPropertyHartError("Wires01", error, true);
            }
        }

        public override uint SensorSN01
        {
            get
            {
                uint _uintSensorSN = 0;
                // The serial number comes through command 49, whose parser joins three bytes into
                // a 24-bit value.
                HartError error = ReadSensorSN(false,out _uintSensorSN);
                ManagerPropertyHartError("SensorSN01", error, false);

                return _uintSensorSN;
            }
            set
            {
                HartError error = WriteSensorSN(value);


                ManagerPropertyHartError("SensorSN01", error, true);
            }
        }
        public override float SensorDamping01
        {
            get
            {
                float _floatSensorDamping = 0;
                // Reads damping on each get. The setter sends command 34 with the float in
                // reversed byte order.
                HartError error = ReadDamping(false, out _floatSensorDamping);
                ManagerPropertyHartError("SensorDamping01", error, false);

                return _floatSensorDamping;
            }
            set
            {
                HartError error = WriteSensorDamping(value);


                ManagerPropertyHartError("SensorDamping01", error, true);
            }
        }
        public override bool IsSensor2WireOffsetEnabled01
        {
            // The two-wire offset feature is reported as unavailable for this device.
            get { return false; }
        }

        public virtual float SensorTrimUpperLimit01
        {
            get
            {
                float _floatLimit = 0;
                // Upper and lower trim limits are read from the device on every get. GetTrimInfo
                // reads both, so it costs two device reads.
                HartError error = ReadSensorUpperLimit(false,out _floatLimit);
                ManagerPropertyHartError("SensorTrimUpperLimit01", error, false);

                return _floatLimit;
            }
        }

        public virtual float SensorTrimLowerLimit01
        {
            get
            {
                float _floatLimit = 0;
                HartError error = ReadSensorLowerLimit(false,out _floatLimit);
                ManagerPropertyHartError("SensorTrimLowerLimit01", error, false);

                return _floatLimit;
            }
        }

        public override float SensorUpperTrimPoint01
        {
            set
            {
                // Runs the full trim sequence, which blocks the caller for about 25 seconds. The
                // errors from that sequence are reported here as writes.
                HartError error = WriteSensorUpperTrimPoint(value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", error, true);
            }
        }

        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError error = WriteSensorLowerTrimPoint(value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", error, true);
            }
        }
        public override byte SensorTrimRestore01
        {
            set
            {
                // Trim mode 0x00 is sent to command 135. The trim point writes use mode 0x04 on
                // the same command.
                HartError error = WriteTrimMode(0x00);
                ManagerPropertyHartError("SensorTrimRestore01", error, true);
            }
        }

        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Unknown codes stop here. The remaining checks group the known codes into classes.
            if (!this.supportSensors.ContainsKey(sensorType))
            {
                return SensorClass.INVALID;
            }
            if (sensorType == 0x00)
            {
                return SensorClass.OHMS;
            }
            if (sensorType == 0x80)
            {
                return SensorClass.MV;
            }
            // 0x81 to 0x89 plus 0x8C are the thermocouple codes in supportSensors, so 0x84 maps to
            // TCS015 and 0x8A maps to INVALID at the first check.
            if ((sensorType >= 0x81 && sensorType <= 0x89) || sensorType == 0x8C)
            {
                return SensorClass.TCS015;
            }
            if (sensorType >= 0x01 && sensorType <= 0x05)
            {
                return SensorClass.TRS;
            }
            if (sensorType == 250)
            {
                return SensorClass.INVALID;
            }
            else
            {
                return SensorClass.INVALID;
            }
        }

        #region Read
        private HartError ReadSensorTypeAndWires()
        {
            // The type status is set to invalid before the send, so a failed read leaves it not
            // good.
            this._iSensor_Type_01.Status = HValueStatus.eStatusInvalid;

            // 0x82 is command 130 with an empty payload. The reply is decoded by
            // Command130_ParseData.
            return SendCommand(0x82, new byte[] { });
        }
        #endregion
        #region WRITE

        /// <summary>
        /// Write Sensor Type command
        /// </summary>
        private HartError WriteSensorType(byte type)
        {
            // Both statuses are set to invalid because command 131 writes type and wires together.
            // Wires01 therefore rereads after this write.
            this._iSensor_Type_01.Status = HValueStatus.eStatusInvalid;
            this._iWire_01.Status = HValueStatus.eStatusInvalid;

            List<byte> byteList = new List<byte>();
            byteList.Add(type);
            // The payload is type, wire byte, 0xFB. Type 250 pairs with 0xFA (250) as the wire
            // byte.
            if (type == 250)
            {
                byteList.Add(0xFA);
            }
            else
            {
                if (this._iWire_01.Value == 250)
                {
                    byteList.Add(0x02);
                }
                else if (type >= 128 && type <= 128 + 15)
                {
                    // Types 128 to 143 (0x80 to 0x8F, the millivolt and thermocouple range) are
                    // always sent with 2 wires. For example, type 0x84 gives 84 02 FB.
                    byteList.Add(0x02);
                }
                else
                {
                    // Any other type keeps the cached wire count. For example, type 0x01 with 3
                    // cached wires gives 01 03 FB.
                    byteList.Add(this._iWire_01.Value);
                }
            }

            // Every command 131 payload built in this class ends with 0xFB as its third byte.
            byteList.Add(0xFB);
            HartError error = this.SendCommand(0x83, byteList.ToArray());

            // Blocks the calling thread for one second after the send, whether or not it
            // succeeded.
            System.Threading.Thread.Sleep(1000);

            return error;
        }
        /// <summary>
        /// Write Wires command
        /// </summary>
        private HartError WriteWires(byte wire)
        {
            this._iSensor_Type_01.Status = HValueStatus.eStatusInvalid;
            this._iWire_01.Status = HValueStatus.eStatusInvalid;

            List<byte> byteList = new List<byte>();
            if (wire == 250)
            {
                byteList.Add(0xFA);
            }
            else
            {
                // The cached type is resent alongside the new wire count. With type 0x01 and wire
                // 3, the payload is 01 03 FB, and wire 250 sends FA FA FB.
                byteList.Add(this.iSensor_Type_01.Value);
            }
            byteList.Add(wire);
            byteList.Add(0xFB);

            return this.SendCommand(0x83, byteList.ToArray());
        }

        /// <summary>
        /// Write Sensor S/N command
        /// </summary>
        private HartError WriteSensorSN(uint snValue)
        {
            this._iSensor_SN.Status = HValueStatus.eStatusInvalid;

            // On a little-endian host, GetBytes gives low byte first, and Reverse makes it most
            // significant first. 0x00123456 becomes 00 12 34 56.
            byte[] data = BitConverter.GetBytes(snValue);
            Array.Reverse(data);

            byte[] dataRaw = new byte[3];
            // Copying from index 1 keeps the low three bytes, 12 34 56, so any value above
            // 0xFFFFFF loses its top byte. Command49_ParseData reverses this layout.
            Array.Copy(data, 1, dataRaw, 0, dataRaw.Length);
            List<byte> byteList = new List<byte>();
            byteList.AddRange(new byte[] { dataRaw[0], dataRaw[1], dataRaw[2] });

            return this.SendCommand(0x31, byteList.ToArray());//0x31 
        }

        /// <summary>
        /// Write Sensor Damping command
        /// </summary>
        private HartError WriteSensorDamping(float value)
        {
            // After Reverse, the four float bytes go out most significant first on a little-endian
            // host. 0x22 is command 34, whose reply Command34_ParseData reads.
            byte[] data = BitConverter.GetBytes(value);
            Array.Reverse(data);

            List<byte> byteList = new List<byte>();
            byteList.AddRange(data);

            return this.SendCommand(0x22, byteList.ToArray());//0x22 34
        }

        /// <summary>
        /// Write Constant Current Mode command
        /// </summary>
        private HartError WriteConstantCurrentMode(byte mode)
        {
            // 0x9F is command 159. The single mode byte is sent as given.
            return this.SendCommand(0x9f, new byte[] { mode });

        }
        /// <summary>
        /// Write TC Pulsing Mode command
        /// </summary>
        private HartError WriteTCPulsingMode(byte mode)
        {
            // 0xB5 is command 181. The single mode byte is sent as given.
            return this.SendCommand(0xB5, new byte[] { mode });

        }

        /// <summary>
        /// Write Trim Mode command
        /// </summary>
        private HartError WriteTrimMode(byte mode)
        {
            // 0x87 is command 135. The trim point writes send 0x04 and SensorTrimRestore01 sends
            // 0x00.
            return this.SendCommand(0x87, new byte[] { mode });

        }

        /// <summary>
        /// Read More Status Available command
        /// </summary>
        private HartError ReadMoreStatus(out byte trimStatus)
        {
            // 0x30 is command 48. trimStatus is taken after the send, so it holds what
            // Command48_ParseData stored, or the older value if the reply had no data.
            HartError hartErr = SendCommand(0x30, new byte[] { });
            trimStatus = this.trimResult;
            return hartErr;
        }

        /// <summary>
        /// Write Sensor Lower Trim Point command
        /// </summary>
        private HartError WriteSensorLowerTrimPoint(float value)
        {
            HartError err;
            try
            {
                // The device must accept trim mode 4 first. The 500 ms pause runs whether or not
                // that write succeeded.
                err = WriteTrimMode(0x04);
                Thread.Sleep(500);
                if (err.IsNoError || err.IsWarning)
                {
                    // SensorValue01 sends a fresh PV read. With a target of 100.0 and a reading of
                    // 99.6, the offset sent is about 0.4.
                    float oldValue = SensorValue01;
                    float actOffset = value - oldValue;
                    List<byte> byteList = new List<byte>();
                    // The eight-byte payload is the target value followed by the offset, each
                    // converted by Hart.FloatToBytes.
                    byteList.AddRange(Hart.FloatToBytes(value));
                    byteList.AddRange(Hart.FloatToBytes(actOffset));

                    // 0xBF is command 191. A failure that is not a warning ends the trim here,
                    // before the wait.
                    err = this.SendCommand(0xBF, byteList.ToArray());
                    if (!err.IsNoError && !err.IsWarning)
                    {
                        return err;
                    }
                    byte resCode = 0;
                    // Ten passes of 2400 ms give a 24-second wait. OnNotifyProcedure receives 10,
                    // 20 and so on up to 100 as progress.
                    for (int i = 10; i <= 100; i += 10)
                    {

                        Thread.Sleep(2400);
                        if (OnNotifyProcedure != null)
                        {
                            OnNotifyProcedure(i);
                        }
                    }

                    // Passing trimResult as the out target means ReadMoreStatus copies the field
                    // into itself. The bits tested below are whatever command 48's parser stored.
                    err = ReadMoreStatus(out trimResult);
                    if (err.IsNoError)
                    {
                        resCode = 0;
                    }
                    else if (err is HartCommandError)
                    {
                        resCode = (err as HartCommandError).ResCode;
                    }
                    // Checks run in order: response code 0x08, other failures, then status bit
                    // 0x08, then bit 0x10. For trimResult 0x18, bit 0x08 wins and gives
                    // Trim_Value_Excess, while a warning still reaches the bit checks.
                    if (resCode == 0x08)
                    {
                        err = new HartCommandError(0x30, 0x0A);//48
                        err.Message = "Trim_Update_Too_Long";
                    }
                    else if (!err.IsNoError && !err.IsWarning)
                    {
                        return err;
                    }
                    else if ((trimResult & 0x08) == 0x08)
                    {
                        err = new HartCommandError(0xBF, 0x0A);//191
                        err.Message = "Trim_Value_Excess";
                    }
                    else if ((trimResult & 0x10) == 0x10)
                    {
                        err = new HartCommandError(0xBF, 0x0A);
                        err.Message = "Trim_Error";
                    }
                    else
                    {

                        err = HartError.NoError;
                    }

                    return err;
                }
                else
                {
                    // When the trim mode write fails, the message is replaced with the description
                    // of that response code for the SensorTrimRestore01 parameter's write command.
                    // If that parameter is not found, the error is returned unchanged.
                    string propName = "SensorTrimRestore01";
                    Param param = FindParam(propName);
                    if (param != null)
                    {
                        VALDENOR.FieldBus.HARTDD.Parser.Common.ResponseCode responseCode = GetResponseCode(err, param.WriteCommand);
                        err.Message = responseCode.Description;
                    }


                    return err;

                }
            }
            catch (HartException ex)
            {
                // Only HartException is caught, and its Error becomes the result. Other exceptions
                // reach the caller.
                err = ex.Error;
            }

            return err;
        }

        /// <summary>
        /// Write Sensor Upper Trim Point command
        /// </summary>
        private HartError WriteSensorUpperTrimPoint(float value)
        {
            HartError err;
            try
            {
                err = WriteTrimMode(0x04);
                Thread.Sleep(500);
                if (err.IsNoError || err.IsWarning)
                {
                    float oldValue = SensorValue01;
                    float actOffset = value - oldValue;
                    List<byte> byteList = new List<byte>();
                    byteList.AddRange(Hart.FloatToBytes(value));
                    byteList.AddRange(Hart.FloatToBytes(actOffset));

                    // Follows WriteSensorLowerTrimPoint step for step. The only differences are
                    // command 0xC0 (192) and the command number placed in the Trim_Value_Excess
                    // and Trim_Error results.
                    err = this.SendCommand(0xC0, byteList.ToArray());
                    if (!err.IsNoError && !err.IsWarning)
                    {
                        return err;
                    }
                    byte resCode = 0;
                    for (int i = 10; i <= 100; i += 10)
                    {

                        Thread.Sleep(2400);
                        if (OnNotifyProcedure != null)
                        {
                            OnNotifyProcedure(i);
                        }
                    }

                    err = ReadMoreStatus(out trimResult);
                    if (err.IsNoError)
                    {
                        resCode = 0;
                    }
                    else if (err is HartCommandError)
                    {
                        resCode = (err as HartCommandError).ResCode;
                    }
                    
                    if (resCode == 0x08)
                    {
                        err = new HartCommandError(0x30, 0x0A);//48
                        err.Message = "Trim_Update_Too_Long";
                    }
                    else if (!err.IsNoError && !err.IsWarning)
                    {
                        return err;
                    }
                    else if ((trimResult & 0x08) == 0x08)
                    {
                        err = new HartCommandError(0xC0, 0x0A);
                        err.Message = "Trim_Value_Excess";
                    }
                    else if ((trimResult & 0x10) == 0x10)
                    {
                        err = new HartCommandError(0xC0, 0x0A);
                        err.Message = "Trim_Error";
                    }
                    else
                    {

                        err = HartError.NoError;
                    }

                    return err;
                }
                else
                {
                    string propName = "SensorTrimRestore01";
                    Param param = FindParam(propName);
                    if (param != null)
                    {
                        VALDENOR.FieldBus.HARTDD.Parser.Common.ResponseCode responseCode = GetResponseCode(err, param.WriteCommand);
                        err.Message = responseCode.Description;
                    }


                    return err;

                }
            }
            catch (HartException ex)
            {
                err = ex.Error;
            }

            return err;
        }
        #endregion
        #endregion

        #region IStringTranslator 成员

        public override string GetSensorName(int sensorNo, byte value)
        {
            // Codes missing from supportSensors fall back to the base class name.
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            return base.GetSensorName(sensorNo, value);
        }
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // Returns the field itself, not a copy. Changes made by a caller also change
            // GetSensorClass and GetSensorName results.
            return supportSensors;
        }


        public override string GetWiresName(byte value)
        {
            // Codes other than 2, 3 and 4 fall back to the base class name.
            if (this.supportWires1.ContainsKey(value))
            {
                return this.supportWires1[value];
            }
            return base.GetWiresName(value);
        }
        public override Dictionary<byte, string> GetWiresNames()
        {
            return this.supportWires1;
        }


        public override Dictionary<byte, string> Get2WireName()
        {
            // A new one-entry dictionary is built on each call, so callers may change it freely.
            Dictionary<byte, string> result = new Dictionary<byte, string>();
            result.Add(0x02, "2Wire");
            return result;
        }

        public override SelreFen.Formulae.Temperature.TemperatureSensor GetTransferSensor(string sensorType)
        {
            SelreFen.Formulae.Temperature.TemperatureSensor result = null;
            byte? value = null;
            // Only "SensorType01" is recognised, and it triggers a device read through the
            // SensorType01 getter. Any other string leaves value null and yields null.
            if (sensorType == "SensorType01")
            {
                value = SensorType01;
            }
            if (value!=null)
            {
                // Codes without a mapping return null, including 0x00 (Ohms), 0x80 (Millivolts),
                // 0x8A and 0x8B.
                switch (value.Value)
                {
                    case 0x8A:
                        break;
                    case 0x8B:
                        break;
                    case 0x01:
                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;
                        break;
                    case 0x02:
                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_3916;
                        break;
                    case 0x03:
                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Pt200_385;
                        break;
                    case 0x04:
                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Pt500_385;
                        break;
                    case 0x05:
                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Ni120_672;
                        break;
                    case 0x81:
                        result = SelreFen.Formulae.Temperature.TCS.TC.B;
                        break;
                    case 0x82:
                        result = SelreFen.Formulae.Temperature.TCS.TC.E;
                        break;
                    case 0x83:
                        result = SelreFen.Formulae.Temperature.TCS.TC.J;
                        break;
                    case 0x84:
                        result = SelreFen.Formulae.Temperature.TCS.TC.K;
                        break;
                    case 0x85:
                        result = SelreFen.Formulae.Temperature.TCS.TC.N;
                        break;
                    case 0x86:
                        result = SelreFen.Formulae.Temperature.TCS.TC.R;
                        break;
                    case 0x87:
                        result = SelreFen.Formulae.Temperature.TCS.TC.S;
                        break;
                    case 0x88:
                        result = SelreFen.Formulae.Temperature.TCS.TC.T;
                        break;
                    case 0x89:
                        result = SelreFen.Formulae.Temperature.TCS.TC.L;
                        break;
                    case 0x8C:
                        result = SelreFen.Formulae.Temperature.TCS.TC.U;
                        break;

                    default:
                        break;
                }
            }

            // TransferSensor is overwritten even when the result is null.
            this.TransferSensor = result;
            return result;
        }
        /// <summary>
        /// 获取可校准的上下限
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // The base call supplies lrv and urv. The trimInfo it sets is replaced below.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            bool result = false;
            string SensorLowerTrimPointString = string.Empty;
            string SensorUpperTrimPointString = string.Empty;
            trimInfo = null;

            string sensorType = string.Empty;
            string limitName = "SensorUpperLimit01";
            string limitNameLower = "SensorLowerLimit01";
            HartError err = HartError.NoError;
            // Reading both limit properties sends two device reads, and their errors go through
            // ManagerPropertyHartError. trimInfo holds the upper limit, then the lower limit, as
            // strings; lrv and urv keep the base values, and the method returns true.
            limitName = this.SensorTrimUpperLimit01.ToString().Trim();
            // float.ToString uses the current culture, so 1.5 can become "1,5" on some systems.
            limitNameLower = this.SensorTrimLowerLimit01.ToString().Trim();
            string[] patchTrimInfo = new string[2];
            patchTrimInfo[0] = limitName;
            patchTrimInfo[1] = limitNameLower;
            trimInfo = patchTrimInfo;

            result = true;
            return result;
        }
        #endregion
    }
}

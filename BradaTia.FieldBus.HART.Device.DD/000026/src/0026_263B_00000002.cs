/*
 * Drives a HART temperature transmitter with one measured sensor. Its properties turn into HART
 * commands sent through SendCommand, and the parsers registered in the constructor decode the
 * replies into the cached _iSensor_* values and their status flags. Each read helper marks its
 * cached values Invalid before sending, so a value reads as Good only when the matching parser
 * accepted the reply. Sensor type and wiring are both written with command 141, and each write
 * must carry the other setting's cached value. A sensor trim sends command 82, waits about 20
 * seconds while reporting progress, then polls command 48 and turns the status byte into an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using System.Threading;
using VALDENOR.FieldBus.HART.Common;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Device class for the sensor-01 view of the transmitter; a second class further down reuses
    /// all of its commands with a smaller sensor type table.
    /// </summary>
    public class VDD_0026_263B_02 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Third data byte of the most recent command 48 reply, set by Command48_ParseData and read
        /// by both trim methods through ReadMoreStatus.
        /// </summary>
        private byte trimResult;

        /// <summary>
        /// Maps sensor type codes to display names; GetSensorClass only classifies codes that
        /// appear here, and the derived class replaces the table in its constructor, so the same
        /// code can classify differently per device.
        /// </summary>
        protected Dictionary<byte, string> supportSensors = new Dictionary<byte, string>
        {
            { 0x0E, "PT50, a=391" },
            { 0x01, "PT100, a=385" },
            { 0x0F, "PT100, a=391" },
            { 0x02, "PT100, a=3916" },
            { 0x03, "PT200, a=385" },
            { 0x04, "PT500, a=385" },
            { 0x05, "Ni120" },
            { 0x06, "Cu 10" },
            { 0x0A, "Cu 50, a=426" },
            { 0x0B, "Cu 50, a=428" },
            { 0x0C, "Cu 100, a=426" },
            { 0x0D, "Cu 100, a=428" },
            { 0x07, "PT1000, a=385" },
            { 0x00, "Ohms" },
            { 0x80, "Millivolts" },
            { 0x81, "T/C type B" },
            { 0x82, "T/C type E" },
            { 0x83, "T/C type J" },
            { 0x84, "T/C type K" },
            { 0x85, "T/C type N" },
            { 0x86, "T/C type R" },
            { 0x87, "T/C type S" },
            { 0x88, "T/C type T" },
            { 0x89, "T/C type DIN L" },
            { 0x8C, "T/C type DIN U" },
            { 0x8D, "T/C type W5Re26" },
            { 0x8F, "T/C type GOST L" },
            { 0xFA, "Not Used" }
        };

        /// <summary>
        /// Wiring codes this device accepts for sensor 01, handed out by GetWiresNames and used for
        /// name lookup before falling back to the base class.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>
        {
            { 0x02, "2Wire" },
            { 0x03, "3Wire" },
            { 0x04, "4Wire" },
            { 0xFA, "Not Used" }
        };

        #region constructor
        public VDD_0026_263B_02(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Registers a parser for each command number this class sends, so replies to commands
            // 33, 53, 54, 55, 56, 136, 137, 140, 141, 48, 82 and 83 are decoded by the methods
            // below.
            TemperatureSensorsCommandParsers[33] = Command33_ParseData;
            TemperatureSensorsCommandParsers[53] = Command53_ParseData;
            TemperatureSensorsCommandParsers[140] = Command140_ParseData;
            TemperatureSensorsCommandParsers[141] = Command141_ParseData;
            TemperatureSensorsCommandParsers[54] = Command54_ParseData;
            TemperatureSensorsCommandParsers[56] = Command56_ParseData;
            TemperatureSensorsCommandParsers[55] = Command55_ParseData;
            TemperatureSensorsCommandParsers[136] = Command136_ParseData;
            TemperatureSensorsCommandParsers[137] = Command137_ParseData;
            TemperatureSensorsCommandParsers[48] = Command48_ParseData;
            TemperatureSensorsCommandParsers[82] = Command82_ParseData;
            TemperatureSensorsCommandParsers[83] = Command83_ParseData;
        }


        #endregion

        #region Support Command Parsers

       


        //Read Sensor 01 Value and Unit
        private HartError Command33_ParseData(HartFrame rcvFrame)
        {
            //Temperature Transmitter Table A-5 Data Field format for Command 33
            if (rcvFrame.DataCount > 0)
            {
                // Data[0] selects the sensor; only selector 0x02 updates the cache, and any other
                // selector leaves the values Invalid from ReadSensorValueAndUnit while still
                // returning NoError.
                if (rcvFrame.Data[0] == 0x02)
                {
                    // Reply layout: Data[1] unit code, Data[2..5] the measured value as a HART
                    // float.
                    _iSensor_Unit_01.Value = rcvFrame.Data[1];
                    _iSensor_Unit_01.Status = HValueStatus.Good;
                    _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                    _iSensor_Value_01.Status = HValueStatus.Good;
                }

            }
            // The parsers always report NoError; whether data arrived can only be seen from the
            // Good or Invalid status of the cached values.
            return HartError.NoError;
        }

        //Read Sensor 01 Units
        private HartError Command53_ParseData(HartFrame rcvFrame)
        {
            //Temperature Transmitter Table A-8 Data Field format for Command 53
            if (rcvFrame.DataCount > 0)
            {
                // Both the reply to the read in ReadSensorValueAndUnit and the reply to the write
                // in WriteSensorUnit carry the selector and the unit, so this parser serves both.
                byte sensorNo = rcvFrame.Data[0];
                switch (sensorNo)
                {
                    // Selector 0x02 is the same one the senders of command 53 put into the
                    // request.
                    case 0x02:
                        _iSensor_Unit_01.Value = rcvFrame.Data[1];
                        _iSensor_Unit_01.Status = HValueStatus.Good;


                        break;
                }
            }
            return HartError.NoError;
        }


        //Read Sensor01 Type and Wire Number
        private HartError Command140_ParseData(HartFrame rcvFrame)
        {
            //Temperature Transmitter Table A-18 Data Field format for Command 140
            if (rcvFrame.DataCount > 0)
            {
                // Commands 140 and 141 use selector 0x00 for this sensor, unlike the 0x02 used by
                // commands 33, 53, 54, 55 and 56.
                byte sensorNo = rcvFrame.Data[0];
                switch (sensorNo)
                {
                    // Reply layout: Data[1] sensor type code, Data[2] wiring code; both become
                    // Good together.
                    case 0x00:
                        _iSensor_Type_01.Status = HValueStatus.Good;
                        _iSensor_Type_01.Value = rcvFrame.Data[1];

                        _iWire_01.Status = HValueStatus.Good;
                        _iWire_01.Value = rcvFrame.Data[2];

                        break;
                }
            }
            return HartError.NoError;
        }

        //Read Sensor02 Type and Wire Number
        private HartError Command141_ParseData(HartFrame rcvFrame)
        {
            // The write reply for command 141 has the same layout as the read reply for command
            // 140, so it refreshes the cached type and wiring in the same way.
            return Command140_ParseData(rcvFrame);
        }

        //Read Sensor01 Information
        private HartError Command54_ParseData(HartFrame rcvFrame)
        {
            //Temperature Transmitter Table A-13 Data Field format for Command 54
            if (rcvFrame.DataCount > 0)
            {
                // Command 54 returns the whole sensor record in one reply, and ReadSensorInfo
                // relies on this parser to refill five cached values at once.
                byte sensorNo = rcvFrame.Data[0];
                switch (sensorNo)
                {
                    case 0x02:
                        // The serial number is three bytes, most significant first, in Data[1..3];
                        // they are reversed and padded with a zero high byte for BitConverter.
                        // Example on a little-endian host: 0x12 0x34 0x56 becomes
                        // {0x56,0x34,0x12,0x00}, which gives 0x123456.
                        _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 },0);
                        _iSensor_SN_01.Status = HValueStatus.Good;

                        // Remaining layout: Data[4] unit, Data[5..8] upper limit, Data[9..12]
                        // lower limit, Data[13..16] damping, each limit and the damping as a HART
                        // float.
                        _iSensor_Unit_01.Value = rcvFrame.Data[4];
                        _iSensor_Unit_01.Status = HValueStatus.Good;

                        _iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                        _iSensor_Upper_Limit_01.Status = HValueStatus.Good;

                        _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                        _iSensor_Lower_Limit_01.Status = HValueStatus.Good;

                        _iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 13);
                        _iSensor_Damping_01.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        //Read Sensor 01 Serial Number
        private HartError Command56_ParseData(HartFrame rcvFrame)
        {
            //Temperature Transmitter Table A-14 Data Field format for Command 56
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                switch (sensorNo)
                {
                    case 0x02:
                        // Same three-byte serial number decoding as in Command54_ParseData.
                        _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 },0);
                        _iSensor_SN_01.Status = HValueStatus.Good;
                        break;
                }


            }
            return HartError.NoError;
        }

        //Read Sensor 01 Damping Value
        private HartError Command55_ParseData(HartFrame rcvFrame)
        {
            //Temperature Transmitter Table A-16 Data Field format for Command 55
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                switch (sensorNo)
                {
                    case 0x02:
                        // Reply layout: Data[1..4] damping as a HART float after the 0x02
                        // selector.
                        _iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_Damping_01.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }


        //Read Sensor Two-Wire Offset
        private HartError Command136_ParseData(HartFrame rcvFrame)
        {
            //Temperature Transmitter Table A-17 Data Field format for Command 136
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                switch (sensorNo)
                {
                    // Selector 0x00 matches the request built by ReadSensor2WireOffset and
                    // WriteSensor2WireOffset; Data[1..4] holds the offset as a HART float.
                    case 0x00:
                        _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        break;
                }


            }
            return HartError.NoError;
        }

        //Read Sensor02 Two-Wire Offset
        private HartError Command137_ParseData(HartFrame rcvFrame)
        {
            // The reply to the write in command 137 echoes the same layout as the read, so the
            // cached offset is refreshed from it.
            return Command136_ParseData(rcvFrame);
        }


        /// <summary>
        /// Stores the trim status byte for ReadMoreStatus; the byte index 2 is taken as the code
        /// stands, with no selector check.
        /// </summary>
        private HartError Command48_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // When the reply is empty, trimResult keeps its previous value, so the trim checks
                // see the status from an earlier poll.
                trimResult = rcvFrame.Data[2];
            }
            return HartError.NoError;
        }

        //重标定测量下限值
        private HartError Command82_ParseData(HartFrame rcvFrame)
        {
           // Temperature Transmitter Table A-22 Data Field format for Command 82
            
            return HartError.NoError;
        }

        //重标定测量上限值
        private HartError Command83_ParseData(HartFrame rcvFrame)
        {
            //Temperature Transmitter Table A-23 Data Field format for Command 83
            
            return HartError.NoError;
        }

        #endregion

        #region Command Sender

        /// <summary>
        /// Tells callers that this device is trimmed at the sensor level.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.Sensor; }
        }

        public override float SensorValue01
        {
            get
            {
                // Every read of this property sends command 33, so reading it twice in a row
                // causes two bus transactions.
                HartError error = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorValue01", error);
                return _iSensor_Value_01.Value;
            }
        }

        /// <summary>
        /// The getter re-reads value and unit with command 33; the setter writes the unit with
        /// command 53.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                HartError error = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorUnit01", error);
                return _iSensor_Unit_01.Value;
            }
            set
            {
                HartError error = WriteSensorUnit(value);
                // The extra true argument, used by every setter here, marks the error report as
                // coming from a write.
                ManagerPropertyHartError("SensorUnit01", error, true);
            }
        }

        public override SensorClass SensorClassType01
        {
            get
            {
                // Classifies the cached type code without touching the bus, so the result is only
                // as current as the last command 140 or 141 reply.
                return GetSensorClass(this.iSensor_Type_01.Value);
            }
            protected set { }
        }

        //sensor
        public override byte SensorType01
        {
            // Every read sends command 140, which also refreshes the cached wiring.
            get
            {
                HartError error = ReadSensorTypeAndWire();
                ManagerPropertyHartError("SensorType01", error);
                return _iSensor_Type_01.Value;
            }
            set
            {
                // Sends command 141 with the new type and a wiring value chosen in
                // WriteSensorType, then waits one second.
                HartError error = WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", error, true);
            }
        }

        //Wires
        public override byte Wires01
        {
            get
            {
                // Unlike SensorType01, a Good cached wiring value is reused and command 140 is
                // only sent when the cache is not Good.
                if (!_iWire_01.IsGood)
                {
                    HartError error = ReadSensorTypeAndWire();
                    ManagerPropertyHartError("Wires01", error);
                }
                return _iWire_01.Value;
            }
            set
            {

                //热电偶和毫伏信号不允许设置
                if (value > 0x02 && (SensorClassType01 == SensorClass.Millivolt || SensorClassType01 == SensorClass.TC))
                {
                    // For millivolt and thermocouple sensors, wiring codes above 0x02 are dropped
                    // with no command sent and no error reported; SensorClassType01 uses the
                    // cached type, so a stale type decides this check.
                    return;
                }
                HartError error = WriteWires(value);
                ManagerPropertyHartError("Wires01", error, true);
            }
        }

        //Sensor 序列号
        public override uint SensorSN01
        {
            get
            {
                // Reading the serial number sends command 54, which also overwrites the cached
                // unit, both limits and damping.
                HartError error = ReadSensorInfo();
                ManagerPropertyHartError("SensorSN01", error);
                return _iSensor_SN_01.Value;
            }
            set
            {
                HartError error = WriteSensorSN(value);
                ManagerPropertyHartError("SensorSN01", error, true);
            }
        }

        //Sensor 测量下限值
        public override float SensorLowerLimit01
        {
            get
            {
                // Every read sends command 54 again, unlike SensorUpperLimit01 which reuses a Good
                // cached limit.
                HartError error = ReadSensorInfo();
                ManagerPropertyHartError("SensorLowerLimit01", error);
                return _iSensor_Lower_Limit_01.Value;
            }
        }

        //Sensor 测量上限值
        public override float SensorUpperLimit01
        {
            get
            {
                // A read of the lower limit, serial number or damping refreshes this value too, so
                // it is often already Good here.
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    HartError error = ReadSensorInfo();
                    ManagerPropertyHartError("SensorUpperLimit01", error);
                }
                return _iSensor_Upper_Limit_01.Value;
            }
        }

        //Sensor 阻尼值
        public override float SensorDamping01
        {
            get
            {
                // The setter below does not mark the cache Invalid, so after a write this getter
                // can return the old Good value until another command 54 or 55 reply arrives.
                if (!_iSensor_Damping_01.IsGood)
                {
                    HartError error = ReadSensorInfo();
                    ManagerPropertyHartError("SensorDamping01", error);
                }
                return _iSensor_Damping_01.Value;
            }
            set
            {
                HartError error = WriteSensorDamping(value);
                ManagerPropertyHartError("SensorDamping01", error, true);
            }
        }

        //Sensor 2线制的补偿（配合2线制使用）
        public override float Sensor2WireOffset01
        {
            get
            {
                // Every read sends command 136 with selector 0x00.
                HartError error = ReadSensor2WireOffset();
                ManagerPropertyHartError("Sensor2WireOffset01", error);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError error = WriteSensor2WireOffset(value);
                ManagerPropertyHartError("Sensor2WireOffset01", error, true);
            }
        }


        //Sensor 2线制的补偿是否可操作
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // Both type and wiring must be Good from a recent command 140 or 141 reply;
                // otherwise the offset is reported as not editable.
                if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                {
                    // Example: type 0x01 (RTD) with wiring 0x02 gives true; type 0x84
                    // (thermocouple) or wiring 0x03 gives false.
                    return (SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.RES) && iWire_01.Value == 0x02;
                }
                else
                    return false;
            }
        }

        //SensorUpperTrimPoint
        public override float SensorUpperTrimPoint01
        {
            set
            {
                // Write-only; the full trim sequence, including the 20 second wait, runs inside
                // this setter and blocks the caller.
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
                // The value assigned is ignored; any assignment triggers command 83.
                HartError error = ResetSensorTrim();
                ManagerPropertyHartError("SensorTrimRestore01", error, true);
            }
        }

        /// <summary>
        /// 读取传感器01的测量值和单位
        /// </summary>
        /// <returns></returns>
        private HartError ReadSensorValueAndUnit()
        {
            // Marking both values Invalid first means they only become Good again if the command
            // 33 reply carries selector 0x02.
            _iSensor_Value_01.Status = HValueStatus.Invalid;
            _iSensor_Unit_01.Status = HValueStatus.Invalid;
            // Only the first byte, selector 0x02, identifies the sensor; the three 0xFA bytes fill
            // the rest of the request.
            return SendCommand(33, new byte[] { 0x02, 0xFA, 0xFA, 0xFA });
        }

        /// <summary>
        /// 写入传感器01的单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private HartError WriteSensorUnit(byte unit)
        {
            byte sensorNo = 0x00;

            // The selector is always 0x02, the same one Command53_ParseData accepts.
            sensorNo = 0x02;
            _iSensor_Unit_01.Status = HValueStatus.Invalid;
            List<byte> datas = new List<byte>();
            datas.Add(sensorNo);
            datas.Add(unit);
            return SendCommand(53, datas.ToArray());
        }


        /// <summary>
        /// 读取传感器01的传感器类型和接线方式
        /// </summary>
        /// <returns></returns>
        private HartError ReadSensorTypeAndWire()
        {
            // Command 140 is read with selector 0x00, matching the case handled in
            // Command140_ParseData.
            byte sensorNo = 0x00;
            _iSensor_Type_01.Status = HValueStatus.Invalid;
            _iWire_01.Status = HValueStatus.Invalid;
            return SendCommand(140, new byte[] { sensorNo });
        }

        /// <summary>
        /// 写入传感器01的传感器类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private HartError WriteSensorType(byte type)
        {
            // Only the status flags are reset; the cached Value fields keep their last contents,
            // which the wiring choice below still reads.
            _iSensor_Type_01.Status = HValueStatus.Invalid;
            _iWire_01.Status = HValueStatus.Invalid;

            List<byte> datas = new List<byte>();
            datas.Add(0);
            datas.Add(type);
            // Request layout: selector 0, type code, wiring code, the same layout WriteWires
            // builds for command 141.
            if (type == 0xFA)
            {
                datas.Add(0xFA);
            }
            else
            {
                // If the last known wiring is 0xFA, it is replaced with 2 so a real type is not
                // sent with that wiring.
                if (_iWire_01.Value == 0xFA)
                {
                    datas.Add(2);
                }
                else if (type >= 0x80 && type <= 0x8F)//热电偶的情况下设置Wire为2
                {
                    // The 0x80 to 0x8F range also covers 0x80, the millivolt code, so millivolt
                    // inputs are written with wiring 2 as well.
                    datas.Add(2);
                }
                else
                {
                    // Otherwise the wiring is kept as it was, because command 141 writes type and
                    // wiring together.
                    datas.Add(_iWire_01.Value);
                }
            }
            HartError ret = SendCommand(141, datas.ToArray());
            // The one-second pause happens even when SendCommand failed, and it delays the
            // property setter's return.
            Thread.Sleep(1000); //指令写入EEPROM,等待1秒，后再读取单位
            return ret;
        }

        /// <summary>
        /// 写入传感器01的接线方式
        /// </summary>
        /// <param name="wire"></param>
        /// <returns></returns>
        private HartError WriteWires(byte wire)
        {
            // Marks type and wiring Invalid so the command 141 reply, parsed by
            // Command140_ParseData, decides both cached values.
            _iSensor_Type_01.Status = HValueStatus.Invalid;
            _iWire_01.Status = HValueStatus.Invalid;
            List<byte> datas = new List<byte>();
            datas.Add(0);
            // Wiring 0xFA is sent with type 0xFA; any other wiring keeps the cached type, since
            // command 141 carries both fields.
            if (wire == 0xFA)
            {
                datas.Add(0xFA);
            }
            else
            {
                // Uses the cached type value even though its status was just set to Invalid.
                datas.Add(iSensor_Type_01.Value);
            }
            datas.Add(wire);
            return SendCommand(141, datas.ToArray());

        }



        /// <summary>
        /// 读取传感器的SN，单位，测量上下限和阻尼
        /// </summary>
        /// <returns></returns>
        private HartError ReadSensorInfo()
        {           
            // All five values come from one command 54 reply, so all five are reset together
            // before the request.
            _iSensor_Unit_01.Status = HValueStatus.Invalid;           
            _iSensor_SN_01.Status = HValueStatus.Invalid;
            _iSensor_Lower_Limit_01.Status = HValueStatus.Invalid;
            _iSensor_Upper_Limit_01.Status = HValueStatus.Invalid;
            _iSensor_Damping_01.Status = HValueStatus.Invalid;
            // Selector 0x02 matches the case accepted by Command54_ParseData.
            return SendCommand(54, new byte[] { 0x02 }); ;            
        }


        /// <summary>
        /// 写入传感器的SN
        /// </summary>
        /// <param name="snValue"></param>
        /// <returns></returns>
        private HartError WriteSensorSN(uint snValue)
        {
            // The status is reset here but nothing in this class parses a serial number from a
            // reply to a write other than through Command56_ParseData, so it becomes Good again
            // only if that reply carries selector 0x02.
            _iSensor_SN_01.Status = HValueStatus.Invalid;
            // On a little-endian host the reversed bytes are most significant first; copying from
            // index 1 keeps the low three bytes. Example: 0x00123456 becomes {0x00,0x12,0x34,0x56}
            // and sends 0x12 0x34 0x56; a value above 0xFFFFFF loses its top byte.
            byte[] buffer = BitConverter.GetBytes(snValue);
            Array.Reverse(buffer);
            byte[] fromBuffer = new byte[3];
            Array.Copy(buffer, 1, fromBuffer, 0, fromBuffer.Length);
            List<byte> datas = new List<byte>();
            datas.Add(0x02);
            datas.AddRange(new byte[] { fromBuffer[0], fromBuffer[1], fromBuffer[2] });

            return SendCommand(56, datas.ToArray());
        }


        /// <summary>
        /// 写入传感器的阻尼
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private HartError WriteSensorDamping(float value)
        {
            // The float bytes are reversed so that on a little-endian host the most significant
            // byte is sent first, after the 0x02 selector.
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);
            List<byte> datas = new List<byte>();
            datas.Add(0x02);
            datas.AddRange(buffer);
            return SendCommand(55, datas.ToArray());
        }

        /// <summary>
        /// Unlike the other read helpers, the cached offset status is not reset first, so a reply
        /// with a different selector leaves the old value and status in place.
        /// </summary>
        private HartError ReadSensor2WireOffset()
        {
            return SendCommand(136, new byte[] { 0x00 });
        }


        /// <summary>
        /// 写入传感器的2线制Offset
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private HartError WriteSensor2WireOffset(float value)
        {
            // Same byte ordering as WriteSensorDamping, but with selector 0x00 for command 137.
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);
            List<byte> datas = new List<byte>();
            datas.Add(0x00);
            datas.AddRange(buffer);
            return SendCommand(137, datas.ToArray());
        }

        /// <summary>
        /// 写入传感器 下限值
        /// </summary>
        /// <returns></returns>
        private HartError WriteSensorLowerTrimPoint(float value)
        {
            // Any HartException raised during the sequence is turned into its HartError and
            // returned instead of being rethrown.
            HartError err = null;
            try
            {
            List<byte> datas = new List<byte>();

            // Request layout: selector 0x02, trim point 0x01, unit code, then the trim value;
            // WriteSensorUpperTrimPoint sends 0x02 as the trim point.
            datas.Add(0x02);
            datas.Add(0x01);
            // Reading SensorUnit01 here sends its own command 33 before command 82 is sent, and
            // may report an error through ManagerPropertyHartError.
            datas.Add(SensorUnit01);
            datas.AddRange(Hart.FloatToBytes(value));

            err = SendCommand(82, datas.ToArray());

            // Warnings are allowed to continue into the wait and status poll; only hard errors
            // stop here.
            if (!err.IsNoError && !err.IsWarning)
                return err;

            //等待20秒，每2秒通知一次进度
            for (int i = 10; i <= 100; i = i + 10)
            {
                // Ten waits of 2000 ms give about 20 seconds in total, reporting 10, 20, ... 100
                // percent to OnNotifyProcedure when a handler is set.
                Thread.Sleep(2000);
                if (OnNotifyProcedure != null)
                {
                    OnNotifyProcedure(i);
                }
            }
            byte resCode = 0x00;
            // Command 48 refreshes trimResult through its parser, and the same byte comes back as
            // the out value.
            err = ReadMoreStatus(out trimResult);
            if (err.IsNoError)
            {
                resCode = 0x00;
            }
            else if (err is HartCommandError)
            {
                // Errors that are not HartCommandError keep resCode 0 and are returned by the
                // check below unless they are warnings.
                resCode = (err as HartCommandError).ResCode;
            }

            // Response code 8 is not returned as is; it is turned into the Trim_Update_Too_Long
            // error below.
            if (!err.IsNoError && !err.IsWarning && resCode != 8)
                return err;
            // The checks run in order, so response code 8 wins over the status bits, and bit 0x08
            // wins over bit 0x10. Example: trimResult 0x18 with no error gives Trim_Value_Excess.
            if (resCode == 8)
            {
                err = new HartCommandError(48, 0x0A);
                err.Message = "Trim_Update_Too_Long";
            }
            else if ((trimResult & 0x08) == 0x08)
            {
                // Both status-bit errors are reported against command 82 with code 0x0A, while the
                // response-code case is reported against command 48.
                err = new HartCommandError(82, 0x0A);
                err.Message = "Trim_Value_Excess";
            }
            else if ((trimResult & 0x10) == 0x10)
            {
                err = new HartCommandError(82, 0x0A);
                err.Message = "Trim_Error";
            }
            else
            {
                err = HartError.NoError;
            }
        }
            catch (HartException ex)
            {
                err = ex.Error;
            }
            return err;
        }

        /// <summary>
        /// 写入传感器 上限值
        /// </summary>
        /// <returns></returns>
        private HartError WriteSensorUpperTrimPoint(float value)
        {
            // Same sequence as WriteSensorLowerTrimPoint, differing only in the trim point byte
            // sent.
            HartError err=null;
            try
            {

                List<byte> datas = new List<byte>();

                datas.Add(0x02);
                // Trim point 0x02 selects the upper point; the rest of the request layout is the
                // same as for the lower point.
                datas.Add(0x02);
                datas.Add(SensorUnit01);
                datas.AddRange(Hart.FloatToBytes(value));

                err = SendCommand(82, datas.ToArray());
                if (!err.IsNoError && !err.IsWarning)
                    return err;

                byte resCode = 0x00;

                //等待20秒，每2秒通知一次进度
                for (int i = 10; i <= 100; i = i + 10)
                {
                    Thread.Sleep(2000);
                    if (OnNotifyProcedure != null)
                    {
                        OnNotifyProcedure(i);
                    }
                }

                // After the 20 second wait the status byte from command 48 decides the result
                // exactly as in the lower trim.
                err = ReadMoreStatus(out trimResult);
                if (err.IsNoError)
                {
                    resCode = 0x00;
                }
                else if (err is HartCommandError)
                {
                    resCode = (err as HartCommandError).ResCode;
                }

                if (!err.IsNoError && !err.IsWarning && resCode != 8)
                    return err;
                // Response code 8 is checked before the trim status bits, so a late update hides
                // any bit that is set.
                if (resCode == 8)
                {
                    err = new HartCommandError(48, 0x0A);
                    err.Message = "Trim_Update_Too_Long";
                }
                else if ((trimResult & 0x08) == 0x08)
                {
                    err = new HartCommandError(82, 0x0A);
                    err.Message = "Trim_Value_Excess";
                }
                else if ((trimResult & 0x10) == 0x10)
                {
                    err = new HartCommandError(82, 0x0A);
                    err.Message = "Trim_Error";
                }
                else
                {
                    err = HartError.NoError;
                }

            }
            catch (HartException ex)
            {
                err = ex.Error;
            }
            return err;
        }

        /// <summary>
        /// 恢复传感器 出厂设置
        /// </summary>
        /// <returns></returns>
        protected HartError ResetSensorTrim()
        {
            // Sends command 83 with selector 0x02; Command83_ParseData takes nothing from the
            // reply.
            return SendCommand(83, new byte[] { 0x02 }); ;
        }

        /// <summary>
        /// 获取主变量-传感器  的状态
        /// </summary>
        /// <returns></returns>
        private HartError ReadMoreStatus(out byte trimStatus)
        {
            // Command 48 is sent with an empty data field; the status byte reaches trimResult
            // through Command48_ParseData during SendCommand.
            HartError err = SendCommand(48, new byte[] { });
            // If the reply had no data, the byte returned is the one left by an earlier poll.
            trimStatus = trimResult;
            return err;
        }

       

        /// <summary>
        /// Turns a type code into a sensor class by fixed code ranges, but only for codes present
        /// in supportSensors; any other code gives Unknown.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {


            // Example: 0x0E is RTD in this class, but in VDD_0026_263B_01 it is missing from the
            // table and gives Unknown.
            if (!supportSensors.ContainsKey(sensorType))
            {
            }
            else
            {
                if (sensorType == 0x00)
                {
                    return SensorClass.RES;
                }
                else if (sensorType == 0x80)
                {
                    return SensorClass.Millivolt;
                }
                else if ((sensorType >= 0x81 && sensorType <= 0x89) ||
                    sensorType >= 0x8C && sensorType <= 0x8D || sensorType == 0x8F)
                {
                    // Thermocouple codes are 0x81 to 0x89, 0x8C, 0x8D and 0x8F; 0x8A, 0x8B and
                    // 0x8E fall through to Unknown.
                    return SensorClass.TC;
                }
                else if (sensorType >= 0x01 && sensorType <= 0x08 ||
                    sensorType >= 0x0A && sensorType <= 0x0F)
                {
                    // Resistance-thermometer codes are 0x01 to 0x08 and 0x0A to 0x0F; 0x00 was
                    // already taken as plain resistance above.
                    return SensorClass.RTD;
                }
                else if (sensorType == 0xFA)
                {
                    return SensorClass.Unknown;
                }
            }
            // Reached for codes not in the table and for table codes outside every range tested
            // above.
            return SensorClass.Unknown;
        }



        public override string GetSensorName(int sensorNo, byte value)
        {
       
            // Names come from this device's table first and from the base class only for unknown
            // codes.
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            else
                return base.GetSensorName(sensorNo, value);
        }



        /// <summary>
        /// Returns the live table rather than a copy, so a caller that changes it also changes
        /// GetSensorClass results.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return supportSensors;
        }

        /// <summary>
        /// Looks up the wiring name here first and falls back to the base class for codes not in
        /// supportWires1.
        /// </summary>
        public override string GetWiresName(byte value)
        {

            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            else
            {
                return base.GetWiresName(value);
            }
        }

        /// <summary>
        /// Returns the live wiring table, not a copy.
        /// </summary>
        public override Dictionary<byte, string> GetWiresNames()
        {
            return supportWires1;
        }


        /// <summary>
        /// Builds a new one-entry table on each call, listing only the two-wire code.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> supportWires = new Dictionary<byte, string>
                {
                    { 0x02, "2Wire" }

                };
            return supportWires;
        }


        /// <summary>
        /// Maps the sensor type code to a conversion formula object from the temperature library
        /// and stores it in TransferSensor.
        /// </summary>
        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor srcSensor = null;
            byte? sensorNo = null;
            // Reading SensorType01 sends command 140, so this lookup uses a fresh type code from
            // the device.
            if (sensorType == "SensorType01")
            {
                sensorNo = SensorType01;
            }
            else if (sensorType == "SensorType02")
            {
                sensorNo = SensorType02;
            }
            // Codes without a case below (for example 0x00, 0x80, 0x0A, 0x0C, 0x0E, 0x0F, 0x8D,
            // 0x8F or 0xFA) and unrecognized names leave srcSensor null.
            if (sensorNo.HasValue)
            {
                switch (sensorNo.Value)
                {
                    case 0x01:
                        srcSensor = RTD.Pt100_385;
                        break;
                    case 0x02:
                        srcSensor = RTD.Pt100_3916;
                        break;
                    case 0x03:
                        srcSensor = RTD.Pt200_385;
                        break;
                    case 0x04:
                        srcSensor = RTD.Pt500_385;
                        break;
                    case 0x05:
                        srcSensor = RTD.Ni120_672;
                        break;
                    case 0x06:
                        srcSensor = RTD.Cu10_427;
                        break;
                    case 0x07:
                        srcSensor = RTD.Pt1000_385;
                        break;
                    case 0x0B:
                        srcSensor = RTD.Cu50_428;
                        break;
                    case 0x0d:
                        srcSensor = RTD.Cu100_428;
                        break;
                    case 0x81:
                        srcSensor = TC.B;
                        break;
                    case 0x82:
                        srcSensor = TC.E;
                        break;
                    case 0x83:
                        srcSensor = TC.J;
                        break;
                    case 0x84:
                        srcSensor = TC.K;
                        break;
                    case 0x85:
                        srcSensor = TC.N;
                        break;
                    case 0x86:
                        srcSensor = TC.R;
                        break;
                    case 0x87:
                        srcSensor = TC.S;
                        break;
                    case 0x88:
                        srcSensor = TC.T;
                        break;
                    case 0x89:
                        srcSensor = TC.L;
                        break;
                    case 0x8c:
                        srcSensor = TC.U;
                        break;
                    
                }
            }
            // TransferSensor is overwritten even when the result is null, clearing any previous
            // selection.
            TransferSensor = srcSensor;
            return srcSensor;
        }

        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // The base result is ignored; only the limits it returns through lrv and urv are used.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            string[] _info = new string[2];
            // The array holds the upper range value first and the lower one second, each formatted
            // with the current culture.
            _info[0] = urv.ToString();
            _info[1] = lrv.ToString();
            trimInfo = _info;
            // Always reports success, whatever the base call returned.
            return true;
        }


     
        #endregion

    }



    /// <summary>
    /// Variant of the device above that keeps every command and property and changes only the
    /// sensor type table.
    /// </summary>
    public class VDD_0026_263B_01 : VDD_0026_263B_02
    {
        public VDD_0026_263B_01(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Runs after the base constructor, so the parsers are already registered; the smaller
            // table narrows the codes that GetSensorClass, GetSensorName and GetSensorNames
            // accept.
            supportSensors = new Dictionary<byte, string>
         {
            { 0x01, "PT100, a=385" },
            { 0x02, "PT100, a=3916" },
            { 0x03, "PT200, a=385" },
            { 0x04, "PT500, a=385" },
            { 0x05, "Ni120"},
            { 0x07, "PT1000, a=385" },
            { 0x00, "Ohms" },
            { 0x80, "Millivolts" },
            { 0x81, "T/C type B" },
            { 0x82, "T/C type E" },
            { 0x83, "T/C type J" },
            { 0x84, "T/C type K" },
            { 0x85, "T/C type N" },
            { 0x86, "T/C type R" },
            { 0x87, "T/C type S" },
            { 0x88, "T/C type T" },
            { 0x89, "T/C type DIN L" },
            { 0x8c, "T/C type DIN U" },
            { 0x8d, "T/C type W5Re26" },
             { 0xFA, "Not Used" }
         };
        }
    }

}

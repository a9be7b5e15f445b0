/*
 * Drives one dual-input HART temperature transmitter model. It builds command requests for two
 * sensors and decodes the replies into HValueStatus fields, which it exposes as overridden
 * properties. Each property getter or setter calls a private Read or Write helper: the helper
 * marks the affected fields Revalidating and calls SendCommand, the parser registered in the
 * constructor for that command number stores the reply bytes and marks them Good, and the property
 * returns the cached value. Bit 0 of the device-options byte comes from command 138 and is cached
 * after its first good read. It decides whether value and status requests name the second sensor,
 * and which wire choices are offered. Sensor trimming chains command 145, command 143 or 144, a
 * 20-second wait and command 48, then turns command 48's status byte into an error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// The _iSensor_* and _iWire_* fields used throughout are not declared in this class and come
    /// from HartTemperatureTransmitterDevice; this class adds only the trim result byte and the
    /// device-options byte as state.
    /// </summary>
    public class VDD_0026_2619 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Holds data byte 2 of the last parsed command 48 reply; the trim routines test its bits
        /// 0x08 and 0x10 after a trim. It starts at 0, so no bit is set before any command 48
        /// reply.
        /// </summary>
        private byte trimResult = 0;
        /// <summary>
        /// Cached device-options byte from command 138. ReadDeviceOptions sends the command only
        /// while this status is not Good, so once a reply has been parsed the byte is reused for
        /// the life of the object. Bit 0 selects two-sensor behaviour in requests and wire lists.
        /// </summary>
        protected HValueStatus<byte> _iDeviceOptions = new HValueStatus<byte>(0);

        /// <summary>
        /// Sensor type codes the device accepts, with display names. GetSensorClass returns Unknow
        /// for any code missing here before it tests ranges, and GetSensorName and GetSensorNames
        /// read from it; 250 marks an unused input. It holds 29 entries against a starting capacity
        /// of 30.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>(30)
        {  
                  { 0 ,"Ohms"},
                  {14 , "PT50, a=391"},
                  {15 , "PT100, a=391"},
                  { 1 , "PT100, a=385"},
                  { 2 , "PT100, a=3916"},
                  { 3 , "PT200, a=385"},
                  {16 , "PT200, a=3916"},
                  { 4 , "PT500, a=385"},
                  { 7 , "PT1000, a=385"},
                  { 5 , "Ni120"},
                  { 6 , "Cu 10"},
                  {10 , "Cu 50, a=426"},
                  {11 , "Cu 50, a=428"},
                  {12 , "Cu 100, a=426"},
                  {13 , "Cu 100, a=428"},
                  {128 , "Millivolts"},
                  {129 , "T/C type B"},
                  {130 , "T/C type E"},
                  {131 , "T/C type J"},
                  {132 , "T/C type K"},
                  {133 , "T/C type N"},
                  {134 , "T/C type R"},
                  {135 , "T/C type S"},
                  {136 , "T/C type T"},
                  {137 , "T/C type DIN L"},
                  {140 , "T/C type DIN U"},
                  {141 , "T/C type W5Re26"},
                  {143 , "T/C type GOST L"},
                  {250,"Not Used"}
           };
        /// <summary>
        /// Wire choices when only one sensor is in use, and the only table here that offers 4-wire.
        /// GetWiresName and GetWiresNames pick it when bit 0 of the options is clear or sensor 2's
        /// type is 250.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        {   
            {2,"2Wire"},
            {3,"3Wire"},
            {4,"4Wire"},
            {250,"Not Used"}
        };
        /// <summary>
        /// Wire choices without 4-wire. These are used for sensor 2, and for sensor 1 whenever the
        /// second input is enabled and not set to 250.
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string>()
        {   
            {2,"2Wire"},
            {3,"3Wire"},
            {250,"Not Used"}
        };
        /// <summary>
        /// Names for sensor status values 0 to 3, looked up by GetSensorStatusName; other values go
        /// to the base class.
        /// </summary>
        private Dictionary<byte, string> supportStatus = new Dictionary<byte, string>()
        {  
            {0,"Bad"},
            {1,"Poor Accuracy"},
            {2,"Manuel/Fixed"},
            {3,"Good"}
        };
        /// <summary>
        /// Parameter names returned by GetOnceParams. Only DeviceOptions is listed, which fits that
        /// its value is read from the device once and then cached.
        /// </summary>
        private List<string> onceParams = new List<string>()
        {
            "DeviceOptions"
        };
        /// <summary>
        /// Registers the reply parsers in TemperatureSensorsCommandParsers, keyed by command
        /// number. Commands 136, 137 and 140 to 145 address a sensor by index 0 or 1 in data byte
        /// 0, while commands 53 to 56 use selector 2 for sensor 1 and 3 for sensor 2. Commands 9,
        /// 33 and 48 carry no sensor selector in the reply that is checked.
        /// </summary>
        public VDD_0026_2619(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            TemperatureSensorsCommandParsers[140] = new CommandParserHandler(Command140_ParseData);
            TemperatureSensorsCommandParsers[141] = new CommandParserHandler(Command141_ParseData);
            TemperatureSensorsCommandParsers[142] = new CommandParserHandler(Command142_ParseData);
            TemperatureSensorsCommandParsers[143] = new CommandParserHandler(Command143_ParseData);
            TemperatureSensorsCommandParsers[144] = new CommandParserHandler(Command144_ParseData);
            TemperatureSensorsCommandParsers[145] = new CommandParserHandler(Command145_ParseData);

            TemperatureSensorsCommandParsers[136] = new CommandParserHandler(Command136_ParseData);
            TemperatureSensorsCommandParsers[137] = new CommandParserHandler(Command137_ParseData);
            TemperatureSensorsCommandParsers[138] = new CommandParserHandler(Command138_ParseData);

            //读Device variable status(test error)
            TemperatureSensorsCommandParsers[9] = new CommandParserHandler(Command9_ParseData);
            //查询两个传感器值
            TemperatureSensorsCommandParsers[33] = new CommandParserHandler(Command33_ParseData);
            //写传感器单位
            TemperatureSensorsCommandParsers[53] = new CommandParserHandler(Command53_ParseData);

            // Commands 54 to 56 carry sensor information, damping and serial number for the sensor
            // chosen by selector 2 or 3.
            TemperatureSensorsCommandParsers[54] = new CommandParserHandler(Command54_ParseData);
            TemperatureSensorsCommandParsers[55] = new CommandParserHandler(Command55_ParseData);
            TemperatureSensorsCommandParsers[56] = new CommandParserHandler(Command56_ParseData);
            //read more status
            TemperatureSensorsCommandParsers[48] = new CommandParserHandler(Command48_ParseData);
        }

        /// <summary>
        /// Keeps only data byte 2 of the command 48 reply in trimResult, where ReadMoreStatus and
        /// the trim routines pick it up. An empty reply leaves the previous byte in place, and the
        /// parser reports NoError in every case.
        /// </summary>
        private HartError Command48_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // Byte 2 is the only byte kept; the rest of the command 48 reply is not stored
                // anywhere.
                trimResult = rcvFrame.Data[2];
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Decodes a command 9 reply holding two 8-byte slots. In slot 1 the unit is at byte 3, the
        /// float at bytes 4 to 7 and the status at 8; slot 2 repeats this 8 bytes later at 11, 12
        /// to 15 and 16. All six fields become Good, ending the Revalidating state that
        /// ReadSensorStatus set. An empty reply changes nothing.
        /// </summary>
        private HartError Command9_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Unit_01.Value = rcvFrame.Data[3];
                _iSensor_Unit_01.Status = HValueStatus.Good;
                _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_Value_01.Status = HValueStatus.Good;
                // GetMaskByte is given mask 0xC0 (0x40 + 0x80), the top two bits of the status
                // byte; the other six bits play no part.
                _iSensor_Status_01.Value = Hart.GetMaskByte(rcvFrame.Data[8], (0x1 << 6) + (0x1 << 7));
                _iSensor_Status_01.Status = HValueStatus.Good;

                _iSensor_Unit_02.Value = rcvFrame.Data[11];
                _iSensor_Unit_02.Status = HValueStatus.Good;
                _iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
                _iSensor_Value_02.Status = HValueStatus.Good;
                _iSensor_Status_02.Value = Hart.GetMaskByte(rcvFrame.Data[16], (0x1 << 6) + (0x1 << 7));
                _iSensor_Status_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Decodes a command 33 reply of two 6-byte slots: unit at byte 1 and float at bytes 2 to
        /// 5, then unit at 7 and float at 8 to 11. Bytes 0 and 6 are not read, so values land in
        /// the sensor 1 and sensor 2 fields by position alone, even when both slots were requested
        /// with the same selector.
        /// </summary>
        private HartError Command33_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Unit_01.Value = rcvFrame.Data[1];
                _iSensor_Unit_01.Status = HValueStatus.Good;
                _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                _iSensor_Value_01.Status = HValueStatus.Good;

                _iSensor_Unit_02.Value = rcvFrame.Data[7];
                _iSensor_Unit_02.Status = HValueStatus.Good;
                _iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iSensor_Value_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }


        /// <summary>
        /// Echo of a unit write: byte 0 selects the sensor with 2 or 3, and byte 1 is the new unit.
        /// Any other selector, or an empty reply, leaves both units untouched.
        /// </summary>
        private HartError Command53_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 2:
                        _iSensor_Unit_01.Value = rcvFrame.Data[1];
                        _iSensor_Unit_01.Status = HValueStatus.Good;
                        break;
                    case 3:
                        _iSensor_Unit_02.Value = rcvFrame.Data[1];
                        _iSensor_Unit_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Decodes sensor information for the sensor named in byte 0 (2 or 3). A 3-byte serial
        /// number sits at bytes 1 to 3 and the unit at 4, followed by the upper limit, lower limit
        /// and damping as floats at 5, 9 and 13. One reply refreshes all five fields, which is why
        /// the upper limit and damping getters can serve cached values after any command 54 read.
        /// </summary>
        private HartError Command54_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 2:
                        // The serial number arrives most significant byte first. Reordering it
                        // into {b3, b2, b1, 0} lets BitConverter read it as a little-endian UInt32
                        // with a zero top byte. Example: bytes 0x01 0x02 0x03 give {0x03, 0x02,
                        // 0x01, 0x00}, which reads as 0x00010203 = 66051 on a little-endian
                        // machine.
                        _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                        _iSensor_SN_01.Status = HValueStatus.Good;
                        _iSensor_Unit_01.Value = rcvFrame.Data[4];
                        _iSensor_Unit_01.Status = HValueStatus.Good;
                        _iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                        _iSensor_Upper_Limit_01.Status = HValueStatus.Good;
                        _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                        _iSensor_Lower_Limit_01.Status = HValueStatus.Good;
                        _iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 13);
                        _iSensor_Damping_01.Status = HValueStatus.Good;
                        break;
                    case 3:
                        _iSensor_SN_02.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                        _iSensor_SN_02.Status = HValueStatus.Good;
                        _iSensor_Unit_02.Value = rcvFrame.Data[4];
                        _iSensor_Unit_02.Status = HValueStatus.Good;
                        _iSensor_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                        _iSensor_Upper_Limit_02.Status = HValueStatus.Good;
                        _iSensor_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                        _iSensor_Lower_Limit_02.Status = HValueStatus.Good;
                        _iSensor_Damping_02.Value = Hart.BytesToFloat(rcvFrame.Data, 13);
                        _iSensor_Damping_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Echo of a damping write: byte 0 picks selector 2 or 3, and the float at bytes 1 to 4
        /// becomes that sensor's damping. Other selectors are ignored.
        /// </summary>
        private HartError Command55_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 2:
                        _iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_Damping_01.Status = HValueStatus.Good;
                        break;
                    case 3:

                        _iSensor_Damping_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_Damping_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Echo of a serial number write. The 3 bytes at 1 to 3 are assembled the same way as in
        /// Command54_ParseData, so only serial numbers up to 0xFFFFFF can appear.
        /// </summary>
        private HartError Command56_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 2:
                        _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                        _iSensor_SN_01.Status = HValueStatus.Good;
                        break;
                    case 3:
                        _iSensor_SN_02.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                        _iSensor_SN_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Decodes sensor type and wiring for sensor index 0 or 1: byte 1 is the type code and byte
        /// 2 the wire code; other indexes are ignored. ReadSensorType and ReadWires both send
        /// command 140, so either one refreshes type and wire together.
        /// </summary>
        private HartError Command140_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 0:
                        _iSensor_Type_01.Status = HValueStatus.Good;
                        _iSensor_Type_01.Value = rcvFrame.Data[1];
                        _iWire_01.Status = HValueStatus.Good;
                        _iWire_01.Value = rcvFrame.Data[2];
                        break;
                    case 1:
                        _iSensor_Type_02.Status = HValueStatus.Good;
                        _iSensor_Type_02.Value = rcvFrame.Data[1];
                        _iWire_02.Status = HValueStatus.Good;
                        _iWire_02.Value = rcvFrame.Data[2];
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Decodes trim limits for sensor index 0 or 1: the upper limit is the float at bytes 3 to
        /// 6 and the lower limit the float at 7 to 10. Bytes 1 and 2 are skipped.
        /// </summary>
        private HartError Command142_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 0:
                        //leave unit value
                        _iSensor_Trim_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
                        _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Good;
                        _iSensor_Trim_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
                        _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Good;
                        break;
                    case 1:
                        _iSensor_Trim_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
                        _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Good;
                        _iSensor_Trim_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
                        _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Parses the reply to a type or wire write exactly like command 140. The stored type and
        /// wire therefore come from what the device returns, not from the request bytes.
        /// </summary>
        private HartError Command141_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 0:
                        _iSensor_Type_01.Status = HValueStatus.Good;
                        _iSensor_Type_01.Value = rcvFrame.Data[1];
                        _iWire_01.Status = HValueStatus.Good;
                        _iWire_01.Value = rcvFrame.Data[2];
                        break;
                    case 1:
                        _iSensor_Type_02.Status = HValueStatus.Good;
                        _iSensor_Type_02.Value = rcvFrame.Data[1];
                        _iWire_02.Status = HValueStatus.Good;
                        _iWire_02.Value = rcvFrame.Data[2];
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Nothing from the replies to commands 145, 143 and 144 is kept. Their outcome comes from
        /// the HartError that SendCommand returns and, for trims, from the later command 48 reply.
        /// </summary>
        private HartError Command145_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        private HartError Command143_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        private HartError Command144_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// Stores data byte 0 as the options byte and marks it Good, which stops ReadDeviceOptions
        /// from sending command 138 again.
        /// </summary>
        private HartError Command138_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iDeviceOptions.Status = HValueStatus.Good;
                _iDeviceOptions.Value = rcvFrame.Data[0];
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Decodes the 2-wire offset for sensor index 0 or 1 as the float at bytes 1 to 4.
        /// </summary>
        private HartError Command136_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 0:
                        _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        break;
                    case 1:
                        _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Echo of a 2-wire offset write, decoded exactly as command 136.
        /// </summary>
        private HartError Command137_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 0:
                        _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        break;
                    case 1:
                        _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.Common; }
        }

        /// <summary>
        /// True only when the cached options byte is Good and has bit 0 set. It reads
        /// iDeviceOptions directly, so it never sends command 138 and returns false until some
        /// other read has fetched the options. Example: options 0x03 gives true, while 0x02 gives
        /// false.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                if (iDeviceOptions.Status == HValueStatus.Good && Convert.ToBoolean(1 & iDeviceOptions.Value))
                {
                    return true;
                }
                else { return false; }
            }
        }

        /// <summary>
        /// Sends command 138 only if the cached byte is not yet Good, then returns the byte.
        /// ReadSensorStatus and ReadSensorValueAndUnit read this property, so the first status or
        /// value read also fetches the options.
        /// </summary>
        public byte DeviceOptions
        {
            get
            {
                HartError err = ReadDeviceOptions();
                ManagerPropertyHartError("DeviceOption", err, false);
                return _iDeviceOptions.Value;
            }
        }
        /// <summary>
        /// Gives the cached byte and its status without touching the device; derived classes may
        /// swap the holder through the protected setter.
        /// </summary>
        public HValueStatus<byte> iDeviceOptions
        {
            get { return _iDeviceOptions; }
            protected set { _iDeviceOptions = value; }
        }

        /// <summary>
        /// Every read sends command 33, which refreshes value and unit for both sensors, and
        /// returns the sensor 1 float; there is no cache check.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                HartError err = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorValue01", err, false);
                return _iSensor_Value_01.Value;
            }
        }

        /// <summary>
        /// Same command 33 round trip as SensorValue01, returning whatever was parsed from the
        /// second reply slot.
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                HartError err = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorValue02", err, false);
                return _iSensor_Value_02.Value;
            }
        }
        /// <summary>
        /// Every read sends command 9, which also refreshes both values and units, and returns the
        /// masked status of the first slot.
        /// </summary>
        public override byte SensorStatus01
        {
            get
            {
                HartError err = ReadSensorStatus();
                ManagerPropertyHartError("SensorStatus01", err, false);
                return _iSensor_Status_01.Value;
            }
        }
        /// <summary>
        /// Same command 9 round trip, returning the masked status of the second slot.
        /// </summary>
        public override byte SensorStatus02
        {
            get
            {
                HartError err = ReadSensorStatus();
                ManagerPropertyHartError("SensorStatus02", err, false);
                return _iSensor_Status_02.Value;
            }
        }
        /// <summary>
        /// The getter reads the unit through command 33 each time. The setter sends command 53 with
        /// selector 2; the unit changes only when the echo is parsed, and until then the field
        /// keeps the Revalidating status set by WriteSensorUnit.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                HartError err = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorUnit01", err, false);
                return _iSensor_Unit_01.Value;
            }
            set
            {
                HartError err = WriteSensorUnit(1, value);
                ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }
        /// <summary>
        /// Same as SensorUnit01 but with selector 3 for command 53.
        /// </summary>
        public override byte SensorUnit02
        {
            get
            {
                HartError err = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorUnit02", err, false);
                return _iSensor_Unit_02.Value;
            }
            set
            {
                HartError err = WriteSensorUnit(2, value);
                ManagerPropertyHartError("SensorUnit02", err, true);
            }
        }

        /// <summary>
        /// Classifies the cached type code through GetSensorClass without reading the device, so it
        /// reflects the last type reply that was parsed.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get { return GetSensorClass(iSensor_Type_01.Value); }
            protected set { /*keep read-only*/ }
        }

        public override SensorClass SensorClassType02
        {
            get { return GetSensorClass(iSensor_Type_02.Value); }
            protected set { /*keep read-only*/ }
        }

        /// <summary>
        /// The getter sends command 140 for index 0 on every read. The setter sends command 141
        /// with the cached wire code and then waits one second before returning.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                HartError ret = ReadSensorType();
                ManagerPropertyHartError("SensorType01", ret, false);
                return _iSensor_Type_01.Value;
            }
            set
            {

                HartError ret = WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", ret, true);
            }
        }
        /// <summary>
        /// Same pattern as SensorType01 for index 1.
        /// </summary>
        public override byte SensorType02
        {
            get
            {
                HartError ret = ReadSensor02Type();
                ManagerPropertyHartError("SensorType02", ret, false);
                return _iSensor_Type_02.Value;
            }
            set
            {
                HartError ret = WriteSensor02Type(value);
                ManagerPropertyHartError("SensorType02", ret, true);
            }
        }
        /// <summary>
        /// Sends command 140 only when the cached wire is not Good. A Good value left by an earlier
        /// type or wire reply is returned as it is.
        /// </summary>
        public override byte Wires01
        {
            get
            {
                if (!_iWire_01.IsGood)
                {
                    HartError ret = ReadWires();
                    ManagerPropertyHartError("Wires01", ret, false);
                }
                return _iWire_01.Value;
            }
            set
            {
                // A request for 3 or more wires is dropped with no command and no error when the
                // cached sensor 1 type is mV or a thermocouple. Example: type 132 (T/C type K)
                // with value 3 returns here, while value 2 or 250 still goes through WriteWires.
                if (value > 2 && (this.SensorClassType01 == SensorClass.mV || this.SensorClassType01 == SensorClass.TCs))
                {
                    return;
                }
                HartError ret = WriteWires(value);
                ManagerPropertyHartError("Wires01", ret, true);
            }
        }
        /// <summary>
        /// Uses the same caching as Wires01, but the setter applies no sensor class check before
        /// WriteWires02.
        /// </summary>
        public override byte Wires02
        {
            get
            {
                if (!_iWire_02.IsGood)
                {
                    HartError ret = ReadWires02();
                    ManagerPropertyHartError("Wires02", ret, false);
                }
                return _iWire_02.Value;
            }
            set
            {
                HartError ret = WriteWires02(value);
                ManagerPropertyHartError("Wires02", ret, true);
            }
        }

        /// <summary>
        /// The getter sends command 54 with selector 2 on each read, which also refreshes unit,
        /// limits and damping. The setter sends command 56 carrying only the low 3 bytes of the
        /// value.
        /// </summary>
        public override uint SensorSN01
        {
            get
            {
                HartError ret = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorSN01", ret, false);
                return _iSensor_SN_01.Value;
            }
            set
            {
                HartError ret = WriteSensorSN(1, value);
                ManagerPropertyHartError("SensorSN01", ret, true);
            }
        }

        /// <summary>
        /// Sensor 2 version of SensorSN01, using selector 3.
        /// </summary>
        public override uint SensorSN02
        {
            get
            {
                HartError ret = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorSN02", ret, false);
                return _iSensor_SN_02.Value;
            }
            set
            {
                HartError ret = WriteSensorSN(2, value);
                ManagerPropertyHartError("SensorSN02", ret, true);
            }
        }

        /// <summary>
        /// Unlike the upper limit and damping, the lower limit is re-read with command 54 on every
        /// access.
        /// </summary>
        public override float SensorLowerLimit01
        {
            get
            {
                HartError ret = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", ret, false);
                return _iSensor_Lower_Limit_01.Value;
            }
        }
        public override float SensorLowerLimit02
        {
            get
            {
                HartError ret = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", ret, false);
                return _iSensor_Lower_Limit_02.Value;
            }
        }

        /// <summary>
        /// Sends command 54 only if the cached upper limit is not Good. Any command 54 reply sets
        /// it Good, so after a serial number or lower limit read this getter sends nothing.
        /// </summary>
        public override float SensorUpperLimit01
        {
            get
            {
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    HartError ret = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", ret, false);
                }
                return _iSensor_Upper_Limit_01.Value;
            }
        }
        public override float SensorUpperLimit02
        {
            get
            {
                if (!_iSensor_Upper_Limit_02.IsGood)
                {
                    HartError ret = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", ret, false);
                }
                return _iSensor_Upper_Limit_02.Value;
            }
        }

        /// <summary>
        /// Reads through command 54 only when the cached damping is not Good. The setter sends
        /// command 55 without marking the cached damping Revalidating, so the getter returns the
        /// old Good value unless the echo reply has replaced it.
        /// </summary>
        public override float SensorDamping01
        {
            get
            {
                if (!_iSensor_Damping_01.IsGood)
                {
                    HartError ret = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorDamping01", ret, false);
                }
                return _iSensor_Damping_01.Value;
            }
            set
            {
                HartError ret = WriteSensorDamping(1, value);
                ManagerPropertyHartError("SensorDamping01", ret, true);
            }
        }

        public override float SensorDamping02
        {
            get
            {
                if (!_iSensor_Damping_02.IsGood)
                {
                    HartError ret = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorDamping02", ret, false);
                }
                return _iSensor_Damping_02.Value;
            }
            set
            {
                HartError ret = WriteSensorDamping(2, value);
                ManagerPropertyHartError("SensorDamping02", ret, true);
            }
        }

        /// <summary>
        /// Every read sends command 136 for index 0, and the setter sends command 137. Neither
        /// changes the offset's status before sending.
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                HartError ret = ReadSensor2WireOffset(1);
                ManagerPropertyHartError("Sensor2WireOffset01", ret, false);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError ret = WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", ret, true);
            }
        }

        public override float Sensor2WireOffset02
        {
            get
            {
                HartError ret = ReadSensor2WireOffset(2);
                ManagerPropertyHartError("Sensor2WireOffset02", ret, false);
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                HartError ret = WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", ret, true);
            }
        }

        /// <summary>
        /// True only if the cached type and wire are both Good, the type classifies as RTD or
        /// Resistance, and the wire code is 2. Example: type 1 (PT100, a=385) with wire 2 gives
        /// true, while the same type with wire 3, or type 128 (Millivolts) with wire 2, gives
        /// false. Nothing is read from the device.
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                {
                    return (SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.Resistance) && iWire_01.Value == 2;
                }
                return false;
            }
        }

        /// <summary>
        /// The same test applied to the sensor 2 fields.
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                if (iSensor_Type_02.Status == HValueStatus.Good && iWire_02.Status == HValueStatus.Good)
                {
                    return (SensorClassType02 == SensorClass.RTD || SensorClassType02 == SensorClass.Resistance) && iWire_02.Value == 2;
                }
                return false;
            }
        }

        /// <summary>
        /// Write-only entry to the upper trim sequence for sensor 1. When the first two commands
        /// succeed it blocks for at least 20.5 seconds: 500 ms plus ten 2-second waits.
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                HartError ret = WriteSensorUpperTrimPoint(1, value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", ret, true);
            }
        }
        public override float SensorUpperTrimPoint02
        {
            set
            {
                HartError ret = WriteSensorUpperTrimPoint(2, value);
                ManagerPropertyHartError("SensorUpperTrimPoint02", ret, true);
            }
        }
        /// <summary>
        /// Write-only entry to the lower trim sequence (command 144) for sensor 1, with the same
        /// blocking waits as the upper trim.
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError ret = WriteSensorLowerTrimPoint(1, value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", ret, true);
            }
        }

        public override float SensorLowerTrimPoint02
        {
            set
            {
                HartError ret = WriteSensorLowerTrimPoint(2, value);
                ManagerPropertyHartError("SensorLowerTrimPoint02", ret, true);
            }
        }
        /// <summary>
        /// The assigned value is ignored; any write sends command 145 with mode 0 for sensor index
        /// 0.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                HartError ret = WriteSensorCalibrationMode(1, false);
                ManagerPropertyHartError("SensorTrimRestore01", ret, true);
            }
        }
        public override byte SensorTrimRestore02
        {
            set
            {
                HartError ret = WriteSensorCalibrationMode(2, false);
                ManagerPropertyHartError("SensorTrimRestore02", ret, true);
            }
        }

        /// <summary>
        /// Each read sends command 142 for index 0. Before that, the command 33 read performed by
        /// SensorUnit01 supplies the unit byte.
        /// </summary>
        public virtual float SensorTrimUpperLimit01
        {
            get
            {
                HartError ret = ReadSensorTrimLimit(1);
                ManagerPropertyHartError("SensorTrimUpperLimit01", ret, false);
                return _iSensor_Trim_Upper_Limit_01.Value;
            }
        }

        public virtual float SensorTrimUpperLimit02
        {
            get
            {
                HartError ret = ReadSensorTrimLimit(2);
                ManagerPropertyHartError("SensorTrimUpperLimit02", ret, false);
                return _iSensor_Trim_Upper_Limit_02.Value;
            }
        }

        /// <summary>
        /// Sends the same command 142 request as SensorTrimUpperLimit01, so reading both limits
        /// costs two full round trips.
        /// </summary>
        public virtual float SensorTrimLowerLimit01
        {
            get
            {
                HartError ret = ReadSensorTrimLimit(1);
                ManagerPropertyHartError("SensorTrimLowerLimit01", ret, false);
                return _iSensor_Trim_Lower_Limit_01.Value;
            }
        }

        public virtual float SensorTrimLowerLimit02
        {
            get
            {
                HartError ret = ReadSensorTrimLimit(2);
                ManagerPropertyHartError("SensorTrimLowerLimit02", ret, false);
                return _iSensor_Trim_Lower_Limit_02.Value;
            }
        }


        /// <summary>
        /// Command138
        /// </summary>
        /// <returns></returns>
        private HartError ReadDeviceOptions()
        {
            // The status is set to Revalidating before sending. Once command 138 has been parsed
            // the status is Good, and later calls return NoError without traffic; if no reply sets
            // it Good, the next call sends command 138 again.
            if (_iDeviceOptions.Status != HValueStatus.Good)
            {
                _iDeviceOptions.Status = HValueStatus.Revalidating;
                return SendCommand((byte)138);
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Sends command 48 and then copies trimResult, which the command 48 parser fills from byte
        /// 2, into the out parameter. The trim routines pass trimResult itself as the out argument,
        /// so the field is simply assigned to itself.
        /// </summary>
        private HartError ReadMoreStatus(out byte trimStatus)
        {
            HartError error = SendCommand((byte)48);
            trimStatus = trimResult;
            return error;
        }
        /// <summary>
        /// Marks all six value, unit and status fields Revalidating, then sends command 9 with
        /// eight request bytes. With option bit 0 set, the second byte is 0x3, the selector the
        /// other commands use for sensor 2; otherwise every byte is 0x2. Reading DeviceOptions here
        /// may send command 138 first.
        /// </summary>
        private HartError ReadSensorStatus()
        {
            _iSensor_Value_01.Status = HValueStatus.Revalidating;
            _iSensor_Unit_01.Status = HValueStatus.Revalidating;
            _iSensor_Status_01.Status = HValueStatus.Revalidating;
            _iSensor_Value_02.Status = HValueStatus.Revalidating;
            _iSensor_Unit_02.Status = HValueStatus.Revalidating;
            _iSensor_Status_02.Status = HValueStatus.Revalidating;
            if ((DeviceOptions & 0x01) == 0x01)
            {
                return SendCommand((byte)9, new byte[] { 0x2, 0x3, 0x2, 0x2, 0x2, 0x2, 0x2, 0x2 });
            }
            else
            {
                return SendCommand((byte)9, new byte[] { 0x2, 0x2, 0x2, 0x2, 0x2, 0x2, 0x2, 0x2 });
            }
        }
        /// <summary>
        /// Uses the same selection as ReadSensorStatus, but for command 33 with four request bytes.
        /// The status fields are marked Revalidating too, and the command 33 parser leaves them in
        /// that state.
        /// </summary>
        private HartError ReadSensorValueAndUnit()
        {

            _iSensor_Value_01.Status = HValueStatus.Revalidating;
            _iSensor_Unit_01.Status = HValueStatus.Revalidating;
            _iSensor_Status_01.Status = HValueStatus.Revalidating;
            _iSensor_Value_02.Status = HValueStatus.Revalidating;
            _iSensor_Unit_02.Status = HValueStatus.Revalidating;
            _iSensor_Status_02.Status = HValueStatus.Revalidating;
            if ((DeviceOptions & 0x01) == 0x01)
            {
                return SendCommand((byte)33, new byte[] { 0x2, 0x3, 0x2, 0x2 });
            }
            else
            {
                return SendCommand((byte)33, new byte[] { 0x2, 0x2, 0x2, 0x2 });
            }
        }
        /// <summary>
        /// Maps sensorNo 1 to selector 2 and 2 to selector 3, marking that unit Revalidating. Any
        /// other number sends selector 250 and marks nothing. The request is the selector followed
        /// by the unit byte.
        /// </summary>
        private HartError WriteSensorUnit(int sensorNo, byte unit)
        {
            byte unitCommand = 0;
            if (sensorNo == 1) { unitCommand = 2; _iSensor_Unit_01.Status = HValueStatus.Revalidating; }                                  //Sensor 1 Command
            else if (sensorNo == 2) { unitCommand = 3; _iSensor_Unit_02.Status = HValueStatus.Revalidating; }                              //Sensor 2 Command
            else { unitCommand = 250; }
            List<byte> cmdData = new List<byte>();
            cmdData.Add(unitCommand);
            cmdData.Add(unit);
            return SendCommand(53, cmdData.ToArray());
        }

        /// <summary>
        /// Requests index 0 with command 140. Only the type is marked Revalidating, although the
        /// reply also refreshes the wire code.
        /// </summary>
        private HartError ReadSensorType()
        {
            byte sensor = 0;
            _iSensor_Type_01.Status = HValueStatus.Revalidating;
            return SendCommand(140, new byte[] { sensor });
        }
        private HartError ReadSensor02Type()
        {
            byte sensor = 1;
            _iSensor_Type_02.Status = HValueStatus.Revalidating;
            return SendCommand(140, new byte[] { sensor });
        }

        /// <summary>
        /// Sends command 141 as {0, type, wire}. The wire byte is 250 when the type is 250.
        /// Otherwise it is the cached wire, except that a cached 250 is replaced by 2. Example:
        /// cached wire 250 with type 1 gives {0, 1, 2}, and cached wire 3 with type 132 gives {0,
        /// 132, 3}.
        /// </summary>
        private HartError WriteSensorType(byte type)
        {
            _iSensor_Type_01.Status = HValueStatus.Revalidating;
            _iWire_01.Status = HValueStatus.Revalidating;
            List<byte> cmdData = new List<byte>();
            cmdData.Add((byte)0);
            cmdData.Add(type);
            if (type == 250)
            {
                cmdData.Add((byte)250);
            }
            else
            {
                if (_iWire_01.Value == 250)
                {
                    cmdData.Add((byte)2);
                }
                else
                {
                    cmdData.Add(_iWire_01.Value);
                }
            }
            HartError err = SendCommand(141, cmdData.ToArray());
            // Blocks the calling thread for one second after the send, whether or not it
            // succeeded.
            Thread.Sleep(1000);
            return err;
        }
        /// <summary>
        /// Index 1 version of WriteSensorType, with the same wire rule and one-second pause.
        /// </summary>
        private HartError WriteSensor02Type(byte type)
        {
            _iSensor_Type_02.Status = HValueStatus.Revalidating;
            _iWire_02.Status = HValueStatus.Revalidating;
            List<byte> cmdData = new List<byte>();
            cmdData.Add((byte)1);
            cmdData.Add(type);
            if (type == 250)
            {
                cmdData.Add((byte)250);
            }
            else
            {
                if (_iWire_02.Value == 250)
                {
                    cmdData.Add((byte)2);
                }
                else
                {
                    cmdData.Add(_iWire_02.Value);
                }
            }
            HartError err = SendCommand(141, cmdData.ToArray());
            Thread.Sleep(1000);
            return err;
        }
        /// <summary>
        /// Shares command 140 with ReadSensorType; only the wire field is marked Revalidating.
        /// </summary>
        private HartError ReadWires()
        {
            byte sensor = 0;
            _iWire_01.Status = HValueStatus.Revalidating;
            return SendCommand(140, new byte[] { sensor });
        }
        private HartError ReadWires02()
        {
            byte sensor = 1;
            _iWire_02.Status = HValueStatus.Revalidating;
            return SendCommand(140, new byte[] { sensor });
        }
        /// <summary>
        /// Sends command 141 as {0, type, wire}, reusing the cached sensor 1 type so the type is
        /// written back unchanged. Choosing wire 250 forces the type byte to 250 as well. Example:
        /// cached type 1 with wire 3 gives {0, 1, 3}, while wire 250 gives {0, 250, 250}.
        /// </summary>
        private HartError WriteWires(byte wire)
        {
            _iSensor_Type_01.Status = HValueStatus.Revalidating;
            _iWire_01.Status = HValueStatus.Revalidating;
            List<byte> cmdData = new List<byte>();
            cmdData.Add((byte)0);
            if (wire == 250)
            {
                cmdData.Add((byte)250);
            }
            else
            {
                cmdData.Add(iSensor_Type_01.Value);
            }
            cmdData.Add(wire);
            return SendCommand(141, cmdData.ToArray());
        }
        /// <summary>
        /// Index 1 version of WriteWires, using the cached sensor 2 type.
        /// </summary>
        private HartError WriteWires02(byte wire)
        {
            _iSensor_Type_02.Status = HValueStatus.Revalidating;
            _iWire_02.Status = HValueStatus.Revalidating;
            List<byte> cmdData = new List<byte>();
            cmdData.Add((byte)1);
            if (wire == 250)
            {
                cmdData.Add((byte)250);
            }
            else
            {
                cmdData.Add(iSensor_Type_02.Value);
            }
            cmdData.Add(wire);
            return SendCommand(141, cmdData.ToArray());
        }

        /// <summary>
        /// Marks the five fields a command 54 reply carries as Revalidating and requests them with
        /// selector 2 or 3. A sensorNo other than 1 or 2 sends nothing and returns NoError.
        /// </summary>
        private HartError ReadSensorInfo(int sensorNo)
        {
            if (sensorNo == 1)
            {
                _iSensor_Unit_01.Status = HValueStatus.Revalidating;
                _iSensor_SN_01.Status = HValueStatus.Revalidating;
                _iSensor_Lower_Limit_01.Status = HValueStatus.Revalidating;
                _iSensor_Upper_Limit_01.Status = HValueStatus.Revalidating;
                _iSensor_Damping_01.Status = HValueStatus.Revalidating;
                return SendCommand(54, new byte[] { (byte)0x02 });
            }
            else if (sensorNo == 2)
            {
                _iSensor_Unit_02.Status = HValueStatus.Revalidating;
                _iSensor_SN_02.Status = HValueStatus.Revalidating;
                _iSensor_Lower_Limit_02.Status = HValueStatus.Revalidating;
                _iSensor_Upper_Limit_02.Status = HValueStatus.Revalidating;
                _iSensor_Damping_02.Status = HValueStatus.Revalidating;
                return SendCommand(54, new byte[] { (byte)0x03 });
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Sends command 56 as the selector followed by the serial number's low 3 bytes, most
        /// significant first. Other sensor numbers send nothing.
        /// </summary>
        private HartError WriteSensorSN(int sensorNo, uint snValue)
        {
            if (sensorNo == 1)
            {
                _iSensor_SN_01.Status = HValueStatus.Revalidating;
                // BitConverter yields the least significant byte first on a little-endian machine.
                // Reversing puts the most significant byte first, and copying from index 1 keeps
                // the low 3 bytes. Example: 66051 = 0x00010203 gives {03,02,01,00}, then
                // {00,01,02,03}, then {01,02,03}. A value above 0xFFFFFF loses its top byte:
                // 0x01000005 is sent as 00 00 05.
                byte[] sn = BitConverter.GetBytes(snValue);
                Array.Reverse(sn);
                byte[] snData = new byte[3];
                Array.Copy(sn, 1, snData, 0, snData.Length);
                List<byte> list = new List<byte>();
                list.Add((byte)0x02);
                list.AddRange(new byte[] { snData[0], snData[1], snData[2] });
                return SendCommand(56, list.ToArray());
            }
            else if (sensorNo == 2)
            {
                _iSensor_SN_02.Status = HValueStatus.Revalidating;
                byte[] sn = BitConverter.GetBytes(snValue);
                Array.Reverse(sn);
                byte[] snData = new byte[3];
                Array.Copy(sn, 1, snData, 0, snData.Length);
                List<byte> list = new List<byte>();
                list.Add((byte)0x03);
                list.AddRange(new byte[] { snData[0], snData[1], snData[2] });
                return SendCommand(56, list.ToArray());
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Sends command 55 as the selector (2 or 3) followed by the 4 float bytes, reversed to
        /// most significant first on a little-endian machine. Example: 1.0f is 0x3F800000 and goes
        /// out as 3F 80 00 00. Other sensor numbers send nothing.
        /// </summary>
        private HartError WriteSensorDamping(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] dampingValue = BitConverter.GetBytes(value);
                Array.Reverse(dampingValue);
                List<byte> list = new List<byte>();
                list.Add((byte)0x02);
                list.AddRange(dampingValue);
                return SendCommand(55, list.ToArray());
            }
            else if (sensorNo == 2)
            {
                byte[] dampingValue = BitConverter.GetBytes(value);
                Array.Reverse(dampingValue);
                List<byte> list = new List<byte>();
                list.Add((byte)0x03);
                list.AddRange(dampingValue);
                return SendCommand(55, list.ToArray());
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Sends command 136 with index 0 or 1; other numbers return NoError with no traffic.
        /// </summary>
        private HartError ReadSensor2WireOffset(int sensorNo)
        {
            if (sensorNo == 1)
            {
                return SendCommand(136, new byte[] { (byte)0x0 });
            }
            else if (sensorNo == 2)
            {
                return SendCommand(136, new byte[] { (byte)0x1 });
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Sends command 137 as the index followed by the float, most significant byte first, built
        /// the same way as the damping write.
        /// </summary>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] offsetValue = BitConverter.GetBytes(value);
                Array.Reverse(offsetValue);
                List<byte> list = new List<byte>();
                list.Add((byte)0x0);
                list.AddRange(offsetValue);
                return SendCommand(137, list.ToArray());
            }
            else if (sensorNo == 2)
            {
                byte[] offsetValue = BitConverter.GetBytes(value);
                Array.Reverse(offsetValue);
                List<byte> list = new List<byte>();
                list.Add((byte)0x1);
                list.AddRange(offsetValue);
                return SendCommand(137, list.ToArray());
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Marks both trim limits Revalidating and sends command 142 with the index and the
        /// sensor's current unit. Reading SensorUnit01 or SensorUnit02 here sends command 33, and
        /// possibly command 138, before command 142. That read's error is reported through
        /// ManagerPropertyHartError separately from this method's result.
        /// </summary>
        private HartError ReadSensorTrimLimit(int sensorNo)
        {
            if (sensorNo == 1)
            {
                _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Revalidating;
                _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Revalidating;
                return SendCommand(142, new byte[] { (byte)0, SensorUnit01 });
            }
            else if (sensorNo == 2)
            {
                _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Revalidating;
                _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Revalidating;
                return SendCommand(142, new byte[] { (byte)1, SensorUnit02 });
            }
            return HartError.NoError;
        }


        /// <summary>
        /// Sends command 145 as {index, 1} when isUsingUserTrim is true and {index, 0} otherwise.
        /// The trim routines send 1 before a trim point, and the restore properties send 0.
        /// </summary>
        protected HartError WriteSensorCalibrationMode(int sensorNo, bool isUsingUserTrim)
        {
            if (sensorNo == 1)
            {
                byte userTrimmed = isUsingUserTrim ? (byte)1 : (byte)0;
                return SendCommand(145, new byte[] { 0x00, userTrimmed });
            }
            else if (sensorNo == 2)
            {
                byte userTrimmed = isUsingUserTrim ? (byte)1 : (byte)0;
                return SendCommand(145, new byte[] { 0x01, userTrimmed });
            }
            return HartError.NoError;
        }
        /// <summary>
        /// cmd144
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private HartError WriteSensorLowerTrimPoint(int sensorNo, float value)
        {
            // Runs the lower trim in five steps: command 145 with user trim on, a half-second
            // pause, command 144 with the sensor's unit and value, a 20-second wait with progress
            // reports, then command 48 to check the outcome. Any HartException thrown along the
            // way is caught, and its error is returned instead.
            try
            {
                HartError err = WriteSensorCalibrationMode(sensorNo, true);
                Thread.Sleep(500);
                // A mode switch that is neither no-error nor a warning ends the trim here. If the
                // restore parameter for this sensor is found, the message becomes the description
                // GetResponseCode gives for this error and that parameter's write command.
                if (!err.IsNoError && !err.IsWarning)
                {
                    string restoreName = sensorNo == 1 ? "SensorTrimRestore01" : "SensorTrimRestore02";
                    Param restoreParam = FindParam(restoreName);
                    if (restoreParam != null)
                    {
                        ResponseCode responseCode = GetResponseCode(err, restoreParam.WriteCommand);
                        err.Message = responseCode.Description;
                    }
                    return err;
                }
                // The request is {index, unit, 4 float bytes most significant first}, and reading
                // SensorUnit01 or SensorUnit02 sends command 33 first. For a sensorNo other than 1
                // or 2, no trim command is sent and err still holds the mode-switch result, so the
                // wait and the command 48 check still run.
                if (sensorNo == 1)
                {
                    List<byte> list = new List<byte>();
                    list.Add((byte)0);
                    list.Add(SensorUnit01);
                    byte[] offsetValue = BitConverter.GetBytes(value);
                    Array.Reverse(offsetValue);
                    list.AddRange(offsetValue);
                    err = SendCommand(144, list.ToArray());
                }
                else if (sensorNo == 2)
                {
                    List<byte> list = new List<byte>();
                    list.Add((byte)1);
                    list.Add(SensorUnit02);
                    byte[] offsetValue = BitConverter.GetBytes(value);
                    Array.Reverse(offsetValue);
                    list.AddRange(offsetValue);
                    err = SendCommand(144, list.ToArray());
                }
                if (!err.IsNoError && !err.IsWarning)
                {
                    return err;
                }

                // Waits ten steps of 2 seconds, 20 seconds in all. After each step it calls
                // OnNotifyProcedure with 10, 20 and so on up to 100, when a handler is set.
                for (int i = 10; i <= 100; i += 10)
                {
                    Thread.Sleep(2000);
                    if (OnNotifyProcedure != null)
                    {
                        OnNotifyProcedure(i);
                    }
                }

                //读取命令48
                byte cmd48_ResCode = 0x00;
                // A command error from command 48 supplies its response code for the test below. A
                // failure that is not a HartCommandError is returned as it is.
                err = ReadMoreStatus(out trimResult);
                if (err.IsNoError)
                {
                    cmd48_ResCode = 0x00;
                }
                else if (err is HartCommandError)
                {
                    cmd48_ResCode = (err as HartCommandError).ResCode;
                }
                else
                {
                    return err;
                }
                // The checks run in a fixed order: response code 0x08 first, then bit 0x08, then
                // bit 0x10. Example: trimResult 0x18 gives Trim_Value_Excess, 0x10 gives
                // Trim_Error and 0x04 gives NoError. Each built error carries code 0x0A, and the
                // two bit cases name command 143.
                if (cmd48_ResCode == 0x08)
                {
                    err = new HartCommandError((byte)48, 0x0A);
                    err.Message = "Trim_Update_Too_Long";
                }
                else if ((trimResult & 0x08) == 0x8)
                {
                    err = new HartCommandError((byte)143, 0x0A);
                    err.Message = "Trim_Value_Excess";
                }
                else if ((trimResult & 0x10) == 0x10)
                {
                    err = new HartCommandError((byte)143, 0x0A);
                    err.Message = "Trim_Error";
                }
                else
                {
                    // A non-error result from command 48 with neither bit set counts as success,
                    // even if command 48 returned some other response code.
                    err = HartError.NoError;
                }
                return err;
            }
            catch (HartException e)
            {
                return e.Error;
            }
        }
        /// <summary>
        /// cmd143
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private HartError WriteSensorUpperTrimPoint(int sensorNo, float value)
        {
            // Follows the same sequence as WriteSensorLowerTrimPoint, except that the trim point
            // goes out as command 143 with the same {index, unit, float} layout.
            try
            {
                HartError err = WriteSensorCalibrationMode(sensorNo, true);
                Thread.Sleep(500);
                if (!err.IsNoError && !err.IsWarning)
                {
                    string restoreName = sensorNo == 1 ? "SensorTrimRestore01" : "SensorTrimRestore02";
                    Param restoreParam = FindParam(restoreName);
                    if (restoreParam != null)
                    {
                        ResponseCode responseCode = GetResponseCode(err, restoreParam.WriteCommand);
                        err.Message = responseCode.Description;
                    }
                    return err;
                }
                if (sensorNo == 1)
                {
                    List<byte> list = new List<byte>();
                    list.Add((byte)0);
                    list.Add(SensorUnit01);
                    byte[] offsetValue = BitConverter.GetBytes(value);
                    Array.Reverse(offsetValue);
                    list.AddRange(offsetValue);
                    err = SendCommand(143, list.ToArray());
                }
                else if (sensorNo == 2)
                {
                    List<byte> list = new List<byte>();
                    list.Add((byte)1);
                    list.Add(SensorUnit02);
                    byte[] offsetValue = BitConverter.GetBytes(value);
                    Array.Reverse(offsetValue);
                    list.AddRange(offsetValue);
                    err = SendCommand(143, list.ToArray());
                }
                if (!err.IsNoError && !err.IsWarning)
                {
                    return err;
                }

                byte cmd48_ResCode = 0;

                for (int i = 10; i <= 100; i += 10)
                {
                    Thread.Sleep(2000);
                    if (OnNotifyProcedure != null)
                    {
                        OnNotifyProcedure(i);
                    }
                }

                //读取命令48
                err = ReadMoreStatus(out trimResult);
                // Non-command failures of command 48 are returned as they are; a command error
                // only contributes its response code.
                if (err.IsNoError)
                {
                    cmd48_ResCode = 0x00;
                }
                else if (err is HartCommandError)
                {
                    cmd48_ResCode = (err as HartCommandError).ResCode;
                }
                else
                {
                    return err;
                }
                // Uses the same precedence as the lower trim: response code 0x08, then bit 0x08,
                // then bit 0x10. Anything else counts as success.
                if (cmd48_ResCode == 0x08)
                {
                    err = new HartCommandError((byte)48, 0x0A);
                    err.Message = "Trim_Update_Too_Long";
                }
                else if ((trimResult & 0x08) == 0x8)
                {
                    err = new HartCommandError((byte)143, 0x0A);
                    err.Message = "Trim_Value_Excess";
                }
                else if ((trimResult & 0x10) == 0x10)
                {
                    err = new HartCommandError((byte)143, 0x0A);
                    err.Message = "Trim_Error";
                }
                else
                {
                    err = HartError.NoError;
                }
                return err;
            }
            catch (HartException e)
            {
                return e.Error;
            }
        }

        /// <summary>
        /// Returns Unknow for any code missing from supportSensors, so the range tests only ever
        /// see listed codes. Examples: 0 gives Resistance, 0x80 (128) gives mV, and 0x84 (132) and
        /// 0x8C (140) give TCs, while 0x0A (10) gives RTD. 0x8E is not listed and gives Unknow; 250
        /// is listed but matches no range, so it also gives Unknow.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            if (!supportSensors.ContainsKey(sensorType)) { return SensorClass.Unknow; }
            if (sensorType == 0x00) { return SensorClass.Resistance; }
            if (sensorType == 0x80) { return SensorClass.mV; }
            if ((sensorType >= 0x81 && sensorType <= 0x89) || //Thermocouple
                (sensorType >= 0x8C && sensorType <= 0x8D) ||
                 sensorType == 0x8F) { return SensorClass.TCs; }
            // 0x08 lies inside this range but is not a listed code, so the first check has already
            // returned Unknow for it.
            if ((sensorType >= 0x01 && sensorType <= 0x08) ||    //RTD
                (sensorType >= 0x0A && sensorType <= 0x10)) { return SensorClass.RTD; }
            if (sensorType == 0xFA) { return SensorClass.Unknow; }
            return SensorClass.Unknow;
        }
        //返回传感器的名字
        public override string GetSensorName(int sensorNo, byte value)
        {
            // Both sensors share one table; sensorNo matters only to the base fallback for
            // unlisted codes.
            if (supportSensors.ContainsKey(value)) return supportSensors[value];
            return base.GetSensorName(sensorNo, value);
        }
        //获取传感器名字字典
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // Returns the shared dictionary itself for either sensor, so a caller that changes it
            // also changes what GetSensorClass and GetSensorName see.
            return supportSensors;
        }
        //返回实际线制的名字
        public override string GetWiresName(byte value)
        {
            // Uses the 4-wire table when option bit 0 is clear or sensor 2's type is 250, and the
            // 2- and 3-wire table otherwise. The cached options are read without a status check,
            // so before command 138 is parsed the starting value 0 selects the 4-wire table.
            // Example: options 0x01, sensor 2 type 1 and value 4 fall through to
            // base.GetWiresName.
            if (!Convert.ToBoolean(1 & iDeviceOptions.Value) || 250 == iSensor_Type_02.Value)
            {
                if (supportWires1.ContainsKey(value))
                {
                    return supportWires1[value];
                }
            }
            else
            {
                if (supportWires2.ContainsKey(value))
                {
                    return supportWires2[value];
                }
            }
            return base.GetWiresName(value);
        }
        //返回实际线制的所有名字
        public override Dictionary<byte, string> GetWiresNames()
        {
            // Makes the same table choice as GetWiresName and returns the dictionary itself, not a
            // copy.
            if (!Convert.ToBoolean(1 & iDeviceOptions.Value) || 250 == iSensor_Type_02.Value)
            {
                return supportWires1;
            }
            else
            {
                return supportWires2;
            }
        }

        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            // Sensor 2 never offers 4-wire, whatever the options.
            return supportWires2;
        }

        public override Dictionary<byte, string> Get2WireName()
        {
            // Builds a new one-entry dictionary on each call, holding only code 2.
            Dictionary<byte, string> Dic = new Dictionary<byte, string>();
            Dic.Add(0x02, "2Wire");
            return Dic;
        }

        public override string GetSensorStatusName(byte value)
        {
            // Status values outside 0 to 3 are named by the base class.
            if (supportStatus.ContainsKey(value))
            {
                return supportStatus[value];
            }
            return base.GetSensorStatusName(value);
        }
        /// <summary>
        /// 获取传感器类型
        /// </summary>
        /// <param name="sensorType"></param>
        /// <returns></returns>
        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            // Maps a sensor's type code to a temperature formula object. Passing SensorType01 or
            // SensorType02 reads that property, which sends command 140; any other string leaves
            // type empty and returns null. Codes with an empty case below, such as 0x0A, 0x0E,
            // 0x8D and 0x8F, give null, as do codes with no case, such as 0 and 0x80.
            TemperatureSensor sensor = null;
            byte? type = null;
            if (sensorType == "SensorType01") type = this.SensorType01;
            else if (sensorType == "SensorType02") type = this.SensorType02;
            if (type.HasValue)
            {
                switch (type.Value)
                {
                    //RTD
                    case 0x01:
                        sensor = RTD.Pt100_385;
                        break;
                    case 0x02:
                        sensor = RTD.Pt100_3916;
                        break;
                    case 0x03:
                        sensor = RTD.Pt200_385;
                        break;
                    case 0x04:
                        sensor = RTD.Pt500_385;
                        break;
                    case 0x07:
                        sensor = RTD.Pt1000_385;
                        break;
                    case 0x05:
                        sensor = RTD.Ni120_672;
                        break;
                    case 0x06:
                        sensor = RTD.Cu10_427;
                        break;
                    case 0x0A:
                        break;
                    case 0x0B:
                        sensor = RTD.Cu50_428;
                        break;
                    case 0x0C:
                        break;
                    case 0x0D:
                        sensor = RTD.Cu100_428;
                        break;
                    case 0x0E:
                        break;
                    case 0x0F:
                        break;
                    case 0x10:
                        sensor = RTD.Pt200_3916;
                        break;
                    //TC
                    case 0x81:
                        sensor = TC.B;
                        break;
                    case 0x82:
                        sensor = TC.E;
                        break;
                    case 0x83:
                        sensor = TC.J;
                        break;
                    case 0x84:
                        sensor = TC.K;
                        break;
                    case 0x85:
                        sensor = TC.N;
                        break;
                    case 0x86:
                        sensor = TC.R;
                        break;
                    case 0x87:
                        sensor = TC.S;
                        break;
                    case 0x88:
                        sensor = TC.T;
                        break;
                    case 0x89:
                        sensor = TC.L;
                        break;
                    case 0x8A:
                        break;
                    case 0x8B:
                        break;
                    case 0x8C:
                        sensor = TC.U;
                        break;
                    case 0x8D:
                        break;
                    case 0x8E:
                        break;
                    case 0x8F:
                        break;
                }
            }
            // TransferSensor is overwritten on every call, so a null result clears any formula
            // chosen before.
            this.TransferSensor = sensor;
            return sensor;
        }



        public override List<string> GetOnceParams()
        {
            // Returns the list field itself, not a copy.
            return onceParams;
        }

        /// <summary>
        /// Reads the trim limits for sensor 1 or 2 as text. It calls the base version first,
        /// keeping its lrv and urv but discarding its trimInfo. Each limit uses the trim-limit
        /// parameter when found and the nominal sensor limit otherwise. The result is true only if
        /// both limits were read without error and their parameters are Good; a command error that
        /// is not a warning is thrown as HartException.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            bool success = false;
            string lowerInfo = string.Empty;
            string upperInfo = string.Empty;
            trimInfo = null;
            string valueName = string.Empty;

            string sensorValue = "SensorValue";
            string sensorUnit = "SensorUnit";
            string upperLimitFormat = "SensorTrimUpperLimit";
            string nomURVDataFormat = "SensorUpperLimit";
            string lowerLimitFormat = "SensorTrimLowerLimit";
            string nomLrvDataFormat = "SensorLowerLimit";
            string minspanFormat = "SensorTrimMinSpan";
            string nomMinspanFormat = "SensorMinSpan";

            HartError err = HartError.NoError;
            // For a sensorNo other than 1 or 2 the names get no suffix, so the lookups use names
            // such as SensorTrimUpperLimit.
            switch (sensorNo)
            {
                case 1:
                    sensorValue += "01";
                    sensorUnit += "01";
                    upperLimitFormat += "01";
                    nomURVDataFormat += "01";
                    lowerLimitFormat += "01";
                    nomLrvDataFormat += "01";
                    minspanFormat += "01";
                    nomMinspanFormat += "01";
                    sensorNo = 1;
                    valueName = "SensorValue01";
                    break;
                case 2:
                    sensorValue += "02";
                    sensorUnit += "02";
                    upperLimitFormat += "02";
                    nomURVDataFormat += "02";
                    lowerLimitFormat += "02";
                    nomLrvDataFormat += "02";
                    minspanFormat += "02";
                    nomMinspanFormat += "02";
                    sensorNo = 2;
                    valueName = "SensorValue02";
                    break;
            }
            // A null result from the trim-limit name falls back to the nominal limit name.
            Param upperUpperLimitParam = Param.Find(ParamList, upperLimitFormat);
            if (upperUpperLimitParam == null)
            {
                upperUpperLimitParam = Param.Find(ParamList, nomURVDataFormat);
            }
            Param lowerLowerLimitParam = Param.Find(ParamList, lowerLimitFormat);
            if (lowerLowerLimitParam == null)
            {
                lowerLowerLimitParam = Param.Find(ParamList, nomLrvDataFormat);
            }
            if (upperUpperLimitParam != null && lowerLowerLimitParam != null)
            {
                // A lower parameter with no read command leaves success false and err at NoError.
                // The method then returns false with both strings empty and throws nothing.
                if (lowerLowerLimitParam.ReadCommand != null)
                {
                    err = SendCommand(lowerLowerLimitParam.ReadCommand);
                    if (err.IsNoError && lowerLowerLimitParam.IsGood)
                    {
                        lowerInfo = lowerLowerLimitParam.ToString().Trim();
                        success = true;
                    }
                }
                // The upper limit is read only after the lower read succeeded; otherwise upperInfo
                // stays empty.
                if (success)
                {
                    if (upperUpperLimitParam.ReadCommand != null)
                    {
                        err = SendCommand(upperUpperLimitParam.ReadCommand);
                        if (err.IsNoError && upperUpperLimitParam.IsGood)
                        {
                            upperInfo = upperUpperLimitParam.ToString().Trim();
                            success = true;
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            // Only the last command's error is checked, and when the upper read was skipped that
            // is the lower read's error.
            if (!err.IsNoError && !err.IsWarning)
            {
                throw new HartException(err);
            }
            // The upper text comes first in the array, followed by the lower text.
            trimInfo = new string[2] { upperInfo, lowerInfo };
            return success;
        }
    }
}

/*
 * Drives a two-input HART temperature transmitter through cached value/status pairs. Most getters
 * mark their entries Poor and send a read command. The parser registered for that command copies
 * the reply bytes into the entries and sets them Good, and the getter then returns the cached
 * value. Setters build request frames with floats in big-endian order, and most write replies
 * refresh the same caches. An options byte, read once with command 138, tells whether a second
 * input exists; this changes the slots requested by commands 9 and 33 and the wiring lists
 * offered. Trim writes switch to user trim, send the point, wait while reporting progress, and
 * then judge the outcome from command 48.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using System;
using System.Collections.Generic;
using System.Threading;

using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// The _iSensor_ and _iWire_ caches used below are inherited, as are SendCommand,
    /// ManagerPropertyHartError and the TemperatureSensorsCommandParsers table. This class supplies
    /// the command set, the reply layouts and the code tables for this device.
    /// </summary>
    public class VDD_0026_2618 : HartTemperatureTransmitterDevice
    {
        #region Field
        /// <summary>
        /// Cache for the options byte that command 138 returns; bit 0 set means a second input is
        /// present. GetWiresName and GetWiresNames test the value without looking at its status,
        /// while IsSecondSensorEnable also requires the status to be Good.
        /// </summary>
        protected HValueStatus<byte> _iDeviceOptions = new HValueStatus<byte>(0);
        /// <summary>
        /// Last trim status byte. The command 48 parser writes it, ReadMoreStatus copies it out,
        /// and both trim methods test bits 0x08 and 0x10. A command 48 reply with no data leaves
        /// the previous value in place.
        /// </summary>
        private byte trimResult;
        /// <summary>
        /// Keys are the device's sensor type codes, with 0 to 16 for resistance inputs and 128 to
        /// 143 for millivolt and thermocouple inputs; 250 marks an input as unused and is valid for
        /// both type and wiring.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>(30)
                                                          {
                                                              //RTDs
                                                              {0, "Ohms"},
                                                              {14, "PT50, a=391"},
                                                              {15, "PT100, a=391"},
                                                              {1, "PT100, a=385"},
                                                              {2, "PT100, a=3916"},
                                                              {3, "PT200, a=385"},
                                                              {16, "PT200, a=3916"},
                                                              {4, "PT500, a=385"},
                                                              {7, "PT1000, a=385"},
                                                              {5, "Ni120"},
                                                              {6, "Cu 10"},
                                                              {10, "Cu 50, a=426"},
                                                              {11, "Cu 50, a=428"},
                                                              {12, "Cu 100, a=426"},
                                                              {13, "Cu 100, a=428"},
                                                              //TCs
                                                              {128, "Millivolts"},
                                                              {129, "T/C type B"},
                                                              {130, "T/C type E"},
                                                              {131, "T/C type J"},
                                                              {132, "T/C type K"},
                                                              {133, "T/C type N"},
                                                              {134, "T/C type R"},
                                                              {135, "T/C type S"},
                                                              {136, "T/C type T"},
                                                              {137, "T/C type DIN L"},
                                                              {140, "T/C type DIN U"},
                                                              {141, "T/C type W5Re26"},
                                                              {143, "T/C type GOST L"},
                                                              {250, "Not Used"}
                                                                               
                                                          };
        /// <summary>
        /// Wiring names for the first input when it is the only active one. Keys are the wire count
        /// itself, so code 4 means 4-wire. GetWiresName and GetWiresNames choose between this table
        /// and supportWires2 from the options byte and the second input's cached type.
        /// </summary>
        private Dictionary<byte,string> supportWires1 = new Dictionary<byte,string>() 
                                                        { 
                                                            { 2, "2Wire"},
                                                            { 3, "3Wire"},
                                                            { 4, "4Wire"},
                                                            { 250, "Not Used"}
                                                        };
        /// <summary>
        /// The second input, and the first one when a second input is present, offer only 2- and
        /// 3-wire connections.
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string>() 
                                                        { 
                                                            { 2, "2Wire" },
                                                            { 3, "3Wire" },
                                                            { 250, "Not Used"}
                                                        };

        /// <summary>
        /// Names for sensor status codes 0 to 3, looked up by GetSensorStatusName; any other code
        /// is passed to the base class lookup.
        /// </summary>
        Dictionary<byte, string> supportStatus = new Dictionary<byte, string>()
                                                      {
                                                          {(byte) 0, "Bad"},
                                                          {(byte) 1, "Poor Accuracy"},
                                                          {(byte) 2, "Manuel/Fixed"},
                                                          {(byte) 3, "Good"}
                                                      };

        /// <summary>
        /// The options are read once, so they are listed here as a parameter that needs to be read
        /// only once.
        /// </summary>
        List<string> onceParams = new List<string>()
		                                     {
                                                 "DeviceOptions"
		                                     };
        #endregion

        #region Constructor registerCommand

        /// <summary>
        /// Parsers are keyed by command number. The device-specific commands are written in hex, so
        /// 0x8C to 0x91 are 140 to 145 and 0x88 to 0x8A are 136 to 138, while the standard commands
        /// 9, 33, 48 and 53 to 56 are written in decimal.
        /// </summary>
        public VDD_0026_2618(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Each handler only updates the cached values from a reply; sending the request and
            // checking its response code happen in the base SendCommand.
            TemperatureSensorsCommandParsers[(byte)0x8C] = new CommandParserHandler(Command140_ParseData);
            TemperatureSensorsCommandParsers[(byte)0x8D] = new CommandParserHandler(Command141_ParseData);
            TemperatureSensorsCommandParsers[(byte)0x8E] = new CommandParserHandler(Command142_ParseData);
            TemperatureSensorsCommandParsers[(byte)0x8F] = new CommandParserHandler(Command143_ParseData);
            TemperatureSensorsCommandParsers[(byte)0x90] = new CommandParserHandler(Command144_ParseData);
            TemperatureSensorsCommandParsers[(byte)0x91] = new CommandParserHandler(Command145_ParseData);

            // 136 reads and 137 writes the two-wire offset, and both replies share one layout; 138
            // reads the options byte.
            TemperatureSensorsCommandParsers[(byte)0x88] = new CommandParserHandler(Command136_ParseData);
            TemperatureSensorsCommandParsers[(byte)0x89] = new CommandParserHandler(Command137_ParseData);
            TemperatureSensorsCommandParsers[(byte)0x8A] = new CommandParserHandler(Command138_ParseData);

            // Command 48 is registered so that the trim status byte lands in trimResult. The other
            // standard commands fill the value, unit, status, limit, damping and serial number
            // caches.
            TemperatureSensorsCommandParsers[(byte)9] = new CommandParserHandler(Command9_ParseData);
            TemperatureSensorsCommandParsers[(byte)33] = new CommandParserHandler(Command33_ParseData);
            TemperatureSensorsCommandParsers[(byte)53] = new CommandParserHandler(Command53_ParseData);
            TemperatureSensorsCommandParsers[(byte)54] = new CommandParserHandler(Command54_ParseData);
            TemperatureSensorsCommandParsers[(byte)55] = new CommandParserHandler(Command55_ParseData);
            TemperatureSensorsCommandParsers[(byte)56] = new CommandParserHandler(Command56_ParseData);
            TemperatureSensorsCommandParsers[(byte)48] = new CommandParserHandler(Command48_ParseData);
        }

        #endregion

        #region Command Handler

        /// <summary>
        /// Parser for the command 48 reply that ReadMoreStatus requests after each trim point is
        /// sent.
        /// </summary>
        private HartError Command48_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // Byte 2 of the command 48 reply holds the trim status bits tested after a trim; a
                // reply with one or two data bytes would throw here.
                trimResult = rcvFrame.Data[2];
            }
            // Returns NoError whatever the data holds, so a command 48 response code reaches the
            // trim methods only through the HartError that SendCommand returns.
            return HartError.NoError;
        }

        /// <summary>
        /// Command(9) ParseData
        /// </summary>
        private HartError Command9_ParseData(HartFrame rcvFrame)
        {
            // The reply carries one 8-byte group per requested slot. Slot 1 has its unit at byte
            // 3, its float at bytes 4 to 7 and its status at byte 8. Slot 2 repeats this 8 bytes
            // later, at 11, 12 to 15 and 16. Bytes 0 to 2 and 9 to 10 are not read.
            if (rcvFrame.DataCount > 0)
            {
                // Unit codes are stored as raw bytes; nothing here checks them against a table.
                _iSensor_Unit_01.Value = rcvFrame.Data[3];
                _iSensor_Unit_01.Status = HValueStatus.Good;

                _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_Value_01.Status = HValueStatus.Good;

                // Only the top two bits (mask 0xC0) of the status byte are kept; supportStatus
                // maps the result to Bad, Poor Accuracy, Manual/Fixed and Good.
                _iSensor_Status_01.Value = Hart.GetMaskByte(rcvFrame.Data[8], (byte)0xC0);
                _iSensor_Status_01.Status = HValueStatus.Good;

                // For a single-input device, ReadSensorStatus asks for variable 2 in every slot,
                // so the _02 caches then receive variable 2's unit, value and status a second
                // time.
                _iSensor_Unit_02.Value = rcvFrame.Data[11];
                _iSensor_Unit_02.Status = HValueStatus.Good;

                _iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
                _iSensor_Value_02.Status = HValueStatus.Good;

                _iSensor_Status_02.Value = Hart.GetMaskByte(rcvFrame.Data[16], (byte)0xC0);
                _iSensor_Status_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Command(33) ParseData
        /// </summary>
        private HartError Command33_ParseData(HartFrame rcvFrame)
        {
            // Entries in this reply are 6 bytes: slot 1 has its unit at byte 1 and its float at 2
            // to 5, and slot 2 has its unit at 7 and its float at 8 to 11. The sensor status
            // caches are not touched by this parser.
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Unit_01.Value = rcvFrame.Data[1];
                _iSensor_Unit_01.Status = HValueStatus.Good;

                _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                _iSensor_Value_01.Status = HValueStatus.Good;

                // The first unit comes from byte 1 and the second from byte 7, the second slot's
                // unit code.
                _iSensor_Unit_02.Value = rcvFrame.Data[7];
                _iSensor_Unit_02.Status = HValueStatus.Good;

                // As with command 9, a single-input request puts variable 2 in slot 2 as well, so
                // SensorValue02 then carries the same variable as SensorValue01.
                _iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iSensor_Value_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
            
        }

        /// <summary>
        /// Command(53) ParseData
        /// </summary>
        private HartError Command53_ParseData(HartFrame rcvFrame)
        {
            // Parser for the unit write sent by WriteSensorUnit. The cached unit is taken from
            // byte 1 of the reply, so after a successful write it holds what the device returned
            // rather than the value that was requested.
            if (rcvFrame.DataCount > 0)
            {
                // Commands 53 to 56 address inputs by device-variable code, 2 for the first input
                // and 3 for the second; replies for any other code are ignored.
                switch (rcvFrame.Data[0])
                {
                    case 2:
                        this._iSensor_Unit_01.Value = rcvFrame.Data[1];
                        this._iSensor_Unit_01.Status = HValueStatus.Good;
                        break;
                    case 3:
                        this._iSensor_Unit_02.Value = rcvFrame.Data[1];
                        this._iSensor_Unit_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;

        }

        /// <summary>
        /// Command(54) ParseData
        /// </summary>
        private HartError Command54_ParseData(HartFrame rcvFrame)
        {
            // Layout after the code byte: serial number in bytes 1 to 3, unit at 4, then three
            // 4-byte floats with the upper limit at 5, the lower limit at 9 and the damping at 13.
            // A full reply is therefore 17 bytes.
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 2:
                        // The serial number is a 24-bit big-endian field in bytes 1 to 3; it is
                        // reversed into a little-endian 4-byte buffer with a zero top byte, so
                        // bytes 12 34 56 give 0x123456.
                        _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0 }, 0);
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
                        // The second input uses code 3 and fills the _02 caches from the same
                        // offsets with the same serial number decoding.
                        this._iSensor_SN_02.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0 }, 0);
                        this._iSensor_SN_02.Status = HValueStatus.Good;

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
        /// Command(55) ParseData
        /// </summary>
        private HartError Command55_ParseData(HartFrame rcvFrame)
        {
            // Parser for the damping write sent by WriteSensorDamping. The float follows the code
            // at bytes 1 to 4, so a successful write refreshes the cache that the lazy damping
            // getters check.
            if (rcvFrame.DataCount > 0)
            {
                switch(rcvFrame.Data[0])
                {
                    case 2:
                        this._iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        this._iSensor_Damping_01.Status = HValueStatus.Good;
                        break;
                    case 3:
                        this._iSensor_Damping_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        this._iSensor_Damping_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;

        }

        /// <summary>
        /// Command(56) ParseData
        /// </summary>
        private HartError Command56_ParseData(HartFrame rcvFrame)
        {
            // Parser for the serial number write from WriteSensorSN. It decodes bytes 1 to 3
            // exactly as the command 54 parser does, so the cache holds the 24-bit value the
            // device returned.
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 2:
                        this._iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0 }, 0);
                        this._iSensor_SN_01.Status = HValueStatus.Good;
                        break;
                    case 3:
                        this._iSensor_SN_02.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0 }, 0);
                        this._iSensor_SN_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;

        }

        /// <summary>
        /// Command(140) ParseData
        /// </summary>
        private HartError Command140_ParseData(HartFrame rcvFrame)
        {
            // Byte 1 is the type code, looked up in supportSensors, and byte 2 is the wiring code,
            // looked up in the wiring tables. Both caches of the addressed input are set, so
            // reading either the type or the wiring refreshes the other one too.
            if (rcvFrame.DataCount > 0)
            {

                // Commands 136, 137 and 140 to 145 address inputs by index, 0 for the first and 1
                // for the second, not by the 2/3 codes of the standard commands.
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
        /// Command(142) ParseData
        /// </summary>
        private HartError Command142_ParseData(HartFrame rcvFrame)
        {
            // Trim limits for the index in byte 0. Byte 2 is skipped, the upper limit is read from
            // bytes 3 to 6 and the lower limit from 7 to 10. ReadSensorTrimLimit marks both
            // entries Poor first, so an empty reply or an unmatched index leaves them Poor.
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 0:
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
        /// Command(141) ParseData
        /// </summary>
        private HartError Command141_ParseData(HartFrame rcvFrame)
        {
            // Command 141 writes type and wiring, and its reply has the same layout as command
            // 140. A reply with data therefore sets both caches Good again from bytes 1 and 2,
            // right after WriteSensorType, WriteWires or their second-input versions marked them
            // Poor.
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
        /// Command(145) ParseData
        /// </summary>
        private HartError Command145_ParseData(HartFrame rcvFrame)
        {

            // The calibration mode reply is not read, so the mode byte written by
            // WriteSensorCalibrationMode is not kept on this side.
            return HartError.NoError;
        }

        /// <summary>
        /// Command(143) ParseData
        /// </summary>
        private HartError Command143_ParseData(HartFrame rcvFrame)
        {

            // Trim point replies are not stored; the outcome of a trim is judged afterwards from
            // the command 48 status byte.
            return HartError.NoError;
         
        }

        /// <summary>
        /// Command(144) ParseData
        /// </summary>
        private HartError Command144_ParseData(HartFrame rcvFrame)
        {

            // As with command 143, the reply to a lower trim point is accepted without reading its
            // data.
            return HartError.NoError;
        }

        /// <summary>
        /// Command(138) ParseData
        /// </summary>
        private HartError Command138_ParseData(HartFrame rcvFrame)
        {
            // Setting Good here is what stops ReadDeviceOptions from sending command 138 again. An
            // empty reply leaves the status Poor, so the next access retries.
            if (rcvFrame.DataCount > 0)
            {
                _iDeviceOptions.Status = HValueStatus.Good;
                _iDeviceOptions.Value = rcvFrame.Data[0];
            }
            return HartError.NoError;
            
        }

        /// <summary>
        /// Command(136) ParseData
        /// </summary>
        private HartError Command136_ParseData(HartFrame rcvFrame)
        {

            // Command 136 reads the two-wire offset for index 0 or 1; the float follows the index
            // at bytes 1 to 4.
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
        /// Command(137) ParseData
        /// </summary>
        private HartError Command137_ParseData(HartFrame rcvFrame)
        {

            // The write reply has the same layout as the read reply, so a successful
            // WriteSensor2WireOffset refreshes the offset cache with the value the device
            // returned.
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

        #endregion

        #region Propertys

        /// <summary>
        /// 获取设备修调信息模式(是否仅修调上限或量程)
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            // A constant, so no device read is needed to decide how much trim information is
            // shown.
            get { return TrimInfoMode.AllTrimInfo; }
        }

        /// <summary>
        /// 槽1是否带有槽2.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                // The second input counts as present only after a successful options read with bit
                // 0 set; before that, this returns false.
                if (iDeviceOptions.Status == HValueStatus.Good && Convert.ToBoolean(0x01 & iDeviceOptions.Value))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sends command 138 only until one read has succeeded, and returns the cached byte
        /// afterwards. If ManagerPropertyHartError returns after a failed read, the getter still
        /// returns whatever the cache holds.
        /// </summary>
        public Byte DeviceOptions{
            get
            {
                var error = ReadDeviceOptions();
                ManagerPropertyHartError("DeviceOption", error);
                return _iDeviceOptions.Value;
            }
        }

        /// <summary>
        /// Exposes the cache object itself, status included, without sending anything.
        /// IsSecondSensorEnable and the wiring lookups read the options this way.
        /// </summary>
        public HValueStatus<byte> iDeviceOptions {
            get { return this._iDeviceOptions; }
            protected set { _iDeviceOptions = value; }
        }

        /// <summary>
        /// 槽1的第一个值.
        /// </summary>
        public override float SensorValue01
        {
            // Each access sends command 33, because ReadSensorValueAndUnit does not look at the
            // cache first. Reading SensorValue01 and then SensorUnit01 therefore costs two
            // requests.
            get
            {
                var error = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorValue01", error);
                return _iSensor_Value_01.Value;
            }
        }

        /// <summary>
        /// 槽2的第一个值.
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                var error = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorValue02", error);
                return _iSensor_Value_02.Value;
            }
        }

        /// <summary>
        /// 槽1的状态.
        /// </summary>
        public override byte SensorStatus01
        {
            // The status comes from command 9, not 33, so this read also refreshes the values and
            // units of both slots.
            get
            {
                var error = ReadSensorStatus();
                ManagerPropertyHartError("SensorStatus01", error);
                return _iSensor_Status_01.Value;
            }
        }

        /// <summary>
        /// 槽2的状态.
        /// </summary>
        public override byte SensorStatus02
        {
            // Shares command 9 with SensorStatus01, and each access sends the full eight-slot
            // request again.
            get
            {
                var error = ReadSensorStatus();
                ManagerPropertyHartError("SensorStatus02", error);
                return _iSensor_Status_02.Value;
            }
        }

        /// <summary>
        /// 槽1的单位.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                var error = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorUnit01", error);
                return _iSensor_Unit_01.Value;
            }
            // The first input is written as device variable 2 through command 53, and the command
            // 53 parser then sets the cache from the reply.
            set
            {
                var error = WriteSensorUnit(1, value);
                ManagerPropertyHartError("SensorUnit01", error, true);
            }
        }

        /// <summary>
        /// 槽2的单位.
        /// </summary>
        public override byte SensorUnit02
        {
            get
            {
                var error = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorUnit02", error);
                return _iSensor_Unit_02.Value;
            }
            set
            {
                var error = WriteSensorUnit(2, value);
                ManagerPropertyHartError("SensorUnit02", error, true);
            }
        }

        /// <summary>
        /// 槽1的传感器种类.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            // No request is sent here: the cached type is classified whatever its status. Before
            // SensorType01 has been read, this classifies the cache's initial value. The setter
            // ignores assignments.
            get { return GetSensorClass(iSensor_Type_01.Value); }
            protected set { }
        }

        /// <summary>
        /// 槽2的传感器种类.
        /// </summary>
        public override SensorClass SensorClassType02
        {
            // Same as SensorClassType01, using the second input's cached type.
            get { return GetSensorClass(iSensor_Type_02.Value); }
            protected set { }
        }

        /// <summary>
        /// 槽1的传感器类型.
        /// </summary>
        public override byte SensorType01
        {
            // Sends command 140 with index 0 on every access. The reply fills the wiring cache as
            // well, which can spare the lazy Wires01 getter its own request.
            get
            {
                var error = ReadSensorType();
                ManagerPropertyHartError("SensorType01", error);
                return _iSensor_Type_01.Value;
            }
            set
            {

                // WriteSensorType sleeps one second after sending command 141, so this setter
                // blocks the caller for at least that long.
                var error = WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", error, true);
            }
        }

        /// <summary>
        /// 槽2的传感器类型.
        /// </summary>
        public override byte SensorType02
        {
            // Uses index 1 in command 140. The second input's type and wiring caches are filled by
            // the same parser that serves the first input.
            get
            {
                var error = this.ReadSensor02Type();
                ManagerPropertyHartError("SensorType02", error);
                return _iSensor_Type_02.Value;
            }
            set
            {
                var error = WriteSensor02Type(value);
                ManagerPropertyHartError("SensorType02", error, true);
            }
        }

        /// <summary>
        /// 槽1的连线方式.
        /// </summary>
        public override byte Wires01
        {
            get
            {
                // The wiring is read only while the cache is not Good; writing the type or wiring
                // marks it Poor, which forces a re-read here.
                if (!_iWire_01.IsGood)
                {
                    var error = ReadWires();
                    ManagerPropertyHartError("Wires01", error);
                }
                return _iWire_01.Value;
            }
            set
            {
                // Wiring above 2 is dropped silently for millivolt and thermocouple inputs, with
                // no error reported; the second input's setter has no such check.
                if (value > 2 && (SensorClassType01 == SensorClass.Temperature_Type_TC_MV || SensorClassType01 == SensorClass.Temperature_Type_TC_MV_Cu))
                {
                    return;
                }
                var error = WriteWires(value);
                ManagerPropertyHartError("Wires01", error, true);
            }
        }

        /// <summary>
        /// 槽2的连线方式.
        /// </summary>
        public override byte Wires02
        {
            get
            {
                // Same lazy read as Wires01, using index 1 in command 140.
                if (!_iWire_02.IsGood)
                {
                    var error = ReadWires02();
                    ManagerPropertyHartError("Wires02", error);
                }
                return _iWire_02.Value; 
            }
            // WriteWires02 sends the second input's cached type back together with the new wiring,
            // unless the wiring is 250.
            set
            {
                var error = WriteWires02(value);
                ManagerPropertyHartError("Wires02", error, true);
            }
        }

        /// <summary>
        /// 槽1的序列号.
        /// </summary>
        public override uint SensorSN01
        {
            // Each read sends command 54 for device variable 2. This also refreshes the unit, both
            // limits and the damping of the first input.
            get
            {
                var error = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorSN01", error);
                return _iSensor_SN_01.Value;
            }
            set
            {
                var error = WriteSensorSN(1, value);
                ManagerPropertyHartError("SensorSN01", error, true);
            }
        }

        /// <summary>
        /// 槽2的序列号.
        /// </summary>
        public override uint SensorSN02
        {
            // Sends command 54 for variable 3, refreshing all five command 54 caches of the second
            // input.
            get
            {
                var error = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorSN02", error);
                return _iSensor_SN_02.Value;
            }
            set
            {
                var error = WriteSensorSN(2, value);
                ManagerPropertyHartError("SensorSN02", error, true);
            }
        }

        /// <summary>
        /// 槽1的下限.
        /// </summary>
        public override float SensorLowerLimit01
        {
            get
            {
                var error = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", error);
                return _iSensor_Lower_Limit_01.Value;
            }
        }

        /// <summary>
        /// 槽2的下限.
        /// </summary>
        public override float SensorLowerLimit02
        {
            get
            {
                var error = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", error);
                return _iSensor_Lower_Limit_02.Value;
            }
        }

        public override float SensorUpperLimit01
        {
            get 
	        {
                // The limits and damping are read lazily, but the lower limit and serial number
                // re-read every time, and each read refreshes all five command 54 fields.
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    var error = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", error);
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
                    var error = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", error);
                }
                return _iSensor_Upper_Limit_02.Value;
            }
        }
        /// <summary>
        /// 槽1的阻尼.
        /// </summary>
        public override float SensorDamping01
        {
            // Read lazily: command 54 is sent only while the damping cache is not Good. A
            // successful command 54 read made through SensorSN01 or SensorLowerLimit01 leaves the
            // cache Good, so the next access here sends nothing.
            get
            {
                if (!_iSensor_Damping_01.IsGood)
                {
                    var error = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorDamping01", error);
                }
                return _iSensor_Damping_01.Value;
            }
            // WriteSensorDamping does not mark the cache Poor. If the write fails, the getter
            // keeps returning the damping that was cached before the write.
            set
            {
                var error = WriteSensorDamping(1, value);
                ManagerPropertyHartError("SensorDamping01", error, true);
            }
        }

        /// <summary>
        /// 槽2的阻尼.
        /// </summary>
        public override float SensorDamping02
        {
            get
            {
                if (!_iSensor_Damping_02.IsGood)
                {
                    var error = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorDamping02", error);
                }
                return _iSensor_Damping_02.Value;
            }
            set
            {
                var error = WriteSensorDamping(2, value);
                ManagerPropertyHartError("SensorDamping02", error, true);
            }
        }

        /// <summary>
        /// Sends command 136 on every read. The cache status is not marked Poor first, so after a
        /// failed read the previously cached offset is returned.
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                var error = ReadSensor2WireOffset(1);
                ManagerPropertyHartError("Sensor2WireOffset01", error);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                var error = this.WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", error, true);
            }
        }

        public override float Sensor2WireOffset02
        {
            get
            {
                var error = ReadSensor2WireOffset(2);
                ManagerPropertyHartError("Sensor2WireOffset02", error);
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                var error = this.WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", error, true);
            }
        }


        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                {
                    // The two-wire offset applies only to resistance inputs, ohms or RTD, wired as
                    // 2-wire, and only once both type and wiring have been read successfully.
                    return (SensorClassType01 == SensorClass.Temperature_Type_RTD || SensorClassType01 == SensorClass.Temperature_Type_None) && iWire_01.Value == 2;
                }
                return false;
            }
        }

        /// <summary>
        /// Same rule as the first input, applied to the second input's cached type and wiring.
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                if (iSensor_Type_02.Status == HValueStatus.Good && iWire_02.Status == HValueStatus.Good)
                {
                    return (SensorClassType02 == SensorClass.Temperature_Type_RTD || SensorClassType02 == SensorClass.Temperature_Type_None) && iWire_02.Value == 2;
                } 
                return false;
            }
        }

        /// <summary>
        /// When every step succeeds or warns, the sleeps alone take 20.5 seconds: 500 ms after the
        /// mode switch, plus ten waits of 2000 ms while progress is reported.
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                var error = WriteSensorUpperTrimPoint(1, value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", error, true);
            }
        }

        public override float SensorUpperTrimPoint02
        {
            set
            {
                var error = WriteSensorUpperTrimPoint(2, value);
                ManagerPropertyHartError("SensorUpperTrimPoint02", error, true);
            }
        }

        /// <summary>
        /// Same blocking sequence as the upper trim point, but the point is sent with command 144
        /// instead of 143.
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                var error = WriteSensorLowerTrimPoint(1, value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", error, true);
            }
        }

        public override float SensorLowerTrimPoint02
        {
            set
            {
                var error = WriteSensorLowerTrimPoint(2, value);
                ManagerPropertyHartError("SensorLowerTrimPoint02", error, true);
            }
        }

        public override byte SensorTrimRestore01
        {
            set
            {
                var error = WriteSensorCalibrationMode(1, false);
                ManagerPropertyHartError("SensorTrimRestore01", error, true);
            }
        }

        public override byte SensorTrimRestore02
        {
            set
            {
                var error = WriteSensorCalibrationMode(2, false);
                ManagerPropertyHartError("SensorTrimRestore02", error, true);
            }
        }

        /// <summary>
        /// Each access sends command 33 to read the current unit and then command 142. Reading the
        /// upper and lower trim limits one after the other repeats both requests.
        /// </summary>
        public virtual float SensorTrimUpperLimit01
        {
            get
            {
                var error = ReadSensorTrimLimit(1);
                ManagerPropertyHartError("SensorTrimUpperLimit01", error);
                return _iSensor_Trim_Upper_Limit_01.Value;
            }
        }
        public virtual float SensorTrimUpperLimit02
        {
            get
            {
                var error = ReadSensorTrimLimit(2);
                ManagerPropertyHartError("SensorTrimUpperLimit02", error);
                return _iSensor_Trim_Upper_Limit_02.Value;
            }
        }

        public virtual float SensorTrimLowerLimit01
        {
            get
            {
                var error = ReadSensorTrimLimit(1);
                ManagerPropertyHartError("SensorTrimLowerLimit01", error);
                return _iSensor_Trim_Lower_Limit_01.Value;
            }
        }

        public virtual float SensorTrimLowerLimit02
        {
            get
            {
                var error = ReadSensorTrimLimit(2);
                ManagerPropertyHartError("SensorTrimLowerLimit02", error);
                return _iSensor_Trim_Lower_Limit_02.Value;
            }
        }

        #endregion

        #region Method

        private HartError ReadDeviceOptions()
        {
            // Command 138 is sent only while the cached options are not Good; once it is read
            // successfully, the value is kept for the lifetime of the object.
            if (this._iDeviceOptions.Status != HValueStatus.Good)
            {
                // The status is marked Poor before the send so that a failed read leaves it not
                // Good and the next access tries again.
                _iDeviceOptions.Status = HValueStatus.Poor;
                return base.SendCommand(138, new byte[] { });
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Sends command 0x30, which is 48, with no data. The registered parser stores byte 2 of
        /// the reply in trimResult, and that field is copied into trimStatus whether or not the
        /// command succeeded.
        /// </summary>
        private HartError ReadMoreStatus(out byte trimStatus)
        {
            HartError error = this.SendCommand(0x30, new byte[] { });
            trimStatus = this.trimResult;
            return error;
        }

        /// <summary>
        /// 读取信息
        /// </summary>
        private HartError ReadSensorStatus()
        {
            // All six cached values are marked Poor before the request; the command 9 parser sets
            // them back to Good only if the reply has data, so a failed read leaves them Poor.
            _iSensor_Value_01.Status = HValueStatus.Poor;
            _iSensor_Unit_01.Status = HValueStatus.Poor;
            _iSensor_Status_01.Status = HValueStatus.Poor;

            _iSensor_Value_02.Status = HValueStatus.Poor;
            _iSensor_Unit_02.Status = HValueStatus.Poor;
            _iSensor_Status_02.Status = HValueStatus.Poor;
            // Reading DeviceOptions sends command 138 only until one read has succeeded, so this
            // check usually costs no bus traffic.
            if ((this.DeviceOptions & 0x01) != 0x01)
            {
                // Byte 1 asks for input 3 instead of 2 only when bit 0 of the options says a
                // second input exists; the parser then takes input 2's data from bytes 11 to 16.
                return base.SendCommand(9, new byte[] { 2, 2, 2, 2, 2, 2, 2, 2 });
            }
            // The eight bytes name the device variable for each of the eight slots that command 9
            // accepts.
            return base.SendCommand(9, new byte[] { 2, 3, 2, 2, 2, 2, 2, 2 });
        }

        /// <summary>
        /// 读槽1/槽2的第一个值
        /// </summary>
        private HartError ReadSensorValueAndUnit()
        {
            // The status entries are marked Poor here too, but command 33 does not refresh them,
            // so after this call the sensor status stays Poor until command 9 is read again.
            _iSensor_Value_01.Status = HValueStatus.Poor;
            _iSensor_Unit_01.Status = HValueStatus.Poor;
            _iSensor_Status_01.Status = HValueStatus.Poor;

            _iSensor_Value_02.Status = HValueStatus.Poor;
            _iSensor_Unit_02.Status = HValueStatus.Poor;
            _iSensor_Status_02.Status = HValueStatus.Poor;
            //根据DeviceOption的值确定读几个值
            if ((this.DeviceOptions & 0x01) != 0x01)
            {

                // With four slots, the 6-byte entries put the first value at offset 2 and the
                // second at offset 8; the parser reads only those two.
                return base.SendCommand(33, new byte[] { 2, 2, 2, 2 });
            }
            return base.SendCommand(33, new byte[] { 2, 3, 2, 2 });
        }

        /// <summary>
        /// Maps input 1 to device variable 2 and input 2 to variable 3, and marks that unit cache
        /// Poor. Any other sensorNo still sends command 53, with code 250, and marks nothing.
        /// </summary>
        private HartError WriteSensorUnit(int sensorNo, byte unit)
        {
            byte sensor = 0;
            if (sensorNo == 1)
            {
                sensor = 2;
                _iSensor_Unit_01.Status = HValueStatus.Poor;
            }
            else if (sensorNo == 2)
            {
                sensor = 3;
                _iSensor_Unit_02.Status = HValueStatus.Poor;
            }
            else
            {
                sensor = (byte)250;
            }
            // The request is two bytes, the variable code and then the unit code; for example,
            // input 2 with unit 32 sends 03 20.
            List<byte> requestData = new List<byte>();
            requestData.Add(sensor);
            requestData.Add(unit);
            return base.SendCommand(53, requestData.ToArray());
        }

        /// <summary>
        /// 读传感器类型
        /// </summary>
        private HartError ReadSensorType()
        {
            // Only the type cache is marked Poor, but the command 140 reply sets both type and
            // wiring. After a failed read, the wiring cache keeps its previous status and value.
            byte sensorNo = 0;
            this._iSensor_Type_01.Status = HValueStatus.Poor;
            return this.SendCommand(140, new byte[] { sensorNo });
        }

        private HartError ReadSensor02Type()
        {
            byte sensorNo = 1;
            this._iSensor_Type_02.Status = HValueStatus.Poor;
            return this.SendCommand(140, new byte[] { sensorNo });
        }

        /// <summary>
        /// 写传感器类型
        /// </summary>
        private HartError WriteSensorType(byte type)
        {
            // Worked example with a cached wiring of 3: type 1 sends 00 01 03; type 131 sends 00
            // 83 02, because millivolt and thermocouple codes force 2-wire; and type 250 sends 00
            // FA FA.
            _iSensor_Type_01.Status = HValueStatus.Poor;
            _iWire_01.Status = HValueStatus.Poor;

            List<byte> requestData = new List<byte>();
            requestData.Add(0);
            requestData.Add(type);
            // Type 250 is paired with wiring 250 so that an input marked Not Used also has its
            // wiring marked Not Used.
            if (250 == type)
            {
                requestData.Add(250);
            }
            else
            {
                // This tests the cached wiring value, which was just marked Poor but not cleared,
                // so the last read value is still used; a Not Used wiring is replaced with 2-wire.
                if (250 == iWire_01.Value)
                {
                    //自动加入2线制
                    requestData.Add(2);
                }
                else if(type >= 128 && type <= 143)
                {
                    //电压信号自动加入2线制
                    requestData.Add(2);
                }
                else
                {
                    requestData.Add(iWire_01.Value);
                }
            }
            var ret = SendCommand(141, requestData.ToArray());
            // The one-second pause after a type change gives the device time to reconfigure before
            // the next command; callers block for that long.
            Thread.Sleep(1000);
            return ret;
        }

        /// <summary>
        /// Same rules as WriteSensorType, using index 1 and the second input's cached wiring. For
        /// example, type 2 with a cached wiring of 250 sends 01 02 02.
        /// </summary>
        private HartError WriteSensor02Type(byte type)
        {

            _iSensor_Type_02.Status = HValueStatus.Poor;
            _iWire_02.Status = HValueStatus.Poor;

            List<byte> requestData = new List<byte>();
            requestData.Add(1);
            requestData.Add(type);
            if (250 == type)
            {
                requestData.Add(250);
            }
            else
            {
                if (250 == iWire_02.Value)
                {
                    //自动加入2线制
                    requestData.Add(2);
                }
                else if (type >= 128 && type <= 143)
                {
                    //电压信号自动加入2线制
                    requestData.Add(2);
                }
                else
                {
                    requestData.Add(iWire_02.Value);
                }
            }
            var ret = SendCommand(141, requestData.ToArray());
            Thread.Sleep(1000);
            return ret;
        }

        /// <summary>
        /// 读连接方式
        /// </summary>
        private HartError ReadWires()
        {
            // Command 140 answers with type and wiring together, so this read also refreshes the
            // type cache even though only the wiring is marked Poor.
            Byte sensorNo = (byte)0;
            _iWire_01.Status = HValueStatus.Poor;
            return base.SendCommand(140, new byte[] { sensorNo });
        }

        private HartError ReadWires02()
        {
            Byte sensorNo = (byte)1;
            _iWire_02.Status = HValueStatus.Poor;
            return base.SendCommand(140, new byte[] { sensorNo });
        }

        /// <summary>
        /// 写连接方式
        /// </summary>
        private HartError WriteWires(byte wire)
        {
            // Type and wiring are always written together with command 141, so the cached type is
            // sent back unchanged; if it was never read, whatever value the cache holds goes to
            // the device.
            _iSensor_Type_01.Status = HValueStatus.Poor;
            _iWire_01.Status = HValueStatus.Poor;

            // Worked example with a cached type of 1: wire 3 sends 00 01 03, and wire 250 sends 00
            // FA FA whatever the cached type is.
            List<byte> requestData = new List<byte>();
            requestData.Add(0);
            // Wiring 250 also sets the type to 250, which mirrors WriteSensorType.
            if (wire == 250)
            {
                requestData.Add(250);
            }
            else
            {
                requestData.Add(_iSensor_Type_01.Value);
            }
            requestData.Add(wire);
            return base.SendCommand(141, requestData.ToArray());
        }

        /// <summary>
        /// Index 1 version of WriteWires; it sends the second input's cached type unless the wiring
        /// is 250.
        /// </summary>
        private HartError WriteWires02(byte wire)
        {
            _iSensor_Type_02.Status = HValueStatus.Poor;
            _iWire_02.Status = HValueStatus.Poor;

            List<byte> requestData = new List<byte>();
            requestData.Add(1);
            if (wire == 250)
            {
                requestData.Add(250);
            }
            else
            {
                requestData.Add(_iSensor_Type_02.Value);
            }
            requestData.Add(wire);
            return base.SendCommand(141, requestData.ToArray());
        }

        /// <summary>
        /// Command 54 addresses inputs by variable code, so input 1 becomes 2 and input 2 becomes
        /// 3. All five caches of that input are marked Poor, and a reply with data sets them Good
        /// again. Any other sensorNo sends nothing and returns NoError.
        /// </summary>
        private HartError ReadSensorInfo(int sensorNo)
        {
            if (sensorNo == 1)
            {
                _iSensor_Unit_01.Status = HValueStatus.Poor;
                _iSensor_SN_01.Status = HValueStatus.Poor;
                _iSensor_Lower_Limit_01.Status = HValueStatus.Poor;
                _iSensor_Upper_Limit_01.Status = HValueStatus.Poor;
                _iSensor_Damping_01.Status = HValueStatus.Poor;

                return base.SendCommand(54, new byte[] { 2 });
            }
            else if (sensorNo == 2)
            {
                _iSensor_Unit_02.Status = HValueStatus.Poor;
                _iSensor_SN_02.Status = HValueStatus.Poor;
                _iSensor_Lower_Limit_02.Status = HValueStatus.Poor;
                _iSensor_Upper_Limit_02.Status = HValueStatus.Poor;
                _iSensor_Damping_02.Status = HValueStatus.Poor;

                return base.SendCommand(54, new byte[] { 3 });
            }
            return HartError.NoError;
        }

        /// <summary>
        /// 写序列号
        /// </summary>
        private HartError WriteSensorSN(int sensorNo, uint snValue)
        {
            if (sensorNo == 1)
            {
                _iSensor_SN_01.Status = HValueStatus.Poor;
                // BitConverter gives little-endian bytes; after the reverse, index 0 is the most
                // significant byte, and copying from index 1 keeps the low 24 bits, so any value
                // above 0xFFFFFF is silently truncated.
                byte[] buff = BitConverter.GetBytes(snValue);
                Array.Reverse(buff);

                // Worked example: 0x00123456 gives 56 34 12 00 from GetBytes on a little-endian
                // host, 00 12 34 56 after the reverse, and 12 34 56 after the copy.
                byte[] sn = new byte[3];
                Array.Copy(buff, 1, sn, 0, sn.Length);

                List<byte> requestData = new List<byte>();
                requestData.Add(2);
                requestData.AddRange(new byte[3] { sn[0], sn[1], sn[2] });
                return base.SendCommand(56, requestData.ToArray());
            }
            else if (sensorNo == 2)
            {
                _iSensor_SN_02.Status = HValueStatus.Poor;
                byte[] buff = BitConverter.GetBytes(snValue);
                Array.Reverse(buff);

                byte[] sn = new byte[3];
                Array.Copy(buff, 1, sn, 0, sn.Length);

                List<byte> requestData = new List<byte>();
                requestData.Add(3);
                requestData.AddRange(new byte[3] { sn[0], sn[1], sn[2] });
                return base.SendCommand(56, requestData.ToArray());
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Damping is sent as the variable code, 2 or 3, followed by the float in big-endian order,
        /// five bytes in all. For example, 2.0f for input 1 goes out as 02 40 00 00 00. Any other
        /// sensorNo sends nothing.
        /// </summary>
        private HartError WriteSensorDamping(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] fdata = BitConverter.GetBytes(value);
                Array.Reverse(fdata);

                List<byte> requestData = new List<byte>();
                requestData.Add(2);
                requestData.AddRange(fdata);
                return base.SendCommand(55, requestData.ToArray());


            }
            else if (sensorNo == 2)
            {
                byte[] fdata = BitConverter.GetBytes(value);
                Array.Reverse(fdata);

                List<byte> requestData = new List<byte>();
                requestData.Add(3);
                requestData.AddRange(fdata);
                return base.SendCommand(55, requestData.ToArray());
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Unlike commands 53 to 56, command 136 takes index 0 or 1. Any other sensorNo sends
        /// nothing and returns NoError.
        /// </summary>
        private HartError ReadSensor2WireOffset(int sensorNo)
        {
            if (sensorNo == 1)
            {
                return SendCommand(136, new byte[1] { 0 });
            }
            else if (sensorNo == 2)
            {
                return SendCommand(136, new byte[1] { 1 });
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The request is the index followed by the offset float in big-endian order; for example,
        /// input 2 with 0.5f sends 01 3F 00 00 00.
        /// </summary>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] buff = BitConverter.GetBytes(value);
                Array.Reverse(buff);

                List<byte> requestData = new List<byte>();
                requestData.Add(0);
                requestData.AddRange(buff);
                return base.SendCommand(137, requestData.ToArray());
            }
            else if (sensorNo == 2)
            {
                byte[] buff = BitConverter.GetBytes(value);
                Array.Reverse(buff);

                List<byte> requestData = new List<byte>();
                requestData.Add(1);
                requestData.AddRange(buff);
                return base.SendCommand(137, requestData.ToArray());
            }
            return HartError.NoError;
        }

        /// <summary>
        /// 读取修调的信息
        /// </summary>
        private HartError ReadSensorTrimLimit(int sensorNo)
        {

            // Both trim entries are marked Poor before command 142, so a failed read leaves them
            // Poor. Any sensorNo other than 1 or 2 sends nothing and returns NoError.
            if (sensorNo == 1)
            {
                _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Poor;
                _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Poor;
                // Reading SensorUnit01 sends command 33 first, so the trim limits are requested in
                // the unit the device reports now.
                return base.SendCommand(142, new byte[2] { 0, SensorUnit01 });
            }
            else if (sensorNo == 2)
            {
                _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Poor;
                _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Poor;
                return base.SendCommand(142, new byte[2] { 1, SensorUnit02 });
            }
            return HartError.NoError;

        }

        /// <summary>
        /// Command 145 takes the index, 0 or 1, followed by the mode byte; any other sensorNo sends
        /// nothing and returns NoError. Both trim point writers call this with true before sending
        /// a point.
        /// </summary>
        protected HartError WriteSensorCalibrationMode(int sensorNo, bool isUsingUserTrim)
        {

            if (sensorNo == 1)
            {
                // Calibration mode 1 selects the user trim and 0 restores the factory trim; the
                // restore properties ignore the value they are given and always send 0.
                byte value = isUsingUserTrim ? (byte)1 : (byte)0;
                return base.SendCommand(145, new byte[2] { 0, value });
            }
            else if (sensorNo == 2)
            {
                byte value = isUsingUserTrim ? (byte)1 : (byte)0;
                return base.SendCommand(145, new byte[2] { 1, value });
            }
            return HartError.NoError;

        }

        /// <summary>
        /// Sequence: switch to user trim with command 145, wait 0.5 s, send the point with command
        /// 144, wait 20 s while reporting progress, then read command 48 and turn its response code
        /// and status bits into the returned error. A failure at any step returns early with that
        /// step's error.
        /// </summary>
        private HartError WriteSensorLowerTrimPoint(int sensorNo, float value)
        {
            HartError err;
            try
            {
                // The device is switched to user trim with command 145 before the trim point is
                // sent, and the half-second pause gives it time to change mode before command 144
                // arrives.
                err = WriteSensorCalibrationMode(sensorNo, true);
                Thread.Sleep(500);
                // Warnings count as success here and again after the trim point is sent, so the
                // sequence carries on when a step only warns.
                if (err.IsNoError || err.IsWarning)
                {
                    if (sensorNo == 1)
                    {
                        List<byte> requestData = new List<byte>();
                        requestData.Add(0);
                        // Reading SensorUnit01 sends command 33 first, so the trim point goes out
                        // in the unit the device reports now and not in a cached one.
                        requestData.Add(SensorUnit01);

                        byte[] buff = BitConverter.GetBytes(value);
                        // Floats go out big-endian: on a little-endian host, 1.0f is 00 00 80 3F
                        // in memory and is sent as 3F 80 00 00.
                        Array.Reverse(buff);
                        requestData.AddRange(buff);
                        // The request is six bytes: the index, the unit code and the four float
                        // bytes.
                        err = base.SendCommand(144, requestData.ToArray());
                    }
                    else if (sensorNo == 2)
                    {
                        List<byte> requestData = new List<byte>();
                        requestData.Add(1);
                        requestData.Add(SensorUnit02);

                        byte[] buff = BitConverter.GetBytes(value);
                        Array.Reverse(buff);
                        requestData.AddRange(buff);
                        err = base.SendCommand(144, requestData.ToArray());
                    }

                    // The status check runs only if the trim point command succeeded or warned.
                    if (err.IsNoError || err.IsWarning)
                    {
                        // Ten waits of 2000 ms add up to 20 seconds. If a handler is attached,
                        // OnNotifyProcedure receives 10, 20 and so on up to 100, once after each
                        // wait.
                        for (int k = 10; k <= 100; k += 10)
                        {
                            Thread.Sleep(2000);
                            if (OnNotifyProcedure != null)
                            {
                                OnNotifyProcedure(k);
                            }
                        }

                        byte respCode = 0;
                        // Command 48's handler stores byte 2 of the response in trimResult, and
                        // this call writes the same field again through the out parameter; the bit
                        // tests below read that byte.
                        err = this.ReadMoreStatus(out trimResult);
                        // respCode holds the response code of a HartCommandError from command 48,
                        // or 0 when the read succeeded.
                        if (err.IsNoError)
                        {
                            respCode = 0;
                        }
                        else if (err is HartCommandError)
                        {
                            // An error that is not a HartCommandError leaves respCode at 0, so the
                            // next branch returns it unless it is a warning.
                            respCode = (err as HartCommandError).ResCode;
                        }
                        // Response code 8 from command 48 is turned into a command error tagged
                        // 0x30 with code 10, and it wins over the trim status bits, so an
                        // update-too-long report hides a value-excess or trim-error bit.
                        if (respCode == 8)
                        {
                            err = new HartCommandError(0x30, 10);
                            err.Message = "Trim_Update_Too_Long";
                        }
                        else if (!err.IsNoError && !err.IsWarning)
                        {
                            return err;
                        }
                        else if ((trimResult & 0x08) == 0x08)
                        {
                            // Bit 0x08 is tested before bit 0x10, so a status byte of 0x18 is
                            // reported as Trim_Value_Excess. Both trim status errors carry command
                            // tag 0x8f and code 10.
                            err = new HartCommandError(0x8f, 10);
                            err.Message = "Trim_Value_Excess";
                        }
                        else if ((trimResult & 0x10) == 0x10)
                        {
                            err = new HartCommandError(0x8f, 10);
                            err.Message = "Trim_Error";
                        }
                        else
                        {
                            // Any other outcome with no trim status bit set is reported as
                            // success.
                            err = HartError.NoError;
                        }
                        return err;
                    }
                    // If the trim point command fails, its error is returned without the wait and
                    // without reading command 48.
                    return err;
                }
                else
                {
                    // When switching to user trim fails, the error text is looked up against the
                    // write command of the restore parameter, since that parameter is what sends
                    // command 145.
                    string key;
                    if (sensorNo == 1)
                    {
                        key = "SensorTrimRestore01";
                    }
                    else
                    {
                        key = "SensorTrimRestore02";
                    }
                    // FindParam can return null, and in that case the error keeps its own message.
                    Param param = this.FindParam(key);
                    if (param != null)
                    {
                        // GetResponseCode resolves the error against the parameter's write
                        // command, and the Description it returns replaces the error message.
                        var code = base.GetResponseCode(err, param.WriteCommand);
                        err.Message = code.Description;
                    }
                    return err;
                }
            }
            catch (HartException e)
            {
                // A HartException thrown anywhere inside the try is returned as its Error instead
                // of propagating to the caller.
                err = e.Error;
            }
            return err;
        }

        private HartError WriteSensorUpperTrimPoint(int sensorNo, float value)
        {
            HartError err;
            try
            {
                // Same sequence as the lower trim, but the point is sent with command 143.
                err = WriteSensorCalibrationMode(sensorNo, true);
                Thread.Sleep(500);
                if (err.IsNoError || err.IsWarning)
                {
                    byte respCode = 0;
                    if (sensorNo == 1)
                    {
                        List<byte> requestData = new List<byte>();
                        requestData.Add(0);
                        requestData.Add(SensorUnit01);

                        byte[] buff = BitConverter.GetBytes(value);
                        Array.Reverse(buff);
                        requestData.AddRange(buff);
                        err = base.SendCommand(143, requestData.ToArray());
                    }
                    else if (sensorNo == 2)
                    {
                        List<byte> requestData = new List<byte>();
                        requestData.Add(1);
                        requestData.Add(SensorUnit02);

                        byte[] buff = BitConverter.GetBytes(value);
                        Array.Reverse(buff);
                        requestData.AddRange(buff);
                        err = base.SendCommand(143, requestData.ToArray());
                    }

                    if (err.IsNoError || err.IsWarning)
                    {
                        for (int k = 10; k <= 100; k += 10)
                        {
                            Thread.Sleep(2000);
                            if (OnNotifyProcedure != null)
                            {
                                OnNotifyProcedure(k);
                            }
                        }

                        // The result of the upper trim is judged with the same rules as the lower
                        // trim; keep the two methods in step when changing either.
                        err = this.ReadMoreStatus(out trimResult);
                        if (err.IsNoError)
                        {
                            respCode = 0;
                        }
                        else if (err is HartCommandError)
                        {
                            respCode = (err as HartCommandError).ResCode;
                        }
                        if (respCode == 8)
                        {
                            err = new HartCommandError(0x30, 10);
                            err.Message = "Trim_Update_Too_Long";
                        }
                        else if (!err.IsNoError && !err.IsWarning)
                        {
                            return err;
                        }
                        else if ((trimResult & 0x08) == 0x08)
                        {
                            err = new HartCommandError(0x8f, 10);
                            err.Message = "Trim_Value_Excess";
                        }
                        else if ((trimResult & 0x10) == 0x10)
                        {
                            err = new HartCommandError(0x8f, 10);
                            err.Message = "Trim_Error";
                        }
                        else
                        {
                            err = HartError.NoError;
                        }
                        return err;
                    }
                    return err;
                }
                else
                {
                    string key;
                    if (sensorNo == 1)
                    {
                        key = "SensorTrimRestore01";
                    } 
                    else
                    {
                        key = "SensorTrimRestore02";
                    }
                    Param param = this.FindParam(key);
                    if (param != null)
                    {
                        var code = base.GetResponseCode(err, param.WriteCommand);
                        err.Message = code.Description;
                    }
                    return err;
                }
            }
            catch (HartException e)
            {
                err = e.Error;
            }
            return err;
        }

        /// <summary>
        /// Turns a type code into a sensor class using supportSensors and fixed code ranges. The
        /// wiring setter and the two-wire offset checks use the result.
        /// </summary>
        protected  SensorClass GetSensorClass(byte sensorType)
        {
            // Codes that are not in supportSensors are Unknown even when they fall inside a range
            // below, which leaves 8 and 9 out of the RTD class.
            if (!supportSensors.ContainsKey(sensorType))
            {
                return SensorClass.Unknow;
            }
            else
            {
                // Worked examples: 0 gives None, 128 gives TC_MV_Cu, 131 gives TC_MV, 15 gives
                // RTD, and 250 gives Unknow, as does any code outside the table.
                if (sensorType == 0)
                {
                    return SensorClass.Temperature_Type_None;
                }
                else if (sensorType == 128)//毫伏
                {
                    return SensorClass.Temperature_Type_TC_MV_Cu;
                }
                else if ((sensorType >= 129 && sensorType <= 137) || (sensorType >= 140 && sensorType <= 141) || (sensorType == 143))//热电偶
                {
                    return SensorClass.Temperature_Type_TC_MV;
                }
                else if ((sensorType >= 1 && sensorType <= 8) || (sensorType >= 10 && sensorType <= 16))//热电阻
                {
                    return SensorClass.Temperature_Type_RTD;
                }
                else if (sensorType == 250)
                {
                    return SensorClass.Unknow;
                }
            }
            return SensorClass.Unknow;
        }

        /// <summary>
        /// sensorNo is not used, because both inputs share one table; codes outside it go to the
        /// base lookup.
        /// </summary>
        public override string GetSensorName(int sensorNo, Byte value)
        {
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];

            return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// Returns the field itself, so callers receive the same dictionary instance for either
        /// input.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return supportSensors;
        }

        public override string GetWiresName(byte value)
        {
            // The first input's wiring list includes 4-wire only when there is no second input or
            // the second input is Not Used; otherwise it is limited to the 2- and 3-wire list.
            if (!Convert.ToBoolean(0x01 & iDeviceOptions.Value) || 250 == iSensor_Type_02.Value)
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
            // Example: with options 0x01 and a second input of type 131, supportWires2 is chosen.
            // Code 4 is not in that table, so it falls through to the base lookup.
            return base.GetWiresName(value);
        }

        public override Dictionary<byte, string> GetWiresNames()
        {
            // Makes the same choice as GetWiresName, from the cached options value and without
            // sending command 138.
            if (!Convert.ToBoolean(0x01 & iDeviceOptions.Value) || 250 == iSensor_Type_02.Value)
            {
                return supportWires1;
            }
            else
            {
                return supportWires2;
            }
        }
        /// <summary>
        /// The second input is always offered the 2- and 3-wire list, whatever the options say.
        /// </summary>
        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            return supportWires2;
        }

        /// <summary>
        /// Builds a new one-entry dictionary on each call, offering only 2-wire.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            var ret = new Dictionary<byte, string>();
            ret.Add(2, "2Wire");
            return ret;
        }

        /// <summary>
        /// Looks the code up as given; codes outside 0 to 3 go to the base lookup.
        /// </summary>
        public override string GetSensorStatusName(byte value)
        {
            if (supportStatus.ContainsKey(value))
            {
                return supportStatus[value];
            }
            return base.GetSensorStatusName(value);
        }


        /// <summary>
        /// Maps one input's current type code to a conversion curve from the RTD and TC classes,
        /// and stores the result in TransferSensor as well as returning it.
        /// </summary>
        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor tempTransferSensor = null;
            byte? sensorTypeValue = null;
            if (sensorType == "SensorType01")
            {
                // Reading SensorType01 or SensorType02 sends command 140 each time; names other
                // than these two give null.
                sensorTypeValue = SensorType01;
            }
            else if(sensorType == "SensorType02")
            {
                sensorTypeValue = SensorType02;
            }
            if (sensorTypeValue.HasValue)
            {
                // Codes with no matching curve leave the result null, and TransferSensor is still
                // overwritten with that null.
                switch (sensorTypeValue.Value)
                {
                    // These codes, like 141 and 143 below, give no curve. Among the copper inputs,
                    // 11 and 13 have curves while 10 and 12 do not.
                    case 0:
                    case 8:
                    case 9:
                    case 10:
                    case 12:
                    case 14:
                    case 15:
                    case 138:
                    case 139:
                        break;
                    // RTD curves follow the names in supportSensors; for example, 7, listed as
                    // PT1000 a=385, uses Pt1000_385.
                    case 1:
                        tempTransferSensor = RTD.Pt100_385;
                        break;
                    case 2:
                        tempTransferSensor = RTD.Pt100_3916;
                        break;
                    case 3:
                        tempTransferSensor = RTD.Pt200_385;
                        break;
                    case 4:
                        tempTransferSensor = RTD.Pt500_385;
                        break;
                    case 5:
                        tempTransferSensor = RTD.Ni120_672;
                        break;
                    // Code 6 (Cu 10) maps to the 427 curve.
                    case 6:
                        tempTransferSensor = RTD.Cu10_427;
                        break;
                    case 7:
                        tempTransferSensor = RTD.Pt1000_385;
                        break;
                    case 11:
                        tempTransferSensor = RTD.Cu50_428;
                        break;
                    case 13:
                        tempTransferSensor = RTD.Cu100_428;
                        break;
                    case 16:
                        tempTransferSensor = RTD.Pt200_3916;
                        break;
                    // Thermocouple codes are written partly in hex: 0x81 is 129, type B, and 0x83
                    // to 0x89 are 131 to 137. So 0x88 is 136, type T, in line with supportSensors.
                    case 0x81:
                        tempTransferSensor = TC.B;
                        break;
                    case 130:
                        tempTransferSensor = TC.E;
                        break;
                    case 0x83:
                        tempTransferSensor = TC.J;
                        break;
                    case 0x84:
                        tempTransferSensor = TC.K;
                        break;
                    case 0x85:
                        tempTransferSensor = TC.N;
                        break;
                    case 0x86:
                        tempTransferSensor = TC.R;
                        break;
                    case 0x87:
                        tempTransferSensor = TC.S;
                        break;
                    case 0x88:
                        tempTransferSensor = TC.T;
                        break;
                    case 0x89:
                        tempTransferSensor = TC.L;
                        break;
                    case 140:
                        tempTransferSensor = TC.U;
                        break;
                    case 141:
                        break;
                    case 143:
                        break;
                }
            }

            TransferSensor = tempTransferSensor;
            return tempTransferSensor;
        }

        /// <summary>
        /// Returns the list field itself rather than a copy.
        /// </summary>
        public override List<string> GetOnceParams()
        {
            return onceParams;
        }

        /// <summary>
        /// Finds the trim limit parameters for input 1 or 2 in ParamList, reads each one with its
        /// own read command, and returns their text. The result is true only if both reads
        /// succeeded, and a hard error from the last request is thrown as a HartException.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // The base call only fills the out parameters, and every one of them is overwritten
            // below.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            Boolean isSucceed = false;
            String lowerLimitEUStr = string.Empty;
            String minimumSpan = string.Empty;
            trimInfo = null;

            string hpvKey = String.Empty;
            string valueKey = "SensorValue";
            string unitKey = "SensorUnit";

            string trimUpperKey = "SensorTrimUpperLimit";
            string upperKey = "SensorUpperLimit";
            string trimLowerKey = "SensorTrimLowerLimit";
            string lowerKey = "SensorLowerLimit";
            string trimSpanKey = "SensorTrimMinSpan";
            string spanKey = "SensorMinSpan";

            HartError err = HartError.NoError;
            // Any sensorNo other than 1 or 2 leaves the keys without a suffix, so the lookups
            // search for names such as SensorTrimUpperLimit.
            switch (sensorNo)
            {
                case 1:
                    {
                        valueKey += "01";
                        unitKey += "01";

                        trimUpperKey += "01";
                        upperKey += "01";
                        trimLowerKey += "01";
                        lowerKey += "01";
                        trimSpanKey += "01";
                        spanKey += "01";

                        sensorNo = 1;
                        hpvKey = "SensorValue01";
                        break;
                    }
                case 2:
                    {
                        valueKey += "02";
                        unitKey += "02";

                        trimUpperKey += "02";
                        upperKey += "02";
                        trimLowerKey += "02";
                        lowerKey += "02";
                        trimSpanKey += "02";
                        spanKey += "02";

                        sensorNo = 2;
                        hpvKey = "SensorValue02";
                        break;
                    }
            }
            // The trim limit parameter is preferred, and the plain sensor limit is the fallback
            // when the parameter list has no trim entry.
            Param upperP = Param.Find(this.ParamList, trimUpperKey);
            if (upperP == null)
            {
                upperP = Param.Find(this.ParamList, upperKey);
            }
            Param lowerP = Param.Find(this.ParamList, trimLowerKey);
            if (lowerP == null)
            {
                lowerP = Param.Find(this.ParamList, lowerKey);
            }

            // The lower limit parameter is read first, and the upper one only if that read
            // succeeds; trimInfo holds the upper parameter's text at index 0 and the lower's at
            // index 1.
            if (upperP != null && lowerP != null)
            {
                // If the lower parameter has no read command, isSucceed stays false and the upper
                // limit is not read either.
                if (lowerP.ReadCommand != null)
                {
                    err = this.SendCommand(lowerP.ReadCommand, null);
                    if (err.IsNoError && lowerP.IsGood)
                    {
                        minimumSpan = lowerP.ToString().Trim();
                        isSucceed = true;
                    }
                }

                if (isSucceed)
                {
                    if (upperP.ReadCommand != null)
                    {
                        err = this.SendCommand(upperP.ReadCommand, null);
                        if (err.IsNoError && upperP.IsGood)
                        {
                            lowerLimitEUStr = upperP.ToString().Trim();
                            isSucceed = true;
                        }
                        else
                        {
                            isSucceed = false;
                        }
                    }
                    else
                    {
                        isSucceed = false;
                    }

                }
            }

            // Only a hard error from the last command sent is thrown; a missing parameter or a
            // null read command just returns false with empty strings.
            if (!err.IsNoError && !err.IsWarning)
            {
                throw new HartException(err);
            }

            trimInfo = new String[2];
            trimInfo[0] = lowerLimitEUStr;
            trimInfo[1] = minimumSpan;
            return isSucceed;
        }
        #endregion
    }
}

/*
 * Drives a two-sensor HART temperature transmitter. Property getters mark cached HValueStatus
 * values Updating and send a device command. The parser registered in the constructor under that
 * command number writes the reply bytes into those values and marks them Good. Setters build
 * request bytes for a write command from cached state plus the new value. Sensor type is one
 * combined byte: the high nibble is a measure-mode group and the low nibble is the device's config
 * type. The command 130 parser assembles that byte, and the write methods split it back apart.
 * Lookup tables supply names for codes, and GetTrimInfo reads trim limits through the parameter
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using System.Security;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;
using System.Security.Permissions;
using SelreFen.Formulae;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// The _iSensor_*_01 and _02 cache fields are not declared here, so they come from the base
    /// type. Sensor 1 and sensor 2 run through parallel code paths. The paths differ only in the
    /// sensor code byte sent and the cache fields they touch.
    /// </summary>
    public class VDD_0020_2008 : HartTemperatureTransmitterDevice  
    {
         /// <summary>
         /// Model type from command 242, decoded most significant byte first from reply bytes 0-1.
         /// GetSensor02WiresNames compares it with 0x3B and 0x3C.
         /// </summary>
         protected HValueStatus<UInt16> _iModelType;
        /// <summary>
        /// Raw measure-mode byte from the last command 130 or 131 reply for sensor 1. The next
        /// field holds sensor 2's. The parser switches on it to rebuild the sensor type, wire index
        /// and CJC value.
        /// </summary>
        protected HValueStatus<byte> _iS1MeasureMode;
        protected HValueStatus<byte> _iS2MeasureMode;

        /// <summary>
        /// Display names keyed by the combined sensor-type code. The high nibble matches the offset
        /// the command 130 parser adds to the config type (0x00, 0x10, 0x20, 0x30, 0x40 or 0x50).
        /// Code 0x15 is therefore config type 5 in the 0x10 group. GetSensorClass also requires a
        /// code to be a key here before it classifies it.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>(30)
        {
            {0x00, "Type J"},
            {0x01, "Type K"},
            {0x02, "Type E"},
            {0x03, "Type T"},
            {0x04, "Type R"},
            {0x05, "Type S"},
            {0x06, "Type B"},
            {0x07, "Type N"},
            {0x08, "Type C"},
            {0x10, "Pt 3850 100 ohm"},
            {0x11, "Pt 3850 200 ohm"},
            {0x12, "Pt 3850 300 ohm"},
            {0x13, "Pt 3850 400 ohm"},
            {0x14, "Pt 3850 500 ohm"},
            {0x15, "Pt 3850 1000 ohm"},
            {0x16, "Pt 3902 100 ohm"},
            {0x17, "Pt 3902 200 ohm"},
            {0x18, "Pt 3902 400 ohm"},
            {0x19, "Pt 3902 500 ohm"},
            {0x1A, "Pt 3902 1000 ohm"},
            {0x1B, "Pt 3916 100 ohm"},
            {0x1C, "Ni 6720 120 ohm"},
            {0x1D, "Cu 427 9.035 ohm"},
            {0x20, "4000 ohm"},
            {0x21, "2000 ohm"},
            {0x22, "1000 ohm"},
            {0x23, "500 ohm"},
            {0x24, "250 ohm"},
            {0x25, "125 ohm"},
            {0x30, "Potentiometer 4000 ohm"},
            {0x31, "Potentiometer 2000 ohm"},
            {0x32, "Potentiometer 1000 ohm"},
            {0x33, "Potentiometer 500 ohm"},
            {0x34, "Potentiometer 250 ohm"},
            {0x35, "Potentiometer 125 ohm"},
            {0x40, "1000 Millivolt"},
            {0x41, "500 Millivolt"},
            {0x42, "250 Millivolt"},
            {0x43, "125 Millivolt"},
            {0x44, "62.5 Millivolt"},
            {0x45, "31.25 Millivolt"},
            {0x50, "Disabled"}
        };


        /// <summary>
        /// Wire names keyed by the cached wire index. WriteSensorType and WriteWires map 1 and 2 to
        /// the 3-wire and 4-wire modes and anything else to 2-wire. Sensor 1 offers all three.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        {
            {0, "2Wire"},
            {1, "3Wire"},
            {2, "4Wire"}
        };

        /// <summary>
        /// Sensor 2 wiring choices for model types 0x3B and 0x3C, returned by
        /// GetSensor02WiresNames.
        /// </summary>
        private Dictionary<byte, string> supportWires2More = new Dictionary<byte, string>()
        {
            {0, "2Wire"},
            {1, "3Wire"}
        };

        /// <summary>
        /// Sensor 2 wiring choices for every other model type: two-wire only.
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string>()
        {
            {0, "2Wire"}
        };


        /// <summary>
        /// Names for sensor status values 0 to 3. GetSensorStatusName hands any other byte to the
        /// base class.
        /// </summary>
        private Dictionary<byte, string> supportStatus = new Dictionary<byte, string>()
        {
            {0, "Bad"},
            {1, "Poor Accuracy"},
            {2, "Manuel/Fixed"},
            {3, "Good"}
        };

        /// <summary>
        /// CJC names keyed by the cached CJC value. The command 130 parser computes it as measure
        /// mode minus 8, so mode 0x08 gives 0 and mode 0x09 gives 1.
        /// </summary>
        private Dictionary<byte, string> CJCTypesDic = new Dictionary<byte, string>()
        {
            {0, "Disabled"},
            {1, "Enabled"}           
        };

        /// <summary>
        /// Parameters reported by GetOnceParams. ModelType matches its getter, which only reads the
        /// device while the cached value is not Good.
        /// </summary>
        private List<string> onceParams = new List<string>() { "ModelType" };

        /// <summary>
        /// Registers one reply parser per command number in the inherited
        /// TemperatureSensorsCommandParsers table, keyed by the command byte written in hex (0x35
        /// is 53, 0x82 is 130, 0x89 is 137, 0xF2 is 242). These keys line up with the numbers the
        /// Read and Write methods pass to SendCommand, so a new command needs both a parser entry
        /// and a sender. Indexer assignment adds the entry or replaces one already there.
        /// </summary>
        public VDD_0020_2008(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier) 
        {
            //0x09
            this.TemperatureSensorsCommandParsers[0x09] = Command9_ParseData; 
            //53
            this.TemperatureSensorsCommandParsers[0x35] = Command53_ParseData;
            //54
            this.TemperatureSensorsCommandParsers[0x36] = Command54_ParseData;
            //56
            this.TemperatureSensorsCommandParsers[0x38] = Command56_ParseData;
            //0x51
            this.TemperatureSensorsCommandParsers[0x51] = Command81_ParseData;
            //0x52
            this.TemperatureSensorsCommandParsers[0x52] = Command82_ParseData;
            //0x53
            this.TemperatureSensorsCommandParsers[0x53] = Command83_ParseData;
            //130
            this.TemperatureSensorsCommandParsers[0x82] = Command130_ParseData;
            //131
            this.TemperatureSensorsCommandParsers[0x83] = Command131_ParseData;
            //136
            this.TemperatureSensorsCommandParsers[0x88] = Command136_ParseData;
            //137
            this.TemperatureSensorsCommandParsers[0x89] = Command137_ParseData;
            //0xF2
            this.TemperatureSensorsCommandParsers[0xF2] = Command242_ParseData;
        }
        #region commandparser
         /// <summary>
         /// Reads both sensors from one reply laid out in two 8-byte blocks. Sensor 1 has its unit
         /// at 3, its float value at 4-7 and its status byte at 8; sensor 2 uses 11, 12-15 and 16.
         /// A reply of 17 bytes or fewer changes nothing, so the values keep the Updating status
         /// ReadSensorValueAndUnit gave them. NoError is returned either way.
         /// </summary>
         HartError Command9_ParseData(HartFrame rcvFrame)
        {
            //	Read Sensor{1,2} Value and Units
            //	3                  Transmitter sensor (SV)    
            //	4                  Transmitter's sensor {1, 2}(S1, S2)   
            if (rcvFrame.DataCount > 17)
            {
                _iSensor_Unit_01.Value = rcvFrame.Data[3];
                _iSensor_Unit_01.Status = HValueStatus.Good;
                _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_Value_01.Status =HValueStatus.Good;
                // The status is taken through Hart.GetMaskByte with mask 0xC0, the two top bits of
                // byte 8.
                _iSensor_Status_01.Value =Hart.GetMaskByte( rcvFrame.Data[8],0xC0);
                _iSensor_Status_01.Status = HValueStatus.Good;

                // Sensor 2's block starts 8 bytes after sensor 1's, so every offset here is the
                // sensor 1 offset plus 8.
                _iSensor_Unit_02.Value = rcvFrame.Data[11];
                _iSensor_Unit_02.Status = HValueStatus.Good;
                _iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
                _iSensor_Value_02.Status = HValueStatus.Good;
                _iSensor_Status_02.Value = Hart.GetMaskByte(rcvFrame.Data[16], 0xC0);
                _iSensor_Status_02.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Reply byte 0 carries sensor code 3 or 4, the same codes WriteSensorUnit sends. Code 3
        /// updates sensor 1's unit from byte 1 and code 4 updates sensor 2's. Any other code is
        /// ignored, and NoError is still returned.
        /// </summary>
        HartError Command53_ParseData(HartFrame rcvFrame)
        {
            //	25 / 28-29102-26001/0 / 08 May 2008
            //	   Read Sensor{1,2} Primary Variable
            //	No. of Req. Bytes    Description                     Valid Values/Format   
            //	0                    Sensor command                    
            //	                     (Sensor{1,2}:3, 4)
            //	1                    Units Code                        28-29102-27105a
            if (rcvFrame.DataCount > 0)
            {
                byte sensorCmd = rcvFrame.Data[0];
                if (sensorCmd == 3)
                {
                    this._iSensor_Unit_01.Value = rcvFrame.Data[1];
                    this._iSensor_Unit_01.Status = HValueStatus.Good;
                }
                else if (sensorCmd == 4)
                {
                    this._iSensor_Unit_02.Value = rcvFrame.Data[1];
                    this._iSensor_Unit_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Decodes the sensor information reply for the sensor chosen by byte 0 (3 for sensor 1, 4
        /// for sensor 2). It fills serial, unit, upper and lower limit, damping and minimum span,
        /// the six values ReadSensorInfo marks Updating. Other codes leave all of them untouched.
        /// </summary>
        HartError Command54_ParseData(HartFrame rcvFrame)
        {
            //	26 / 28-29102-26001/0 / 08 May 2008
            //	Read Information About Sensor{1,2}
            //	No. of Req. Bytes    Description                     Valid Values/Format   
            //	0                    Sensor command                   Sensor{1,2}:3, 4
            //	1-3                  Sensor Serial/
            //                       Module Number                    (0 - 16777215)
            //	4                    Units Code                      <------
            //	5-8                  Upper Sensor Limit              (As Defined by Units Code)
            //	9-12                 Lower Sensor Limit              (As Defined by Units Code)
            //	13-16                Damping Value                   (Seconds)
            //	17-20                Minimum Span                    (As Defined by Units Code)
            if (rcvFrame.DataCount > 0)
            {
                byte sensorCmd = rcvFrame.Data[0];
                if (sensorCmd == 3)
                {
                    // The 24-bit serial arrives most significant byte first in bytes 1-3. Those
                    // bytes are reversed into a 4-byte buffer with a zero top byte, so
                    // BitConverter reads it on a little-endian host. Bytes 0x01 0x02 0x03 give
                    // 0x010203, which is 66051.
                    _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                    _iSensor_SN_01.Status = HValueStatus.Good;
                    _iSensor_Unit_01.Value = rcvFrame.Data[4];
                    _iSensor_Unit_01.Status = HValueStatus.Good;
                    // Limits, damping and minimum span are four-byte floats at offsets 5, 9, 13
                    // and 17, each decoded by Hart.BytesToFloat.
                    _iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Upper_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                    _iSensor_Lower_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 13);
                    _iSensor_Damping_01.Status = HValueStatus.Good;
                    _iSensor_Min_Span_01.Value = Hart.BytesToFloat(rcvFrame.Data, 17);
                    _iSensor_Min_Span_01.Status = HValueStatus.Good;
                }
                else if (sensorCmd == 4)
                {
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
                    _iSensor_Min_Span_02.Value = Hart.BytesToFloat(rcvFrame.Data, 17);
                    _iSensor_Min_Span_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Uses the write reply to refresh only the serial number, decoded as in
        /// Command54_ParseData. The other sensor-info values keep their cached state. Sensor codes
        /// 3 and 4 select the sensor, matching WriteSensorSN.
        /// </summary>
        HartError Command56_ParseData(HartFrame rcvFrame)
        {
            //	29 / 28-29102-26001/0 / 08 May 2008
            //	Write Information About Sensor{1,2}
            if (rcvFrame.DataCount > 0)
            {
                byte sensorCmd = rcvFrame.Data[0];
                if (sensorCmd == 3)
                {
                    _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                    _iSensor_SN_01.Status = HValueStatus.Good;
                }
                else if (sensorCmd == 4)
                {
                    _iSensor_SN_02.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                    _iSensor_SN_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Byte 0 selects the sensor with the same codes 3 and 4 that ReadSensorTrimLimit sends.
        /// The lower and upper limit floats sit 12 bytes apart.
        /// </summary>
        HartError Command81_ParseData(HartFrame rcvFrame)
        {
            //	48 / 28-29102-26001/0 / 08 May 2008
            //	Read Sensor{1,2} Trim Points
            if (rcvFrame.DataCount > 0)
            {
                byte sensorCmd = rcvFrame.Data[0];
                if (sensorCmd == 3)
                {
                    // Command 81 fills the trim-limit values that ReadSensorTrimLimit marks
                    // Updating, from byte 3 and byte 15.
                    _iSensor_Trim_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
                    _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Trim_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 15);
                    _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Good;
                }
                else if (sensorCmd == 4)
                {
                    _iSensor_Trim_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
                    _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Good;
                    _iSensor_Trim_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 15);
                    _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Accepts the trim-point write reply without reading it. The trim-point setters therefore
        /// change no cached value through their reply.
        /// </summary>
        HartError Command82_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// As with command 82, the reply is not read. Cached trim limits only change when command
        /// 81 is sent again by a trim-limit getter.
        /// </summary>
        HartError Command83_ParseData(HartFrame rcvFrame)
        {
            //	50 / 28-29102-26001/0 / 08 May 2008
            //	Reset Sensor{1,2} Trim Points
            return HartError.NoError;
        }

        /// <summary>
        /// Rebuilds sensor type, wire index and CJC value for the sensor named in byte 0, which
        /// must be 1 or 2; other values are ignored. The measure mode comes from byte 1 and the
        /// config type from byte 2. At least three reply bytes are needed.
        /// </summary>
        HartError Command130_ParseData(HartFrame rcvFrame)
        {
            //	83 / 28-29102-26001/0 / 08 May 2008
            //	Read Sensor{1,2} Type and Connection in an Assembly
            if (rcvFrame.DataCount > 2)
            {
                if (rcvFrame.Data[0] == 0x01)
                {
                    this._iS1MeasureMode.Value = rcvFrame.Data[1];
                    // Each mode group adds its own offset to the config type to form the combined
                    // code. Example: an RTD mode with config type 0x05 gives 0x15, named Pt 3850
                    // 1000 ohm in supportSensors.
                    switch (this.iS1MeasureMode.Value)
                    {
                        // Modes 0x08 and 0x09 keep the config type itself as the code and turn the
                        // mode into the CJC value: 0x08 gives 0 and 0x09 gives 1.
                        case 0x08:
                        case 0x09:
                            _iSensor_Type_01.Value = rcvFrame.Data[2];
                            this._iWire_01.Value = 0;
                            this._iCJC_Type_01.Value = (byte)(rcvFrame.Data[1] - 8);
                            break;
                        case (byte)TemperatureMeasureMode.Type_RTD_2Wire:
                        case (byte)TemperatureMeasureMode.Type_RTD_3Wire:
                        case (byte)TemperatureMeasureMode.Type_RTD_4Wire:
                            _iSensor_Type_01.Value = (byte)(rcvFrame.Data[2] + 16);
                            // The wire index is the measure mode minus 1. WriteSensorType and
                            // WriteWires turn it back into one of these three modes by testing for
                            // 0x01 and 0x02.
                            this._iWire_01.Value = (byte)(rcvFrame.Data[1] - 1);
                            break;
                        case (byte)TemperatureMeasureMode.Type_2Wire_Offset_RTD:
                        case (byte)TemperatureMeasureMode.Type_3Wire_Offset_RTD:
                        case (byte)TemperatureMeasureMode.Type_4Wire_Offset_RTD:
                            _iSensor_Type_01.Value = (byte)(rcvFrame.Data[2] + 32);
                            // For the offset modes the wire index is the mode minus 5, and the
                            // code lands in the 0x20 group.
                            this._iWire_01.Value = (byte)(rcvFrame.Data[1] - 5);
                            break;
                        case (byte)TemperatureMeasureMode.Type_PoT_4Wire:
                            _iSensor_Type_01.Value = (byte)(rcvFrame.Data[2] + 48);
                            this._iWire_01.Value = 0;
                            break;
                        case (byte)TemperatureMeasureMode.Type_Ohms:
                            _iSensor_Type_01.Value = (byte)(rcvFrame.Data[2] + 64);
                            this._iWire_01.Value = 0;
                            break;
                        // Any mode not listed above, including unknown ones, falls into the 0x50
                        // group with wire index 0. Config type 0 then yields 0x50, the Disabled
                        // entry.
                        case (byte)TemperatureMeasureMode.Type_mv:
                        default:
                            _iSensor_Type_01.Value = (byte)(rcvFrame.Data[2] + 80);
                            this._iWire_01.Value = 0;
                            break;
                    }

                    // Every branch marks all four values Good, including the CJC value, which only
                    // the 0x08/0x09 branch assigns. For other groups the CJC value keeps whatever
                    // was cached before.
                    this._iS1MeasureMode.Status = this._iSensor_Type_01.Status = this._iWire_01.Status = this._iCJC_Type_01.Status = HValueStatus.Good;
                }
                else if (rcvFrame.Data[0] == 0x02)
                {
                    this._iS2MeasureMode.Value = rcvFrame.Data[1];

                    // Sensor 2 follows the same mapping, offsets and status handling with its own
                    // fields.
                    switch (this.iS2MeasureMode.Value)
                    {
                        case 0x08:
                        case 0x09:
                            _iSensor_Type_02.Value = rcvFrame.Data[2];
                            this._iWire_02.Value = 0;
                            this._iCJC_Type_02.Value = (byte)(rcvFrame.Data[1] - 8);
                            break;
                        case (byte)TemperatureMeasureMode.Type_RTD_2Wire:
                        case (byte)TemperatureMeasureMode.Type_RTD_3Wire:
                        case (byte)TemperatureMeasureMode.Type_RTD_4Wire:
                            _iSensor_Type_02.Value = (byte)(rcvFrame.Data[2] + 16);
                            this._iWire_02.Value = (byte)(rcvFrame.Data[1] - 1);
                            break;
                        case (byte)TemperatureMeasureMode.Type_2Wire_Offset_RTD:
                        case (byte)TemperatureMeasureMode.Type_3Wire_Offset_RTD:
                        case (byte)TemperatureMeasureMode.Type_4Wire_Offset_RTD:
                            _iSensor_Type_02.Value = (byte)(rcvFrame.Data[2] + 32);
                            this._iWire_02.Value = (byte)(rcvFrame.Data[1] - 5);
                            break;
                        case (byte)TemperatureMeasureMode.Type_PoT_4Wire:
                            _iSensor_Type_02.Value = (byte)(rcvFrame.Data[2] + 48);
                            this._iWire_02.Value = 0;
                            break;
                        case (byte)TemperatureMeasureMode.Type_Ohms:
                            _iSensor_Type_02.Value = (byte)(rcvFrame.Data[2] + 64);
                            this._iWire_02.Value = 0;
                            break;
                        case (byte)TemperatureMeasureMode.Type_mv:
                        default:
                            _iSensor_Type_02.Value = (byte)(rcvFrame.Data[2] + 80);
                            this._iWire_02.Value = 0;
                            break;
                    }

                    this._iS2MeasureMode.Status = this._iSensor_Type_02.Status = this._iWire_02.Status = this._iCJC_Type_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The write reply is parsed with the command 130 layout. When it has at least three bytes,
        /// a write refreshes the cached measure mode, type, wire and CJC values and clears the
        /// Updating status the write methods set.
        /// </summary>
        HartError Command131_ParseData(HartFrame rcvFrame)
        {
            //	84 / 28-29102-26001/0 / 08 May 2008
            //	Write Sensor{1,2} Type and Connection in an Assembly
            return this.Command130_ParseData(rcvFrame);
        }

        /// <summary>
        /// Byte 0 carries sensor number 1 or 2, not the 3/4 codes used by commands 53 and 54. The
        /// offset follows as a four-byte float at byte 1.
        /// </summary>
        HartError Command136_ParseData(HartFrame rcvFrame)
        {
            //	89 / 28-29102-26001/0 / 08 May 2008
            //	Read Sensor{1,2} 2-Wire Offset
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 1)
                {
                    _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 2)
                {
                    _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The write reply is parsed with the read layout, so a successful write also updates the
        /// cached offset.
        /// </summary>
        HartError Command137_ParseData(HartFrame rcvFrame)
        {
            //	90 / 28-29102-26001/0 / 08 May 2008
            //	Write Sensor{1,2} 2-Wire Offset
            return this.Command136_ParseData(rcvFrame);
        }

        HartError Command242_ParseData(HartFrame rcvFrame)
        {
            //	Read Unique Assembly Identifier
            if (rcvFrame.DataCount > 1)
            {
                // Bytes 0 and 1 are swapped so BitConverter reads them most significant first on a
                // little-endian host. Example: 0x00 0x3C gives 0x003C, one of the two models for
                // which GetSensor02WiresNames offers three-wire.
                _iModelType.Value = BitConverter.ToUInt16(new byte[] { rcvFrame.Data[1], rcvFrame.Data[0] }, 0);
                _iModelType.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }
        #endregion

        /// <summary>
        /// Reports point trimming. The trim setters below each write one upper or lower point
        /// through command 82.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.Point; }
        }

        public HValueStatus<UInt16> iModelType
        {
            get { return _iModelType; }
            protected set { _iModelType = value; }
        }

        /// <summary>
        /// Reads the device only while the cached model type is not Good. After a good read, the
        /// cached value is returned with no bus traffic. Any error goes to ManagerPropertyHartError
        /// before the cached value is returned.
        /// </summary>
        public UInt16 ModelType
        {
            get
            {
                if (!_iModelType.IsGood)
                {
                    HartError hErr = ReadModelType();
                    ManagerPropertyHartError("ModelType", hErr);
                }
                return iModelType.Value;
            }
        }

        public HValueStatus<byte> iS1MeasureMode
        {
            get
            {
                return _iS1MeasureMode;
            }
            protected set
            {
                _iS1MeasureMode = value;
            }
        }

        public HValueStatus<byte> iS2MeasureMode
        {
            get
            {
                return _iS2MeasureMode;
            }
            protected set
            {
                _iS2MeasureMode = value;
            }
        }

        /// <summary>
        /// The second sensor is always offered for this device.
        /// </summary>
        public override Boolean IsSecondSensorEnable
        {
            get{ return true; }
        }


        /// <summary>
        /// Every read sends command 9, which refreshes value, unit and status for both sensors.
        /// Reading SensorValue01 and then SensorValue02 therefore sends the command twice.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                HartError hErr = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorValue01", hErr);
                return _iSensor_Value_01.Value;
            }
        }

        public override float SensorValue02
        {
            get
            {
                HartError hErr = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorValue02", hErr);
                return _iSensor_Value_02.Value;
            }
        }

        public override byte SensorStatus01
        {
            get
            {
                HartError hErr = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorStatus01", hErr);
                return _iSensor_Status_01.Value;
            }
        }

        public override byte SensorStatus02
        {
            get
            {
                HartError hErr = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorStatus02", hErr);
                return _iSensor_Status_02.Value;
            }
        }

        /// <summary>
        /// The getter reads through command 9. The setter sends command 53 with sensor code 3, and
        /// the unit is cached again from that command's reply.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                HartError hErr = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorUnit01", hErr);
                return _iSensor_Unit_01.Value;
            }
            set
            {
                HartError hErr = WriteSensorUnit(1, value);
                // Every setter in this class passes true as the third argument to
                // ManagerPropertyHartError, while getters pass only two arguments.
                ManagerPropertyHartError("SensorUnit01", hErr, true);
            }
        }

        public override byte SensorUnit02
        {
            get
            {
                HartError hErr = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorUnit02", hErr);
                return _iSensor_Unit_02.Value;
            }
            set
            {
                HartError hErr = WriteSensorUnit(2, value);
                ManagerPropertyHartError("SensorUnit02", hErr, true);
            }
        }

        /// <summary>
        /// Classified from the cached type code without a device read, so it reflects the last
        /// command 130 or 131 reply. The empty protected setter discards assignments.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get { return GetSensorClass(this.iSensor_Type_01.Value); }
            protected set { }
        }

        public override SensorClass SensorClassType02
        {
            get { return GetSensorClass(this.iSensor_Type_02.Value); }
            protected set { }
        }

        /// <summary>
        /// Each read sends command 130 for sensor 1. The setter goes through WriteSensorType, which
        /// splits the code into measure mode and config type.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                HartError hErr = ReadSensorConfig(1);
                ManagerPropertyHartError("SensorType01", hErr);
                return _iSensor_Type_01.Value;
            }
            set
            {
                HartError hErr = WriteSensorType(1, value);
                ManagerPropertyHartError("SensorType01", hErr, true);
            }
        }

        public override byte SensorType02
        {
            get
            {
                HartError hErr = ReadSensorConfig(2);
                ManagerPropertyHartError("SensorType02", hErr);
                return _iSensor_Type_02.Value;
            }
            set
            {
                HartError hErr = WriteSensorType(2, value);
                ManagerPropertyHartError("SensorType02", hErr, true);
            }
        }

        /// <summary>
        /// Reads through command 130 only while the cached wire index is not Good.
        /// </summary>
        public override byte Wires01
        {
            get
            {
                if (!_iWire_01.IsGood)
                {
                    HartError hErr = ReadSensorConfig(1);
                    ManagerPropertyHartError("Wires01", hErr);
                }
                return _iWire_01.Value;
            }
            set
            {
                // Values above 2 are dropped without a send when the cached class is MV or TC. The
                // class is taken from the cached type, not from a fresh read.
                if (value > 2 &&
                    (SensorClassType01 == SensorClass.MV || SensorClassType01 == SensorClass.TC))
                    return;
                HartError hErr = WriteWires(1, value);
                ManagerPropertyHartError("Wires01", hErr, true);
            }
        }

        public override byte Wires02
        {
            get
            {
                if (!_iWire_02.IsGood)
                {
                    HartError hErr = ReadSensorConfig(2);
                    ManagerPropertyHartError("Wires02", hErr);
                }
                return _iWire_02.Value;
            }
            set
            {
                // WriteWires accepts any value here. In the RTD groups, anything other than 1 or 2
                // becomes a two-wire mode.
                HartError hErr = WriteWires(2,value);
                ManagerPropertyHartError("Wires02", hErr, true);
            }
        }

        /// <summary>
        /// Each read sends command 130. The setter goes through WriteCJCTypes, which sends only
        /// while the cached type is a thermocouple code (0x00-0x0F).
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                HartError hErr = ReadSensorConfig(1);
                ManagerPropertyHartError("CJCType01", hErr);
                return _iCJC_Type_01.Value;
            }
            set
            {
                HartError hErr = WriteCJCTypes(1, value);
                ManagerPropertyHartError("CJCType01", hErr, true);
            }
        }

        public override byte CJCType02
        {
            get
            {
                HartError hErr = ReadSensorConfig(2);
                ManagerPropertyHartError("CJCType01", hErr);
                return _iCJC_Type_02.Value;
            }
            set
            {
                HartError hErr = WriteCJCTypes(2, value);
                ManagerPropertyHartError("CJCType01", hErr, true);
            }
        }

        /// <summary>
        /// Each read sends command 54 for sensor 1, which also refreshes unit, limits, damping and
        /// minimum span. The setter sends the low 24 bits of the value through command 56.
        /// </summary>
        public override uint SensorSN01
        {
            get
            {
                HartError hErr = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorSN01", hErr);
                return _iSensor_SN_01.Value;
            }
            set
            {
                HartError hErr = WriteSensorSN(1, value);
                ManagerPropertyHartError("SensorSN01", hErr, true);
            }
        }

        public override uint SensorSN02
        {
            get
            {
                HartError hErr = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorSN02", hErr);
                return _iSensor_SN_02.Value;
            }
            set
            {
                HartError hErr = WriteSensorSN(2, value);
                ManagerPropertyHartError("SensorSN02", hErr, true);
            }
        }

        /// <summary>
        /// Rereads through command 54 on every call. The upper limit and minimum span read only
        /// while not Good.
        /// </summary>
        public override float SensorLowerLimit01
        {
            get
            {
                HartError hErr = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", hErr);
                return _iSensor_Lower_Limit_01.Value;
            }
        }

        public override float SensorLowerLimit02
        {
            get
            {
                HartError hErr = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", hErr);
                return _iSensor_Lower_Limit_02.Value;
            }
        }

        /// <summary>
        /// Reads only while the cached value is not Good. ReadSensorInfo marks this value Updating
        /// too, so any SensorSN01 or SensorLowerLimit01 read also refreshes it.
        /// </summary>
        public override float SensorUpperLimit01
        {
            get
            {
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    HartError hErr = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", hErr);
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
                    HartError hErr = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", hErr);
                }
                return _iSensor_Upper_Limit_02.Value;
            }
        }

        public override float SensorMinSpan01
        {
            get
            {
                if (!_iSensor_Min_Span_01.IsGood)
                {
                    HartError hErr = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorMinSpan01", hErr);
                }
                return _iSensor_Min_Span_01.Value;
            }
        }

        public override float SensorMinSpan02
        {
            get
            {
                if (!_iSensor_Min_Span_02.IsGood)
                {
                    HartError hErr = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorMinSpan02", hErr);
                }
                return _iSensor_Min_Span_02.Value;
            }
        }

        /// <summary>
        /// Each read sends command 136 without marking the offset Updating first. A short reply
        /// therefore leaves the previous value and status in place.
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                HartError hErr = ReadSensor2WireOffset(1);
                ManagerPropertyHartError("Sensor2WireOffset01", hErr);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError hErr = WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", hErr, true);
            }
        }

        public override float Sensor2WireOffset02
        {
            get
            {
                HartError hErr = ReadSensor2WireOffset(2);
                ManagerPropertyHartError("Sensor2WireOffset02", hErr);
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                HartError hErr = WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", hErr, true);
            }
        }

        /// <summary>
        /// Decided from cached type and wire values only, with no device read. It is true when both
        /// are Good, the class is POT or RTD, and the wire index is 0. Example: cached type 0x10
        /// (RTD) with wire index 1 gives false.
        /// </summary>
        public override Boolean IsSensor2WireOffsetEnabled01
        {
            get
            {
                if (iSensor_Type_01.Status == HValueStatus.Good &&
                    iWire_01.Status == HValueStatus.Good)
                    return (this.SensorClassType01 == SensorClass.POT || this.SensorClassType01 == SensorClass.RTD) &&
                        this.iWire_01.Value == 0x00;

                return false;
            }
        }

        public override Boolean IsSensor2WireOffsetEnabled02
        {
            get
            {
                if (iSensor_Type_02.Status == HValueStatus.Good &&
                    iWire_02.Status == HValueStatus.Good)
                    return (this.SensorClassType02 == SensorClass.POT || this.SensorClassType02 == SensorClass.RTD) &&
                        this.iWire_02.Value == 0x00;
                return false;
            }
        }


        /// <summary>
        /// Sends command 82 for sensor 1 with point selector 0x02. There is no getter, and the
        /// reply is not parsed.
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                HartError hErr = WriteSensorUpperTrimPoint(1, value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", hErr, true);
            }
        }

        public override float SensorUpperTrimPoint02
        {
            set
            {
                HartError hErr = WriteSensorUpperTrimPoint(2, value);
                ManagerPropertyHartError("SensorUpperTrimPoint02", hErr, true);
            }
        }

        /// <summary>
        /// Same as the upper trim point, but with point selector 0x01.
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError hErr = WriteSensorLowerTrimPoint(1, value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", hErr, true);
            }
        }

        public override float SensorLowerTrimPoint02
        {
            set
            {
                HartError hErr = WriteSensorLowerTrimPoint(2, value);
                ManagerPropertyHartError("SensorLowerTrimPoint02", hErr, true);
            }
        }

        /// <summary>
        /// Assigning any value sends the command 83 reset for the sensor. The value itself is not
        /// used.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                HartError hErr = ResetSensorTrim(1);
                ManagerPropertyHartError("SensorTrimRestore01", hErr, true);
            }
        }

        public override byte SensorTrimRestore02
        {
            set
            {
                HartError hErr = ResetSensorTrim(2);
                ManagerPropertyHartError("SensorTrimRestore02", hErr, true);
            }
        }
        
        /// <summary>
        /// Each read sends command 81, which refreshes both trim limits for the sensor. GetTrimInfo
        /// looks up parameters that carry these property names.
        /// </summary>
        public virtual float SensorTrimUpperLimit01
        {
            get
            {
                HartError hErr = ReadSensorTrimLimit(1);
                ManagerPropertyHartError("SensorTrimUpperLimit01", hErr);
                return _iSensor_Trim_Upper_Limit_01.Value;
            }
        }

        public virtual float SensorTrimUpperLimit02
        {
            get
            {
                HartError hErr = ReadSensorTrimLimit(2);
                ManagerPropertyHartError("SensorTrimUpperLimit02", hErr);
                return _iSensor_Trim_Upper_Limit_02.Value;
            }
        }

        public virtual float SensorTrimLowerLimit01
        {
            get
            {
                HartError hErr = ReadSensorTrimLimit(1);
                ManagerPropertyHartError("SensorTrimLowerLimit01", hErr);
                return _iSensor_Trim_Lower_Limit_01.Value;
            }
        }

        public virtual float SensorTrimLowerLimit02
        {
            get
            {
                HartError hErr = ReadSensorTrimLimit(2);
                ManagerPropertyHartError("SensorTrimLowerLimit02", hErr);
                return _iSensor_Trim_Lower_Limit_02.Value;
            }
        }

        #region write command
        /// <summary>
        /// Command 242 carries no request data.
        /// </summary>
        HartError ReadModelType()
        {
            return this.SendCommand(242, (byte[])null);
        }

        HartError ReadSensorValueAndUnit()
        {
            _iSensor_Value_01.Status = HValueStatus.Updating;
            _iSensor_Unit_01.Status = HValueStatus.Updating;
            _iSensor_Status_01.Status = HValueStatus.Updating;
            _iSensor_Value_02.Status = HValueStatus.Updating;
            _iSensor_Unit_02.Status = HValueStatus.Updating;
            _iSensor_Status_02.Status = HValueStatus.Updating;
            // Sends sensor codes 0x03 and 0x04 padded with six zero bytes to an 8-byte request.
            // The parser needs more than 17 reply bytes to clear the Updating statuses set above.
            return this.SendCommand(9, new byte[] { 0x03, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
        }

        /// <summary>
        /// Builds a two-byte command 53 request: sensor code, then unit. Sensor 1 maps to 0x03 and
        /// sensor 2 to 0x04. Any other number sends code 0xFA and marks nothing Updating.
        /// </summary>
        HartError WriteSensorUnit(int sensorNo, byte unit)
        {
            byte sensorCmd = 0;
            if (sensorNo == 1)
            {
                sensorCmd =0x03;
                this._iSensor_Unit_01.Status = HValueStatus.Updating;
            }
            else if (sensorNo == 2)
            {
                sensorCmd = 0x04;
                this._iSensor_Unit_02.Status = HValueStatus.Updating;
            }
            else
            {
                sensorCmd = 0xFA;
            }

            List<byte> list = new List<byte>();
            list.Add(sensorCmd);
            list.Add(unit);

            return this.SendCommand(53, list.ToArray());
        }

        /// <summary>
        /// Requests command 130 with sensor number 1 or 2 as the single data byte. Other numbers
        /// return NoError without sending. The CJC value is not marked Updating here, though the
        /// parser sets it Good.
        /// </summary>
        HartError ReadSensorConfig(int sensorNo)
        {
            byte sensorCmd;
            if (sensorNo == 1)
            {
                sensorCmd = 0x01;
                this._iS1MeasureMode.Status = this._iSensor_Type_01.Status = this._iWire_01.Status = HValueStatus.Updating;
            }
            else if (sensorNo == 2)
            {
                sensorCmd = 0x02;
                this._iS2MeasureMode.Status = this._iSensor_Type_02.Status = this._iWire_02.Status = HValueStatus.Updating;
            }
            else
                return HartError.NoError;
            return this.SendCommand(130, sensorCmd);
        }

        /// <summary>
        /// Splits a combined sensor-type code back into a measure mode and config type for command
        /// 131. Thermocouple codes take their mode from the cached CJC value, and the two RTD
        /// groups take theirs from the cached wire index. Example: type 0x15 with cached wire index
        /// 1 sends Type_RTD_3Wire and config type 0x05. Codes from 0x50 up send mode 0 and config
        /// type 0.
        /// </summary>
        HartError WriteSensorType(int sensorNo, byte type)
        {
            byte sensorCmd =0;
            byte measureMode = 0;
            byte configType = 0;
            if (sensorNo == 1)
            {
                sensorCmd = 0x01;
                measureMode = 0x00;
                configType =0x00;
                this._iS1MeasureMode.Status= this._iSensor_Type_01.Status = HValueStatus.Updating;
            }
            else if (sensorNo == 2)
            {
                sensorCmd = 0x02;
                measureMode = 0x00;
                configType =0x00;
                this._iS2MeasureMode.Status = this._iSensor_Type_02.Status = HValueStatus.Updating;
            }

            // These tests only check for 2. A sensor number other than 1 or 2 therefore keeps
            // sensor code 0 and reads sensor 1's cache.
            byte cjc = sensorNo == 2 ? this._iCJC_Type_02.Value : this._iCJC_Type_01.Value;
            byte wires = sensorNo == 2 ? this._iWire_02.Value : this._iWire_01.Value;
            if (type >= 0x00 && type <= 0x0F)
            {
                // The CJC flag and the wire count are read from the cache of the sensor written.
                measureMode = cjc == 0x00 ? (byte)0x08 : (byte)0x09;
                configType = type;
            }
            else if (type >= 0x10 && type <= 0x1F)
            {
                measureMode = wires == 0x02 ? (byte)TemperatureMeasureMode.Type_RTD_4Wire : 
                    wires == 0x01 ? (byte)TemperatureMeasureMode.Type_RTD_3Wire :
                    (byte)TemperatureMeasureMode.Type_RTD_2Wire;
                configType = (byte)(type - 0x10);
            }
            else if (type >= 0x20 && type <= 0x2F)
            {
                measureMode = wires == 0x02 ? (byte)TemperatureMeasureMode.Type_4Wire_Offset_RTD :
                   wires == 0x01 ? (byte)TemperatureMeasureMode.Type_3Wire_Offset_RTD :
                   (byte)TemperatureMeasureMode.Type_2Wire_Offset_RTD;
                configType = (byte)(type - 0x20);
            }
            else if (type >= 0x30 && type <= 0x3F)
            {
                // The potentiometer and ohm groups ignore the wire index; each has one fixed mode.
                measureMode = (byte)TemperatureMeasureMode.Type_PoT_4Wire;
                configType = (byte)(type - 0x30);
            }
            else if (type >= 0x40 && type <= 0x4F)
            {
                measureMode = (byte)TemperatureMeasureMode.Type_Ohms;
                configType = (byte)(type - 0x40);
            }
            else
            {
                measureMode = 0x00;
                configType = 0x00;
            }

            return this.SendCommand(131, sensorCmd, measureMode, configType);
        }

        /// <summary>
        /// Keeps the cached sensor type and changes only the wiring. The cached code is split as in
        /// WriteSensorType, and the new wire value picks among the 2-, 3- and 4-wire modes.
        /// Example: cached type 0x22 with wire 2 sends Type_4Wire_Offset_RTD and config type 0x02.
        /// For thermocouple, potentiometer and ohm codes the wire argument has no effect.
        /// </summary>
        HartError WriteWires(int sensorNo, byte wire)
        {
            byte sensorCmd = 0;
            byte measureMode = 0;
            byte configType = 0;
            if (sensorNo == 1)
            {
                sensorCmd = 0x01;
                configType = this._iSensor_Type_01.Value;
                this._iS1MeasureMode.Status = this._iSensor_Type_01.Status = HValueStatus.Updating;
            }
            else if (sensorNo == 2)
            {
                sensorCmd = 0x02;
                configType = this._iSensor_Type_02.Value;
                this._iS2MeasureMode.Status = this._iSensor_Type_02.Status = HValueStatus.Updating;
            }

            // This uses the same nibble split as WriteSensorType. configType starts as the whole
            // cached sensor-type code, and each branch removes its class offset. The mV and
            // Disabled range is sent as 0/0.
            if (configType >= 0x00 && configType <= 0x0F)
            {
                // Thermocouple codes take their mode from the cached CJC value of the sensor and
                // keep the code unchanged as config type.
                measureMode = (sensorNo == 2 ? this._iCJC_Type_02.Value : this._iCJC_Type_01.Value) == 0x00 ? (byte)0x08 : (byte)0x09;
            }
            else if (configType >= 0x10 && configType <= 0x1F)
            {
                measureMode = wire == 0x02 ? (byte)TemperatureMeasureMode.Type_RTD_4Wire :
                    wire == 0x01 ? (byte)TemperatureMeasureMode.Type_RTD_3Wire :
                    (byte)TemperatureMeasureMode.Type_RTD_2Wire;
                configType = (byte)(configType - 0x10);
            }
            else if (configType >= 0x20 && configType <= 0x2F)
            {
                measureMode = wire == 0x02 ? (byte)TemperatureMeasureMode.Type_4Wire_Offset_RTD :
                wire == 0x01 ? (byte)TemperatureMeasureMode.Type_3Wire_Offset_RTD :
                (byte)TemperatureMeasureMode.Type_2Wire_Offset_RTD;
                configType = (byte)(configType - 0x20);
            }
            else if (configType >= 0x30 && configType <= 0x3F)
            {
                measureMode = (byte)TemperatureMeasureMode.Type_PoT_4Wire;
                configType = (byte)(configType - 0x30);
            }
            else if (configType >= 0x40 && configType <= 0x4F)
            {
                measureMode = (byte)TemperatureMeasureMode.Type_Ohms;
                configType = (byte)(configType - 0x40);
            }
            else
            {
                measureMode = 0x00;
                configType = 0x00;
            }

            return this.SendCommand(131, sensorCmd, measureMode, configType);
        }

        /// <summary>
        /// Resends the cached type with a new CJC choice. Type 0 selects mode 0x08 and any nonzero
        /// value selects 0x09.
        /// </summary>
        HartError WriteCJCTypes(int sensorNo, byte type)
        {
            //sensorCMD,PVMeasureMode,PVConfigType
            //sensor1:0x01,  sensor2:0x02
            byte sensorCmd = 0;
            byte measureMode = 0;
            byte configType = 0;
            // The statuses are marked Updating before the thermocouple check below. When no
            // command is sent, they stay Updating until the next command 130 or 131 reply.
            if (sensorNo == 1)
            {
                sensorCmd = 0x01;
                measureMode = 0x00;
                configType = this._iSensor_Type_01.Value;
                this._iS1MeasureMode.Status = this._iSensor_Type_01.Status = HValueStatus.Updating;        
            }
            else if (sensorNo == 2)
            {
                sensorCmd = 0x02;
                measureMode = 0x00;
                configType = this._iSensor_Type_02.Value;
                this._iS2MeasureMode.Status= this._iSensor_Type_02.Status= HValueStatus.Updating;
            }


            // The new CJC value is sent only when the cached sensor-type code is a thermocouple
            // code. Otherwise nothing is sent and NoError is returned. An unknown CJC type
            // gives no error.
            if (configType <= 0x0F)
            {
                // measuremode   8--disabled (INternal CJC), 9-disabled(External CJC) 
                measureMode = type == 0x00 ? (byte)0x08 : (byte)0x09;
            }
            else return HartError.NoError;

            return this.SendCommand(131, sensorCmd,measureMode,configType);
        }

        /// <summary>
        /// Sends command 54 with code 0x03 or 0x04 after marking Updating the six values its parser
        /// fills. Other sensor numbers send nothing.
        /// </summary>
        HartError ReadSensorInfo(int sensorNo)
        {
            //	35 	
            //	Read Information About Sensor{1,2}
            //	No. of Req. Bytes     Description                     Valid Values/Format   
            //	0 	                  Sensor command                  
            //	                      (Sensor{1,2}: 3, 4)
            //	28-29102-26051
            if (sensorNo == 1)
            {
                this._iSensor_Unit_01.Status = HValueStatus.Updating;
                this._iSensor_SN_01.Status = HValueStatus.Updating;
                _iSensor_Lower_Limit_01.Status = HValueStatus.Updating;
                _iSensor_Upper_Limit_01.Status = HValueStatus.Updating;
                _iSensor_Min_Span_01.Status = HValueStatus.Updating;
                _iSensor_Damping_01.Status = HValueStatus.Updating;
                return this.SendCommand(54, 0x03);
            }
            else if (sensorNo == 2)
            {
                this._iSensor_Unit_02.Status = HValueStatus.Updating;
                this._iSensor_SN_02.Status = HValueStatus.Updating;
                _iSensor_Lower_Limit_02.Status = HValueStatus.Updating;
                _iSensor_Upper_Limit_02.Status = HValueStatus.Updating;
                _iSensor_Min_Span_02.Status = HValueStatus.Updating;
                _iSensor_Damping_02.Status = HValueStatus.Updating;
                return this.SendCommand(54, 0x04);
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Encodes the serial as three bytes, most significant first, after sensor code 0x03 or
        /// 0x04. This mirrors the decoding in the command 54 and 56 parsers.
        /// </summary>
        HartError WriteSensorSN(int sensorNo, UInt32 snValue)
        {
            if (sensorNo == 1)
            {
                this._iSensor_SN_01.Status = HValueStatus.Updating;
                byte[] snBytes = BitConverter.GetBytes(snValue);
                // On a little-endian host, GetBytes then Reverse gives the four bytes most
                // significant first.
                Array.Reverse(snBytes);
              byte[]  snBytes1 = new byte[3];
                // Copying from index 1 drops the top byte. Example: 66051 (0x00010203) sends 0x01
                // 0x02 0x03, while 0x01000005 sends 0x00 0x00 0x05.
                Array.Copy(snBytes,1,snBytes1,0,snBytes1.Length);
                List<byte> cmdLst = new List<byte>();
                cmdLst.Add(0x03);
                cmdLst.AddRange(new byte[] { snBytes1[0], snBytes1[1], snBytes1[2] });
                return this.SendCommand(56, cmdLst.ToArray());

            }
            else if (sensorNo == 2)
            {
                this._iSensor_SN_02.Status = HValueStatus.Updating;
                byte[] snBytes = BitConverter.GetBytes(snValue);
                Array.Reverse(snBytes);
                byte[] snBytes1 = new byte[3];
                Array.Copy(snBytes, 1, snBytes1, 0, snBytes1.Length);
                List<byte> cmdLst = new List<byte>();
                cmdLst.Add(0x04);
                cmdLst.AddRange(new byte[] { snBytes1[0], snBytes1[1], snBytes1[2] });
                return this.SendCommand(56, cmdLst.ToArray());


            }
            return HartError.NoError;
        }

        /// <summary>
        /// Command 136 takes sensor number 1 or 2 directly. Other numbers send nothing and return
        /// NoError.
        /// </summary>
        HartError ReadSensor2WireOffset(int sensorNo)
        {
            if (sensorNo == 1)
                return this.SendCommand(136, 0x01);
            else if (sensorNo == 2)
                return this.SendCommand(136, 0x02);
            else
                return HartError.NoError;
        }

        /// <summary>
        /// The request is the sensor number followed by the offset as a big-endian IEEE float.
        /// Example: 1.0f becomes 0x3F 0x80 0x00 0x00 after the reverse on a little-endian host.
        /// </summary>
        HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                List<byte> list = new List<byte>();
                list.Add(0x01);
                list.AddRange(bytes);
                return this.SendCommand(137, list.ToArray());
            }
            else if (sensorNo == 2)
            {
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                List<byte> list = new List<byte>();
                list.Add(0x02);
                list.AddRange(bytes);
                return this.SendCommand(137, list.ToArray());
            }
            else
                return HartError.NoError;
        }

        /// <summary>
        /// Request layout: sensor code (0x03 or 0x04), point selector 0x02 for upper, the cached
        /// unit code, then the big-endian float.
        /// </summary>
        HartError WriteSensorUpperTrimPoint(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                List<byte> list = new List<byte>();
                list.Add(0x03);
                list.Add(0x02);
                // The unit comes from the cache, so it is whatever the last command 9, 53 or 54
                // reply left. Read the unit before writing a trim point.
                list.Add(this._iSensor_Unit_01.Value);
                list.AddRange(bytes);
                return this.SendCommand(82, list.ToArray());
            }
            else if (sensorNo == 2)
            {
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                List<byte> list = new List<byte>();
                list.Add(0x04);
                list.Add(0x02);
                list.Add(this._iSensor_Unit_02.Value);
                list.AddRange(bytes);
                return this.SendCommand(82, list.ToArray());
            }
            else
                return HartError.NoError;
        }

        /// <summary>
        /// Same layout as the upper trim point, but with point selector 0x01.
        /// </summary>
        HartError WriteSensorLowerTrimPoint(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                List<byte> list = new List<byte>();
                list.Add(0x03);
                list.Add(0x01);
                list.Add(this._iSensor_Unit_01.Value);
                list.AddRange(bytes);
                return this.SendCommand(82, list.ToArray());
            }
            else if (sensorNo == 2)
            {
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                List<byte> list = new List<byte>();
                list.Add(0x04);
                list.Add(0x01);
                list.Add(this._iSensor_Unit_02.Value);
                list.AddRange(bytes);
                return this.SendCommand(82, list.ToArray());
            }
            else
                return HartError.NoError;
        }

        /// <summary>
        /// Command 83 with sensor code 0x03 or 0x04. Other numbers send nothing.
        /// </summary>
        HartError ResetSensorTrim(int sensorNo)
        {
            if (sensorNo == 1)
                return this.SendCommand(83, 0x03);
            else if (sensorNo == 2)
                return this.SendCommand(83, 0x04);
            else
                return HartError.NoError;
        }

        /// <summary>
        /// The trim-limit values are marked Updating before the send; the command 81 parser fills
        /// them.
        /// </summary>
        HartError ReadSensorTrimLimit(int sensorNo)
        {
            if (sensorNo == 1)
            {
                this._iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Updating;
                this._iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Updating;
                return this.SendCommand(81, 0x03);
            }
            else if (sensorNo == 2)
            {
                this._iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Updating;
                this._iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Updating;
                return this.SendCommand(81, 0x04);
            }
            else
                return HartError.NoError;
        }

        /// <summary>
        /// Classifies a combined code only if supportSensors has it: 0x00-0x08 is TC, 0x10-0x1D is
        /// RTD, 0x20-0x25 and 0x30-0x35 are POT, 0x40-0x45 is MV. Anything else gives Other. That
        /// includes 0x50, which is listed as Disabled but falls in no range, and unlisted codes
        /// such as 0x09.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            if (supportSensors.ContainsKey(sensorType))
            {
                if (sensorType >= 0x00 && sensorType <= 0x08)
                {
                    return SensorClass.TC;
                }
                else if (sensorType >= 0x10 && sensorType <= 0x1D)
                {
                    return SensorClass.RTD;
                }
                else if ((sensorType >= 0x20 && sensorType <= 0x25) || (sensorType >= 0x30 && sensorType <= 0x35))
                {
                    return SensorClass.POT;
                }
                else if (sensorType >= 0x40 && sensorType <= 0x45)
                {
                    return SensorClass.MV;
                }
            }

            return SensorClass.Other;
        }

        /// <summary>
        /// Uses this device's table first and defers to the base class for codes it lacks.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            else
                return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// Returns the field itself for either sensor number. A caller that edits the dictionary
        /// changes this device's names.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return this.supportSensors;
        }

        /// <summary>
        /// Indexes supportWires1 directly, so a value other than 0, 1 or 2 throws
        /// KeyNotFoundException.
        /// </summary>
        public override string GetWiresName(byte value)
        {
            return this.supportWires1[value];
        }

        public override Dictionary<byte, string> GetWiresNames()
        {
            return this.supportWires1;
        }
        /// <summary>
        /// Uses the cached model type without checking its status, so ModelType should be read
        /// first. Models 0x3B and 0x3C get two-wire and three-wire; all others get two-wire only.
        /// </summary>
        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            if (this._iModelType.Value == 0X3C || this._iModelType.Value == 0X3B)
            {
                return this.supportWires2More;
            }
            else
            {
                return this.supportWires2;
            }
        }

        /// <summary>
        /// Builds a new one-entry dictionary on each call, so callers do not share it.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> D2Wire = new Dictionary<byte, string>();
            D2Wire.Add(0, "2Wire");

            return D2Wire;
        }

        /// <summary>
        /// Values 0 and 1 are answered from CJCTypesDic; other values go to the base class.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (this.CJCTypesDic.ContainsKey(value))
            {
                return this.CJCTypesDic[value];
            }
            else
            {
                return base.GetCJCTypeName(sensorNo, value);
            }
        }

        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return this.CJCTypesDic;
        }

        /// <summary>
        /// Values 0 to 3 are answered from supportStatus; other values go to the base class.
        /// </summary>
        public override string GetSensorStatusName(byte value)
        {
            if (this.supportStatus.ContainsKey(value))
            {
                return this.supportStatus[value];
            }
            else
            {
                return base.GetSensorStatusName(value);
            }
        }
        #endregion

        /// <summary>
        /// 根据type获取XmasFormulae中的温度变送模型
        /// </summary>
        public override TemperatureSensor GetTransferSensor(String sensorType)
        {
            // Only the exact strings SensorType01 and SensorType02 select a sensor. Any other
            // string leaves sensorValue null and the result null.
            TemperatureSensor tempSensor =null;
            byte? sensorValue=null;
            if (sensorType == "SensorType01")
            {
                // Reading the property sends command 130, so the mapping below works on a freshly
                // read type code.
                sensorValue = this.SensorType01;
            }
            else if (sensorType == "SensorType02")
            {
                sensorValue = this.SensorType02;
            }
            
            // Codes without a case, including the potentiometer, ohm and millivolt groups, leave
            // tempSensor null. Example: 0x15 maps to Pt1000_385.
            if (sensorValue != null)
                switch ((byte)sensorValue)
                {
                   
                    case (byte)0x00:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.J;
                        break;
                    case (byte)0x01:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.K;
                        break;
                    case (byte)0x02:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.E;
                        break;
                    case (byte)0x03:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.T;
                        break;
                    case (byte)0x04:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.R;
                        break;
                    case (byte)0x05:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.S;
                        break;
                    case (byte)0x06:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.B;
                        break;
                    case (byte)0x07:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.N;
                        break;
                    case (byte)0x08:
                        tempSensor = SelreFen.Formulae.Temperature.TCS.TC.C;
                        break;
                    case (byte)0x10:
                       tempSensor= SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;
                        break;
                    case (byte)0x11:
                        tempSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt200_385;
                        break;                   
                    case (byte)0x13:
                        tempSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt400_385;
                        break;
                    case (byte)0x14:
                        tempSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt500_385;
                        break;
                    case (byte)0x15:
                        tempSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt1000_385;
                        break;
                    case (byte)0x1B:
                        tempSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_3916;
                        break;
                    case (byte)0x1C:
                        tempSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Ni120_672;
                        break;
                    case (byte)0x1D:
                        tempSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Cu10_427;
                        break;
                }

            // TransferSensor is assigned on every call, so an unmatched code clears it to null.
            this.TransferSensor = tempSensor;
            return tempSensor;
        }

        /// <summary>
        /// Returns the field itself, so every caller shares one list instance.
        /// </summary>
        public override List<string> GetOnceParams()
        {
            return this.onceParams;
        }


        /// <summary>
        /// Reads the lower trim limit first and the upper limit only if the lower one succeeded. It
        /// returns true only when both were read and parsed. For any value not read, lrv or urv
        /// stays NaN and its text entry stays empty.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            urv = lrv = float.NaN;
            trimInfo = null;

            bool trimable = false;
            string urvStr = string.Empty;
            string lrvStr = string.Empty;

            trimInfo = null;
            // Builds names matching the trim-limit property names, e.g. SensorTrimLowerLimit02 for
            // sensor 2; sensorTrimUpperLimitStrStr holds the lower-limit name. Sensor numbers
            // other than 1 or 2 keep the names without a suffix.
            string sensorTrimUpperLimitStr = "SensorTrimUpperLimit", sensorTrimUpperLimitStrStr = "SensorTrimLowerLimit";
            HartError hErr = HartError.NoError;

            switch (sensorNo)
            {
                case 1:
                    {
                        sensorTrimUpperLimitStr += "01";
                        sensorTrimUpperLimitStrStr += "01";

                        sensorNo = 1;
                    }
                    break;
                case 2:
                    {
                        sensorTrimUpperLimitStr += "02";
                        sensorTrimUpperLimitStrStr += "02";

                        sensorNo = 2;
                    }
                    break;
            }

            // If either parameter is missing from ParamList, nothing is sent and the method
            // returns false with NaN limits.
            Param urvParam = Param.Find(this.ParamList, sensorTrimUpperLimitStr);
            Param lrvParam = Param.Find(this.ParamList, sensorTrimUpperLimitStrStr);
            if (urvParam != null && lrvParam != null)
            {
                if (lrvParam.ReadCommand != null)
                {
                    // The parameter's ReadCommand is sent with no data. Its value is then taken
                    // from the parameter's text form.
                    hErr = this.SendCommand(lrvParam.ReadCommand, (byte[])null);
                    if (hErr.IsNoError && lrvParam.IsGood)
                    {
                        lrvStr = lrvParam.ToString().Trim();
                        // float.Parse uses the current culture and throws FormatException on text
                        // it cannot read.
                        lrv = float.Parse(lrvStr);
                        trimable = true;
                    }
                }

                if (trimable)
                {
                    if (urvParam.ReadCommand != null)
                    {
                        hErr = this.SendCommand(urvParam.ReadCommand, (byte[])null);
                        if (hErr.IsNoError && urvParam.IsGood)
                        {
                            urvStr = urvParam.ToString().Trim();
                            urv = float.Parse(urvStr);
                            trimable = true;
                        }
                        else
                        {
                            trimable = false;
                        }
                    }
                    else
                    {
                        trimable = false;
                    }
                }
            }

            // Only the error from the last send is checked. Anything other than NoError or a
            // warning throws HartException, even after the lower limit was read.
            if (!(hErr.IsNoError || hErr.IsWarning))
            {
                throw new HartException(hErr);
            }


            // On a normal return, trimInfo holds two entries: the upper-limit text first, then the
            // lower-limit text.
            string[] t = new string[2];
            t[0] = urvStr;
            t[1] = lrvStr;
            trimInfo = t;

            return trimable;
        }
    }
}

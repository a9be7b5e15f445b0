/*
 * Drives a two-channel HART temperature transmitter. Public properties become request frames sent
 * through SendCommand, and the parsers registered in the constructor unpack the replies into
 * HValueStatus caches, one per value per channel. Before each request the affected caches are
 * marked Busy, and a parser marks them Good when the reply's first byte names channel 0x00 (sensor
 * 1) or 0x01 (sensor 2). Some getters query the device on every call, others only when their cache
 * is not Good, and write paths fill out each frame with cached companion values such as wire code,
 * bias and units. Lookup tables give names for sensor, wiring and CJC codes, and GetSensorClass
 * turns sensor type codes into classes that decide which wiring, offset and CJC options apply.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.Common;
using System.Collections.Generic;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Extends the base transmitter with its own reply handling for commands 33, 54, 190, 191, 195,
    /// 198, 199, 202 and 203. It also adds per-channel bias and input/output unit caches, which
    /// only the 202/203 exchange fills.
    /// </summary>
    public class VDD_001A_0B : HartTemperatureTransmitterDevice
    {
        #region Define Variable

        /// <summary>
        /// Bias caches for channels 1 and 2, filled from the float at byte 5 of a 202 or 203 reply.
        /// Every 203 write sends the cached bias back unchanged in its bias slot, so an offset
        /// write keeps the bias last read from the device.
        /// </summary>
        protected HValueStatus<float> _iSensor_Bias_01;
        protected HValueStatus<float> _iSensor_Bias_02;
        /// <summary>
        /// Input unit byte per channel, taken from byte 9 of the 202/203 reply and echoed at the
        /// same position in each 203 request.
        /// </summary>
        protected HValueStatus<byte> _iSensor_Input_Unit_01;
        protected HValueStatus<byte> _iSensor_Input_Unit_02;
        /// <summary>
        /// Output unit byte per channel, from byte 10 of the 202/203 reply. GetCJCTypeNames checks
        /// channel 1's value when choosing the CJC list for sensor 2.
        /// </summary>
        protected HValueStatus<byte> _iSensor_Output_Unit_01;
        protected HValueStatus<byte> _iSensor_Output_Unit_02;

        /// <summary>
        /// Sensor type codes keyed by the byte that command 190/195 replies carry. GetSensorName,
        /// GetSensorNames and GetSensorClass all consult this one table. A code missing here gets
        /// its name from the base class and always classifies as None.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>()
        {
            {0x01, "0...500 Ohm"},
            {0x02, "0...5000 Ohm"},
            {0x03, "Cal. van Dusen 1"},
            {0x0B, "Pt50 (IEC751)"},
            {0x0C, "Pt100 (IEC751)"},
            {0x0D, "Pt200 (IEC751)"},
            {0x0E, "Pt500 (IEC751)"},
            {0x0F, "Pt1000 (IEC751)"},
            {0x15, "Pt50 (JIS1604)"},
            {0x16, "Pt100 (JIS1604)"},
            {0x1F, "Pt50 (MIL24388)"},
            {0x20, "Pt100 (MIL24388)"},
            {0x21, "Pt200 (MIL24388)"},
            {0x23, "Pt1000 (MIL24388)"},
            {0x47, "Ni50 (DIN43760)"},
            {0x48, "Ni100 (DIN43760)"},
            {0x49, "Ni120 (DIN43760)"},
            {0x4A, "Ni1000 (DIN43760)"},
            {0x51, "Cu10 a=4270"},
            {0x52, "Cu100 a=4270"},
            {0x64, "Pt10 (IEC751)"},
            {0x67, "Pt10 (JIS1604)"},
            {0x6A, "Pt10 (MIL24388)"},
            {0x81, "-125.. 125 mV"},
            {0x82, "-125.. 1200 mV"},
            {0x83, "TC Type B (IEC584)"},
            {0x84, "TC Type C (ASTME988)"},
            {0x85, "TC Type D (ASTME988)"},
            {0x86, "TC Type E (IEC584)"},
            {0x88, "TC Type J (IEC584)"},
            {0x89, "TC Type K (IEC584)"},
            {0x8A, "TC Type N (IEC584)"},
            {0x8B, "TC Type R (IEC584)"},
            {0x8C, "TC Type S (IEC584)"},
            {0x8D, "TC Type T (IEC584)"},
            {0x8E, "TC Type L (DIN43710)"},
            {0x8F, "TC Type U (DIN43710)"},
            {0xF0, "Cal. van Dusen 2"},
            {0xF1, "Cal. van Dusen 3"},
            {0xF2, "Cal. van Dusen 4"},
            {0xF3, "Cal. van Dusen 5"},
            {0xF4, "Fixpoint-Table1"},
            {0xF5, "Fixpoint-Table2"},
            {0xF6, "Fixpoint-Table3"},
            {0xF7, "Fixpoint-Table4"},
            {0xF8, "Fixpoint-Table5"},
            {0xFB, "Off"}
        };

        /// <summary>
        /// Wiring codes for sensor 1, used by GetWiresNames, GetWiresName and Get2WireName; each
        /// key equals the wire count shown in its name.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        {
            {0x02, "2Wire"},
            {0x03, "3Wire"},
            {0x04, "4Wire"}
        };

        /// <summary>
        /// Reduced wiring set returned for sensor 2 by GetSensor02WiresNames, with no four-wire
        /// entry.
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string>()
        {
            {0x02, "2Wire"},
            {0x03, "3Wire"}
        };

        /// <summary>
        /// CJC choices without the External entry. They are used for sensor 1, and for sensor 2
        /// whenever GetCJCTypeNames does not find the conditions for External.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>()
        {
            {0x01, "Internal"},
            {0x03, "Fixed"},
            {0xFB, "None"}
        };

        /// <summary>
        /// Full CJC list including External (0x02). GetCJCTypeName uses it for sensor 2, and
        /// GetCJCTypeNames returns it only under the sensor 1 conditions it checks.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes02 = new Dictionary<byte, string>()
        {
            {0x01, "Internal"},
            {0x02, "External"},
            {0x03, "Fixed"},
            {0xFB, "None"}
        };

        #endregion

        #region Construct

        /// <summary>
        /// Registers this device's reply parsers under the same command numbers that the private
        /// read and write methods pass to SendCommand. Assigning by index replaces whatever handler
        /// sat at that number before.
        /// </summary>
        public VDD_001A_0B(Hart hart, UniqueIdentifier uniqIdentifier)
                : base(hart, uniqIdentifier)
        {
            TemperatureSensorsCommandParsers[33] = new CommandParserHandler(Command33_ParseData); // Read Sensor Value And Unit
            // The 190 and 195 parsers share one layout, as do 202 and 203, so a write reply
            // refreshes the same caches as the matching read reply.
            TemperatureSensorsCommandParsers[190] = new CommandParserHandler(Command190_ParseData);
            TemperatureSensorsCommandParsers[195] = new CommandParserHandler(Command195_ParseData);
            TemperatureSensorsCommandParsers[54] = new CommandParserHandler(Command54_ParseData); // Read Sensor Info
            TemperatureSensorsCommandParsers[202] = new CommandParserHandler(Command202_ParseData);
            TemperatureSensorsCommandParsers[203] = new CommandParserHandler(Command203_ParseData);
            TemperatureSensorsCommandParsers[191] = new CommandParserHandler(Command191_ParseData);
            TemperatureSensorsCommandParsers[198] = new CommandParserHandler(Command198_ParseData);
            TemperatureSensorsCommandParsers[199] = new CommandParserHandler(Command199_ParseData);
        }

        #endregion

        #region Command Parsers

        /// <summary>
        /// One reply carries both channels. Byte 1 is the sensor 1 unit, with its float value
        /// starting at byte 2; byte 7 is the sensor 2 unit, with its value starting at byte 8.
        /// Bytes 0 and 6 are not read. The only guard is a non-empty data block, and NoError is
        /// returned whatever the content.
        /// </summary>
        private HartError Command33_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // The same unit caches are written by the command 54 parser, so whichever of the
                // two replies arrived last decides the cached unit.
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
        /// Reads the channel from byte 0. For 0x00 or 0x01 it stores byte 1 as that channel's
        /// sensor type and byte 2 as its wire code, and marks both Good. Any other channel byte
        /// leaves every cache untouched, including a Busy status set before the request, yet
        /// NoError is still returned.
        /// </summary>
        private HartError Command190_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte channel = rcvFrame.Data[0];

                if (0x00 == channel) // Channel 1
                {
                    _iSensor_Type_01.Value = rcvFrame.Data[1];
                    _iSensor_Type_01.Status = HValueStatus.Good;

                    _iWire_01.Value = rcvFrame.Data[2];
                    _iWire_01.Status = HValueStatus.Good;
                }
                else if (0x01 == channel) // Channel 2
                {
                    _iSensor_Type_02.Value = rcvFrame.Data[1];
                    _iSensor_Type_02.Status = HValueStatus.Good;

                    _iWire_02.Value = rcvFrame.Data[2];
                    _iWire_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Same layout as the 190 reply, so after a write the cached type and wire come from the
        /// reply bytes, not from the arguments passed to WriteSensorTypeAndWires.
        /// </summary>
        private HartError Command195_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte channel = rcvFrame.Data[0];

                if (0x00 == channel) // Channel 1
                {
                    _iSensor_Type_01.Value = rcvFrame.Data[1];
                    _iSensor_Type_01.Status = HValueStatus.Good;

                    _iWire_01.Value = rcvFrame.Data[2];
                    _iWire_01.Status = HValueStatus.Good;
                }
                else if (0x01 == channel) // Channel 2
                {
                    _iSensor_Type_02.Value = rcvFrame.Data[1];
                    _iSensor_Type_02.Status = HValueStatus.Good;

                    _iWire_02.Value = rcvFrame.Data[2];
                    _iWire_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Per-channel sensor info. Byte 4 is the unit, followed by floats starting at bytes 5
        /// (upper limit), 9 (lower limit), 13 (damping) and 17 (minimum span). Bytes 1 to 3 are
        /// skipped.
        /// </summary>
        private HartError Command54_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte channel = rcvFrame.Data[0];

                if (0x00 == channel) // Channel 1
                {
                    _iSensor_Unit_01.Value = rcvFrame.Data[4];
                    _iSensor_Unit_01.Status = HValueStatus.Good;

                    _iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Upper_Limit_01.Status = HValueStatus.Good;

                    _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                    _iSensor_Lower_Limit_01.Status = HValueStatus.Good;

                    _iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 13);
                    _iSensor_Damping_01.Status = HValueStatus.Good;

                    _iSensor_Min_Span_01.Value = Hart.BytesToFloat(rcvFrame.Data, 17);
                    _iSensor_Min_Span_01.Status = HValueStatus.Good;
                }
                else if (0x01 == channel) // Channel 2
                {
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
        /// For the named channel, stores the offset float from byte 1, the bias float from byte 5,
        /// the input unit at byte 9 and the output unit at byte 10. These are the positions where
        /// WriteSensor2WireOffset packs the same fields in its 11-byte request.
        /// </summary>
        private HartError Command202_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int channel = rcvFrame.Data[0];

                if (0x00 == channel) //  Channel 1
                {
                    _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;

                    _iSensor_Bias_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Bias_01.Status = HValueStatus.Good;

                    _iSensor_Input_Unit_01.Value = rcvFrame.Data[9];
                    _iSensor_Input_Unit_01.Status = HValueStatus.Good;

                    _iSensor_Output_Unit_01.Value = rcvFrame.Data[10];
                    _iSensor_Output_Unit_01.Status = HValueStatus.Good;
                }
                else if (0x01 == channel) // Channel 2
                {
                    _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;

                    _iSensor_Bias_02.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Bias_02.Status = HValueStatus.Good;

                    _iSensor_Input_Unit_02.Value = rcvFrame.Data[9];
                    _iSensor_Input_Unit_02.Status = HValueStatus.Good;

                    _iSensor_Output_Unit_02.Value = rcvFrame.Data[10];
                    _iSensor_Output_Unit_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Identical to the 202 parser, so after an offset write all four caches for the channel
        /// hold the reply's values and turn Good together.
        /// </summary>
        private HartError Command203_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int channel = rcvFrame.Data[0];

                if (0x00 == channel) //  Channel 1
                {
                    _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;

                    _iSensor_Bias_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Bias_01.Status = HValueStatus.Good;

                    _iSensor_Input_Unit_01.Value = rcvFrame.Data[9];
                    _iSensor_Input_Unit_01.Status = HValueStatus.Good;

                    _iSensor_Output_Unit_01.Value = rcvFrame.Data[10];
                    _iSensor_Output_Unit_01.Status = HValueStatus.Good;
                }
                else if (0x01 == channel) // Channel 2
                {
                    _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;

                    _iSensor_Bias_02.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Bias_02.Status = HValueStatus.Good;

                    _iSensor_Input_Unit_02.Value = rcvFrame.Data[9];
                    _iSensor_Input_Unit_02.Status = HValueStatus.Good;

                    _iSensor_Output_Unit_02.Value = rcvFrame.Data[10];
                    _iSensor_Output_Unit_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// CJC reply. Byte 2 is the CJC type, byte 3 its unit, and the float starting at byte 4 the
        /// fixed value; byte 1 is not read. All three caches for the channel become Good together.
        /// </summary>
        private HartError Command191_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int channel = rcvFrame.Data[0];

                if (0x00 == channel) // Channel 1
                {
                    _iCJC_Type_01.Value = rcvFrame.Data[2];
                    _iCJC_Type_01.Status = HValueStatus.Good;

                    _iCJC_Unit_01.Value = rcvFrame.Data[3];
                    _iCJC_Unit_01.Status = HValueStatus.Good;

                    _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                    _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                }
                else if (0x01 == channel) // Channel 2
                {
                    _iCJC_Type_02.Value = rcvFrame.Data[2];
                    _iCJC_Type_02.Status = HValueStatus.Good;

                    _iCJC_Unit_02.Value = rcvFrame.Data[3];
                    _iCJC_Unit_02.Status = HValueStatus.Good;

                    _iCJC_Fixed_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                    _iCJC_Fixed_Value_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// The CJC type write reply carries only the type, at byte 1, so only the type cache is
        /// refreshed. The unit and fixed value caches keep whatever status they had.
        /// </summary>
        private HartError Command198_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int channel = rcvFrame.Data[0];

                if (0x00 == channel) // Channel 1
                {
                    _iCJC_Type_01.Value = rcvFrame.Data[1];
                    _iCJC_Type_01.Status = HValueStatus.Good;
                }
                else if (0x01 == channel) // Channel 2
                {
                    _iCJC_Type_02.Value = rcvFrame.Data[1];
                    _iCJC_Type_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Reply to a fixed-value write. Byte 1 is the unit and the float starting at byte 2 is the
        /// value, the same positions WriteCJCValue uses in its request.
        /// </summary>
        private HartError Command199_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int channel = rcvFrame.Data[0];

                if (0x00 == channel) // Channel 1
                {
                    _iCJC_Unit_01.Value = rcvFrame.Data[1];
                    _iCJC_Unit_01.Status = HValueStatus.Good;

                    _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                    _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                }
                else if (0x01 == channel) // Channel 2
                {
                    _iCJC_Unit_02.Value = rcvFrame.Data[1];
                    _iCJC_Unit_02.Status = HValueStatus.Good;

                    _iCJC_Fixed_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                    _iCJC_Fixed_Value_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Marks the value and unit caches of both channels Busy and sends command 33 with the
        /// bytes 0x00 and 0x01. Its reply fills both channels, so reading any one sensor value or
        /// unit refreshes all four caches.
        /// </summary>
        private HartError ReadSensorsValueAndUnit()
        {
            _iSensor_Value_01.Status = HValueStatus.Busy;
            _iSensor_Unit_01.Status = HValueStatus.Busy;

            _iSensor_Value_02.Status = HValueStatus.Busy;
            _iSensor_Unit_02.Status = HValueStatus.Busy;

            byte[] data = { 0x00, 0x01 };
            return SendCommand(33, data);
        }

        /// <summary>
        /// Maps sensor 1 to channel 0x00 and sensor 2 to 0x01, marks that channel's type and wire
        /// caches Busy, and sends command 190. Any other number sends 0xFA as the channel without
        /// marking anything Busy. If the reply's first byte is then neither 0x00 nor 0x01, no cache
        /// changes.
        /// </summary>
        private HartError ReadSensorTypeAndWires(int sensorNo)
        {
            byte channel = 0x00;
            if (1 == sensorNo)
            {
                channel = 0x00;

                _iSensor_Type_01.Status = HValueStatus.Busy;
                _iWire_01.Status = HValueStatus.Busy;
            }
            else if (2 == sensorNo)
            {
                channel = 0x01;

                _iSensor_Type_02.Status = HValueStatus.Busy;
                _iWire_02.Status = HValueStatus.Busy;
            }
            else
            {
                channel = 0xFA;
            }

            byte[] data = { channel };
            return SendCommand(190, data);
        }

        /// <summary>
        /// Builds the three-byte request (channel, type, wire) for command 195 after marking the
        /// channel's type and wire caches Busy. Both fields are always sent, so a setter that
        /// changes one of them must supply the other from the cache. Channel selection follows
        /// ReadSensorTypeAndWires, including 0xFA for an unknown sensor number.
        /// </summary>
        private HartError WriteSensorTypeAndWires(int sensorNo, byte type, byte wire)
        {
            byte channel = 0x00;
            HartError ret;
            if (1 == sensorNo)
            {
                channel = 0x00;

                _iSensor_Type_01.Status = HValueStatus.Busy;
                _iWire_01.Status = HValueStatus.Busy;
            }
            else if (2 == sensorNo)
            {
                channel = 0x01;

                _iSensor_Type_02.Status = HValueStatus.Busy;
                _iWire_02.Status = HValueStatus.Busy;
            }
            else
            {
                channel = 0xFA;
            }

            byte[] data = { channel, type, wire };
            ret =  SendCommand(195, data);

            return ret;
        }

        /// <summary>
        /// Marks the six info caches of one channel Busy, then sends command 54 with the channel
        /// byte. Unlike ReadSensorTypeAndWires, a sensor number other than 1 or 2 sends nothing and
        /// returns NoError.
        /// </summary>
        private HartError ReadSensorInfo(int sensorNo)
        {
            if (1 == sensorNo)
            {
                _iSensor_Unit_01.Status = HValueStatus.Busy;
                _iSensor_SN_01.Status = HValueStatus.Busy;
                _iSensor_Lower_Limit_01.Status = HValueStatus.Busy;
                _iSensor_Upper_Limit_01.Status = HValueStatus.Busy;
                _iSensor_Min_Span_01.Status = HValueStatus.Busy;
                _iSensor_Damping_01.Status = HValueStatus.Busy;

                byte[] data = { 0x00 };
                return SendCommand(54, data);

            }
            else if (2 == sensorNo)
            {
                _iSensor_Unit_02.Status = HValueStatus.Busy;
                _iSensor_SN_02.Status = HValueStatus.Busy;
                _iSensor_Lower_Limit_02.Status = HValueStatus.Busy;
                _iSensor_Upper_Limit_02.Status = HValueStatus.Busy;
                _iSensor_Min_Span_02.Status = HValueStatus.Busy;
                _iSensor_Damping_02.Status = HValueStatus.Busy;

                byte[] data = { 0x01 };
                return SendCommand(54, data);
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Sends command 202 for one channel after marking offset, bias, input unit and output unit
        /// Busy, since the reply refills all four. Other sensor numbers send nothing and return
        /// NoError.
        /// </summary>
        private HartError ReadSensor2WireOffset(int sensorNo)
        {
            byte channel;
            if (1 == sensorNo)
            {
                channel = 0x00;

                _iSensor_2Wire_Offset_01.Status = HValueStatus.Busy;
                _iSensor_Bias_01.Status = HValueStatus.Busy;
                _iSensor_Input_Unit_01.Status = HValueStatus.Busy;
                _iSensor_Output_Unit_01.Status = HValueStatus.Busy;

                byte[] data = { channel };
                return SendCommand(202, data);

            }
            else if (2 == sensorNo)
            {
                channel = 0x01;

                _iSensor_2Wire_Offset_02.Status = HValueStatus.Busy;
                _iSensor_Bias_02.Status = HValueStatus.Busy;
                _iSensor_Input_Unit_02.Status = HValueStatus.Busy;
                _iSensor_Output_Unit_02.Status = HValueStatus.Busy;

                byte[] data = { channel };
                return SendCommand(202, data);
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command 203 rewrites offset, bias and both units in one frame. The method therefore
        /// first checks that the cached bias and units are Good, reading them with command 202 when
        /// any is not, and sends them back beside the new offset. If that refresh fails, its error
        /// is reported under the offset property's name and the write still goes out with whatever
        /// the caches hold.
        /// </summary>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            if (1 == sensorNo)
            {
                if (!_iSensor_Bias_01.IsGood || !_iSensor_Input_Unit_01.IsGood || !_iSensor_Output_Unit_01.IsGood)
                {
                    HartError result = ReadSensor2WireOffset(1);
                    ManagerPropertyHartError("Sensor2WireOffset01", result);
                }

                // BitConverter returns the host's byte order; reversing puts a little-endian
                // host's output most-significant byte first. For 1.0f, such a host yields 00 00 80
                // 3F, and the frame carries 3F 80 00 00.
                byte[] values = System.BitConverter.GetBytes(value);
                System.Array.Reverse(values);

                byte[] bias = System.BitConverter.GetBytes(_iSensor_Bias_01.Value);
                System.Array.Reverse(bias);

                // Sensor 1 frame: 0x00, four offset bytes, four bias bytes, input unit, output
                // unit, 11 bytes in all, matching the positions the 202/203 parser reads.
                List<byte> data = new List<byte>();
                data.Add(0x00);
                data.AddRange(values);
                data.AddRange(bias);
                data.Add(_iSensor_Input_Unit_01.Value);
                data.Add(_iSensor_Output_Unit_01.Value);

                // Busy is set only after the cached bias and units have been copied into the
                // frame. The 203 reply then turns all four caches Good again.
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Busy;
                _iSensor_Bias_01.Status = HValueStatus.Busy;
                _iSensor_Input_Unit_01.Status = HValueStatus.Busy;
                _iSensor_Output_Unit_01.Status = HValueStatus.Busy;

                return SendCommand(203, data.ToArray());

            }
            else if (2 == sensorNo)
            {
                // Channel 2 mirrors channel 1, using channel byte 0x01 and the _02 caches for both
                // the refresh check and the frame.
                if (!_iSensor_Bias_02.IsGood || !_iSensor_Input_Unit_02.IsGood || !_iSensor_Output_Unit_02.IsGood)
                {
                    HartError result = ReadSensor2WireOffset(2);
                    ManagerPropertyHartError("Sensor2WireOffset02", result);
                }

                byte[] values = System.BitConverter.GetBytes(value);
                System.Array.Reverse(values);

                byte[] bias = System.BitConverter.GetBytes(_iSensor_Bias_02.Value);
                System.Array.Reverse(bias);

                List<byte> data = new List<byte>();
                data.Add(0x01);
                data.AddRange(values);
                data.AddRange(bias);
                data.Add(_iSensor_Input_Unit_02.Value);
                data.Add(_iSensor_Output_Unit_02.Value);

                _iSensor_2Wire_Offset_02.Status = HValueStatus.Busy;
                _iSensor_Bias_02.Status = HValueStatus.Busy;
                _iSensor_Input_Unit_02.Status = HValueStatus.Busy;
                _iSensor_Output_Unit_02.Status = HValueStatus.Busy;

                return SendCommand(203, data.ToArray());
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Marks one channel's CJC type, fixed value and unit caches Busy and sends command 191
        /// with the channel byte. Other sensor numbers send nothing and return NoError.
        /// </summary>
        private HartError ReadCJCInfo(int sensorNo)
        {
            if (1 == sensorNo)
            {
                _iCJC_Type_01.Status = HValueStatus.Busy;
                _iCJC_Fixed_Value_01.Status = HValueStatus.Busy;
                _iCJC_Unit_01.Status = HValueStatus.Busy;

                byte[] data = { 0x00 };
                return SendCommand(191, data);

            }
            else if (2 == sensorNo)
            {
                _iCJC_Type_02.Status = HValueStatus.Busy;
                _iCJC_Fixed_Value_02.Status = HValueStatus.Busy;
                _iCJC_Unit_02.Status = HValueStatus.Busy;

                byte[] data = { 0x01 };
                return SendCommand(191, data);
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Sends command 198 as the channel byte plus the new type. Only the type cache goes Busy,
        /// matching the 198 parser, which refreshes only the type.
        /// </summary>
        private HartError WriteCJCType(int sensorNo, byte value)
        {
            if (1 == sensorNo)
            {
                _iCJC_Type_01.Status = HValueStatus.Busy;

                byte[] data = { 0x00, value };
                return SendCommand(198, data);
            }
            else if (2 == sensorNo)
            {
                _iCJC_Type_02.Status = HValueStatus.Busy;

                byte[] data = { 0x01, value };
                return SendCommand(198, data);
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command 199 carries channel, unit and fixed value together, so the unit comes from the
        /// CJCUnit01/02 property. That property sends command 191 only when the cached unit is not
        /// Good; otherwise it returns the cached unit, including one set locally through the
        /// property setter. The frame is channel, unit and four value bytes most-significant first,
        /// six bytes in all.
        /// </summary>
        private HartError WriteCJCValue(int sensorNo, float value)
        {
            // This starting value is replaced in both channel branches; for any other sensor
            // number the method returns NoError before the unit is used.
            byte unit = 0xFC;

            if (1 == sensorNo)
            {
                unit = CJCUnit01;

                _iCJC_Unit_01.Status = HValueStatus.Busy;
                _iCJC_Fixed_Value_01.Status = HValueStatus.Busy;

                byte[] values = System.BitConverter.GetBytes(value);
                System.Array.Reverse(values);

                List<byte> data = new List<byte>();
                data.Add(0x00);
                data.Add(unit);
                data.AddRange(values);

                return SendCommand(199, data.ToArray());

            }
            else if (2 == sensorNo)
            {
                unit = CJCUnit02;

                _iCJC_Unit_02.Status = HValueStatus.Busy;
                _iCJC_Fixed_Value_02.Status = HValueStatus.Busy;

                byte[] values = System.BitConverter.GetBytes(value);
                System.Array.Reverse(values);

                List<byte> data = new List<byte>();
                data.Add(0x01);
                data.Add(unit);
                data.AddRange(values);

                return SendCommand(199, data.ToArray());
            }

            return HartError.NoError;
        }

        #endregion

        #region Protected Methods

        /// <param name="sensorType">Sensor type code</param>
        /// <returns>Return sensor class</returns>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Codes absent from supportSensors go straight to None. Inside the table, 0x01 and
            // 0x02 are Resistance, 0x81 and 0x82 Voltage, 0x83 to 0x86 and 0x88 to 0x8F
            // Thermocouple, and the listed Pt, Ni and Cu codes plus 0x03 are RTD. The 0xF0 to 0xF8
            // entries and 0xFB fall through to None. Example: 0x89 falls in the 0x88 to 0x8F range
            // and returns Thermocouple, while 0x87 is not in the table and returns None before any
            // range test.
            if (supportSensors.ContainsKey(sensorType))
            {
                if ((0x01 == sensorType) || (0x02 == sensorType))
                    return SensorClass.Resistance;

                else if ((0x81 == sensorType) || (0x82 == sensorType))
                    return SensorClass.Voltage;

                else if ((0x83 <= sensorType) && (0x86 >= sensorType)
                    || (0x88 <= sensorType) && (0x8F >= sensorType))
                    return SensorClass.Thermocouple;

                else if ((0x0B == sensorType) || (0x0C == sensorType) || (0x0D == sensorType) ||
                        (0x0E == sensorType) || (0x0F == sensorType) || (0x15 == sensorType) ||
                        (0x16 == sensorType) || (0x1F == sensorType) || (0x20 == sensorType) ||
                        (0x21 == sensorType) || (0x23 == sensorType) ||
                        (0x47 <= sensorType) && (0x4A >= sensorType) || (0x51 == sensorType) ||
                        (0x52 == sensorType) || (0x64 == sensorType) || (0x67 == sensorType) ||
                        (0x6A == sensorType) || (0x03 == sensorType))
                    return SensorClass.RTD;

                else if (0xFB == sensorType)
                    return SensorClass.None;
            }

            return SensorClass.None;
        }

        #endregion

        #region Methods

        #region Sensor Information Methods

        /// <summary>
        /// The sensor number only reaches the base fallback; both sensors are named from the one
        /// table here.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            else
                return base.GetSensorName(sensorNo, value);

        }

        /// <summary>
        /// Get sensor type names
        /// </summary>
        /// <param name="sensorNo">Sensor number, [1, 2]</param>
        /// <returns>Sensor type dictionary, key is code and value is name</returns>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // Returns the table instance itself rather than a copy, so a caller that changes it
            // also changes what GetSensorName and GetSensorClass see. The sensor number is
            // ignored, and both sensors get the same list.
            return supportSensors;
        }

        /// <summary>
        /// Names codes 2, 3 and 4 from the sensor 1 table for either sensor, since no sensor number
        /// is taken. Other codes fall back to the base class.
        /// </summary>
        public override string GetWiresName(byte value)
        {
            if (supportWires1.ContainsKey(value))
                return supportWires1[value];
            else
                return base.GetWiresName(value);
        }

        /// <summary>
        /// Returns the sensor 1 wiring table instance, with 2, 3 and 4 wires.
        /// </summary>
        public override Dictionary<byte, string> GetWiresNames()
        {
            return supportWires1;
        }

        /// <summary>
        /// Returns the two- and three-wire table instance for sensor 2.
        /// </summary>
        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            return supportWires2;
        }

        /// <summary>
        /// Builds a fresh single-entry dictionary on each call, holding only the two-wire code and
        /// its name from supportWires1.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> twowires = new Dictionary<byte, string>();
            twowires.Add(0x02, supportWires1[0x02]);

            return twowires;
        }

        /// <summary>
        /// Sensor 1 looks up the table without External and sensor 2 the full table, so code 0x02
        /// is named here only for sensor 2 and goes to the base class for sensor 1. Any other
        /// sensor number yields an empty string.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (1 == sensorNo)
            {
                if (supportCJCTypes01.ContainsKey(value))
                    return supportCJCTypes01[value];
                else
                    return base.GetCJCTypeName(1, value);
            }
            else if (2 == sensorNo)
            {
                if (supportCJCTypes02.ContainsKey(value))
                    return supportCJCTypes02[value];
                else
                    return base.GetCJCTypeName(2, value);
            }

            return string.Empty;
        }

        /// <summary>
        /// Get CJC type name of specified sensor number
        /// </summary>
        /// <param name="sensorNo">Sensor number</param>
        /// <returns>Dictionary of sensor type name</returns>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // Sensor 2's list depends on sensor 1's cached state and sends no command. Sensor 1's
            // output unit and CJC type caches must both be Good. The External list is then
            // returned if sensor 1 is RTD with output unit 32 to 35, or is a thermocouple whatever
            // its unit. Example: sensor 1 type 0x0C (RTD) with output unit 33 gives
            // supportCJCTypes02; with unit 40 it gives supportCJCTypes01.
            if (1 == sensorNo)
            {
                return supportCJCTypes01;
            }
            else if (2 == sensorNo)
            {
                if (_iSensor_Output_Unit_01.IsGood && _iCJC_Type_01.IsGood)
                {
                    // SensorClassType01 gives None unless sensor 1's type cache is Good, so an
                    // unread type also leads to the list without External.
                    if ((32 <= _iSensor_Output_Unit_01.Value) && (35 >= _iSensor_Output_Unit_01.Value) && (SensorClass.RTD == SensorClassType01)
                        || (SensorClass.Thermocouple == SensorClassType01))
                        return supportCJCTypes02;
                }

                return supportCJCTypes01;
            }

            // Sensor numbers other than 1 or 2 get a new empty dictionary rather than null.
            return new Dictionary<byte, string>();
        }

        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Get value of is second sensor enable
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                // Always true, so callers treat channel 2 as present.
                return true;
            }
        }

        /// <summary>
        /// Get value of first sensor process
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                // Each read sends command 33, refreshing both channels, and passes the result to
                // ManagerPropertyHartError before returning the cached value.
                HartError result = ReadSensorsValueAndUnit();
                ManagerPropertyHartError("SensorValue01", result);
                return _iSensor_Value_01.Value;
            }
        }

        /// <summary>
        /// Get value of second sensor process
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                // Same exchange as SensorValue01, so reading both values in turn sends command 33
                // twice.
                HartError result = ReadSensorsValueAndUnit();
                ManagerPropertyHartError("SensorValue02", result);
                return _iSensor_Value_02.Value;
            }
        }

        public override byte SensorUnit01
        {
            get
            {
                // Always refreshes through command 33, even when a recent command 54 reply has
                // already written this unit cache.
                HartError result = ReadSensorsValueAndUnit();
                ManagerPropertyHartError("SensorUnit01", result);
                return _iSensor_Unit_01.Value;
            }
        }

        public override byte SensorUnit02
        {
            get
            {
                HartError result = ReadSensorsValueAndUnit();
                ManagerPropertyHartError("SensorUnit02", result);
                return _iSensor_Unit_02.Value;
            }
        }

        public override byte SensorType01
        {
            get
            {
                // Always sends command 190, unlike Wires01, which queries only when its cache is
                // not Good.
                HartError result = ReadSensorTypeAndWires(1);
                ManagerPropertyHartError("SensorType01", result);
                return _iSensor_Type_01.Value;
            }

            set
            {
                // Sends the new type together with the cached wire byte, whatever that cache's
                // status. The 195 reply then overwrites both caches.
                HartError result = WriteSensorTypeAndWires(1, value, _iWire_01.Value);
                ManagerPropertyHartError("SensorType01", result, true);
            }
        }

        public override byte SensorType02
        {
            get
            {
                // Sensor 2 counterpart, always sending command 190 on channel 0x01.
                HartError result = ReadSensorTypeAndWires(2);
                ManagerPropertyHartError("SensorType02", result);
                return _iSensor_Type_02.Value;
            }

            set
            {
                // Resends sensor 2's cached wire byte alongside the new type.
                HartError result = WriteSensorTypeAndWires(2, value, _iWire_02.Value);
                ManagerPropertyHartError("SensorType02", result, true);
            }
        }

        public override SensorClass SensorClassType01
        {
            get
            {
                // Derived from the cached type without any device exchange. A type that is not
                // Good, for example still Busy or never read, gives None. The empty protected
                // setter discards assignments, so the class always follows the type cache.
                if (_iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(_iSensor_Type_01.Value);
                }

                return SensorClass.None;
            }
            protected set
            {
            }
        }

        public override SensorClass SensorClassType02
        {
            get
            {
                if (_iSensor_Type_02.IsGood)
                {
                    return GetSensorClass(_iSensor_Type_02.Value);
                }

                return SensorClass.None;
            }
            protected set
            {
            }
        }

        /// <summary>
        /// Get/set sensor 1 wires
        /// </summary>
        /// <example>Code below, get supported wires</example>
        /// <code>d.GetWiresNames();</code>
        public override byte Wires01
        {
            get
            {
                // Sends command 190 only when the wire cache is not Good; that read also refreshes
                // the type cache.
                if (!_iWire_01.IsGood)
                {
                    HartError result = ReadSensorTypeAndWires(1);
                    ManagerPropertyHartError("Wires01", result);
                }

                return _iWire_01.Value;
            }

            set
            {
                // Wire codes above 2 are dropped without sending anything while sensor 1 is a
                // Thermocouple or Voltage type; setting 3 on type 0x89, for example, returns at
                // once. Otherwise the cached type is resent with the new wire code through command
                // 195. With no Good type the class is None, so any wire code goes through.
                if ((2 < value) && ((SensorClass.Thermocouple == SensorClassType01) || (SensorClass.Voltage == SensorClassType01)))
                    return;
                HartError result = WriteSensorTypeAndWires(1, _iSensor_Type_01.Value, value);
                ManagerPropertyHartError("Wires01", result, true);
            }
        }

        /// <summary>
        /// Get/set sensor 2 wires
        /// </summary>
        /// <example>Code below, get supported wires</example>
        /// <code>d.GetWiresNames();</code>
        public override byte Wires02
        {
            get
            {
                if (!_iWire_02.IsGood)
                {
                    HartError result = ReadSensorTypeAndWires(2);
                    ManagerPropertyHartError("Wires02", result);
                }

                return _iWire_02.Value;
            }

            // Same limit as sensor 1, checked against sensor 2's own class.
            set
            {
                // The type resent alongside the wire code comes from sensor 2's cache, so changing
                // sensor 2's wiring leaves its type as last cached.
                if ((2 < value) && ((SensorClass.Thermocouple == SensorClassType02) || (SensorClass.Voltage == SensorClassType02)))
                    return;
                HartError result = WriteSensorTypeAndWires(2, _iSensor_Type_02.Value, value);
                ManagerPropertyHartError("Wires02", result, true);
            }
        }

        /// <summary>
        /// Get value of first sensor lower limit
        /// </summary>
        public override float SensorLowerLimit01
        {
            get
            {
                // Always sends command 54, while the upper limit, minimum span and damping getters
                // query only when their cache is not Good. A lower-limit read therefore refreshes
                // the caches those getters return.
                HartError result = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", result);
                return _iSensor_Lower_Limit_01.Value;
            }
        }

        /// <summary>
        /// Get value of second sensor lower limit
        /// </summary>
        public override float SensorLowerLimit02
        {
            get
            {
                // Sensor 2 counterpart, always sending command 54 on channel 0x01.
                HartError result = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", result);
                return _iSensor_Lower_Limit_02.Value;
            }
        }

        /// <summary>
        /// Get value of first sensor upper limit
        /// </summary>
        public override float SensorUpperLimit01
        {
            get
            {
                // A Good cache from any earlier 54 reply, including one triggered by
                // SensorLowerLimit01, is returned without a device exchange.
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    HartError result = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", result);
                }

                return _iSensor_Upper_Limit_01.Value;
            }
        }

        /// <summary>
        /// Get value of second sensor upper limit
        /// </summary>
        public override float SensorUpperLimit02
        {
            get
            {
                if (!_iSensor_Upper_Limit_02.IsGood)
                {
                    HartError result = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", result);
                }

                return _iSensor_Upper_Limit_02.Value;
            }
        }

        /// <summary>
        /// Get value of first sensor minimum span
        /// </summary>
        public override float SensorMinSpan01
        {
            get
            {
                // Like the upper limit, this getter reads command 54 only when the minimum span
                // cache is not Good.
                if (!_iSensor_Min_Span_01.IsGood)
                {
                    HartError result = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorMinSpan01", result);
                }

                return _iSensor_Min_Span_01.Value;
            }
        }

        /// <summary>
        /// Get value of second sensor minimum span
        /// </summary>
        public override float SensorMinSpan02
        {
            get
            {
                if (!_iSensor_Min_Span_02.IsGood)
                {
                    HartError result = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorMinSpan02", result);
                }

                return _iSensor_Min_Span_02.Value;
            }
        }

        public override float SensorDamping01
        {
            get
            {
                // Damping comes from the float at byte 13 of the 54 reply and is queried only when
                // its cache is not Good.
                if (!_iSensor_Damping_01.IsGood)
                {
                    HartError result = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorDamping01", result);
                }

                return _iSensor_Damping_01.Value;
            }
        }

        public override float SensorDamping02
        {
            get
            {
                if (!_iSensor_Damping_02.IsGood)
                {
                    HartError result = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorDamping02", result);
                }

                return _iSensor_Damping_02.Value;
            }
        }

        /// <summary>
        /// Get/Set value of first sensor two-wire offset
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                // Always sends command 202, which also refreshes the bias and unit caches that the
                // setter later sends back.
                HartError result = ReadSensor2WireOffset(1);
                ManagerPropertyHartError("Sensor2WireOffset01", result);
                return _iSensor_2Wire_Offset_01.Value;
            }

            set
            {
                // May produce two exchanges, 202 and then 203, when the bias or either unit cache
                // is not Good beforehand.
                HartError result = WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", result, true);
            }
        }

        /// <summary>
        /// Get/Set value of second sensor two-wire offset
        /// </summary>
        public override float Sensor2WireOffset02
        {
            get
            {
                // Sensor 2 counterpart, using channel 0x01 for command 202.
                HartError result = ReadSensor2WireOffset(2);
                ManagerPropertyHartError("Sensor2WireOffset02", result);
                return _iSensor_2Wire_Offset_02.Value;
            }

            set
            {
                // Sends the sensor 2 offset with sensor 2's cached bias and units.
                HartError result = WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", result, true);
            }
        }

        /// <summary>
        /// Get/set value of sensor value bias for two-wire offset
        /// </summary>
        public HValueStatus<float> iSensor_Bias_01
        {
            get { return _iSensor_Bias_01; }
            protected set { _iSensor_Bias_01 = value; }
        }

        /// <summary>
        /// Get/set value of sensor value bias for two-wire offset
        /// </summary>
        public HValueStatus<float> iSensor_Bias_02
        {
            get { return _iSensor_Bias_02; }
            protected set { _iSensor_Bias_02 = value; }
        }

        /// <summary>
        /// Get/set value of sensor value input unit for two-wire offset
        /// </summary>
        public HValueStatus<byte> iSensor_Input_Unit_01
        {
            get { return _iSensor_Input_Unit_01; }
            protected set { _iSensor_Input_Unit_01 = value; }
        }

        /// <summary>
        /// Get/set value of sensor value input unit for two-wire offset
        /// </summary>
        public HValueStatus<byte> iSensor_Input_Unit_02
        {
            get { return _iSensor_Input_Unit_02; }
            protected set { _iSensor_Input_Unit_02 = value; }
        }

        /// <summary>
        /// Get/set value of sensor value output unit for two-wire offset
        /// </summary>
        public HValueStatus<byte> iSensor_Output_Unit_01
        {
            get { return _iSensor_Output_Unit_01; }
            protected set { _iSensor_Output_Unit_01 = value; }
        }

        /// <summary>
        /// Get/set value of sensor value output unit for two-wire offset
        /// </summary>
        public HValueStatus<byte> iSensor_Output_Unit_02
        {
            get { return _iSensor_Output_Unit_02; }
            protected set { _iSensor_Output_Unit_02 = value; }
        }

        /// <summary>
        /// Get value of status, if sensor 2 wire is enabled
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // The negated OR is true only when both the type and wire statuses are Good. The
                // offset then applies to RTD or Resistance sensors with wire code 2: type 0x0C
                // with wire 2 gives true, with wire 3 false. Nothing is queried, so before any 190
                // read this returns false.
                if (!(HValueStatus.Good != iSensor_Type_01.Status || HValueStatus.Good != iWire_01.Status))
                {
                    return (SensorClass.RTD == SensorClassType01 || SensorClass.Resistance == SensorClassType01)
                            && 2 == iWire_01.Value;
                }

                return false;
            }
        }

        /// <summary>
        /// Get value of status, if sensor 2 wire is enabled
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                // Same rule for sensor 2, using its own type and wire caches.
                if (!(HValueStatus.Good != iSensor_Type_02.Status || HValueStatus.Good != iWire_02.Status))
                {
                    return (SensorClass.RTD == SensorClassType02 || SensorClass.Resistance == SensorClassType02)
                            && 2 == iWire_02.Value;
                }
                return false;
            }
        }

        /// <summary>
        /// Get value of status, if external CJC fixed value is enabled
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // Requires the same two Good statuses as the offset flag, then is true only for a
                // Thermocouple type with wire code 2, such as 0x89 with wire 2.
                if (!(HValueStatus.Good != iSensor_Type_01.Status || HValueStatus.Good != iWire_01.Status))
                {
                    return (SensorClass.Thermocouple == SensorClassType01) && 2 == iWire_01.Value;
                }

                return false;
            }
        }

        /// <summary>
        /// Get value of status, if external CJC fixed value is enabled
        /// </summary>
        public override bool IsCJCFixedValueEnable02
        {
            get
            {
                // Sensor 2 version, checking its own class and wire code.
                if (!(HValueStatus.Good != iSensor_Type_02.Status || HValueStatus.Good != iWire_02.Status))
                {
                    return (SensorClass.Thermocouple == SensorClassType02) && (2 == iWire_02.Value);
                }

                return false;
            }
        }

        /// <summary>
        /// Get/Set value of CJC type
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                // Always sends command 191, refreshing type, unit and fixed value together.
                HartError result = ReadCJCInfo(1);
                ManagerPropertyHartError("CJCType01", result);
                return _iCJC_Type_01.Value;
            }

            set
            {
                // Only the type travels in command 198; the unit and fixed value caches keep their
                // status.
                HartError result = WriteCJCType(1, value);
                ManagerPropertyHartError("CJCType01", result, true);
            }
        }

        public override byte CJCType02
        {
            get
            {
                // Sensor 2 counterpart, sending command 191 on channel 0x01.
                HartError result = ReadCJCInfo(2);
                ManagerPropertyHartError("CJCType02", result);
                return _iCJC_Type_02.Value;
            }

            set
            {
                // Sends command 198 on channel 0x01 with the new sensor 2 type.
                HartError result = WriteCJCType(2, value);
                ManagerPropertyHartError("CJCType02", result, true);
            }
        }

        /// <summary>
        /// Get/Set value of CJC unit
        /// </summary>
        /// <example>Code below, get supported units</example>
        /// <code>
        /// d.GetUnitDictionary();
        /// </code>
        public override byte CJCUnit01
        {
            get
            {
                // Sends command 191 only when the unit cache is not Good.
                if (!_iCJC_Unit_01.IsGood)
                {
                    HartError result = ReadCJCInfo(1);
                    ManagerPropertyHartError("CJCUnit01", result);
                }

                return _iCJC_Unit_01.Value;
            }

            set
            {
                // Changes only the cached unit and marks it Good, without sending anything. The
                // device receives the unit the next time CJCFixedValue01 is written, because
                // WriteCJCValue takes the unit from here. A CJCType01 read before then sends
                // command 191 and replaces this unit with the one in the reply.
                _iCJC_Unit_01.Value = value;
                _iCJC_Unit_01.Status = HValueStatus.Good;
            }
        }

        public override byte CJCUnit02
        {
            get
            {
                // Sensor 2 unit, read through command 191 only when not Good.
                if (!_iCJC_Unit_02.IsGood)
                {
                    HartError result = ReadCJCInfo(2);
                    ManagerPropertyHartError("CJCUnit02", result);
                }

                return _iCJC_Unit_02.Value;
            }

            set
            {
                // Local-only change for sensor 2, picked up by the next CJCFixedValue02 write.
                _iCJC_Unit_02.Value = value;
                _iCJC_Unit_02.Status = HValueStatus.Good;
            }
        }

        /// <summary>
        /// Get/Set value of CJC value
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                // Sends command 191 only when the fixed value cache is not Good.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError result = ReadCJCInfo(1);
                    ManagerPropertyHartError("CJCFixedValue01", result);
                }

                return _iCJC_Fixed_Value_01.Value;
            }

            set
            {
                // Sends the value with the cached unit in command 199; the reply then sets both
                // unit and value Good from its bytes.
                HartError result = WriteCJCValue(1, value);
                ManagerPropertyHartError("CJCFixedValue01", result, true);
            }
        }

        public override float CJCFixedValue02
        {
            get
            {
                if (!_iCJC_Fixed_Value_02.IsGood)
                {
                    // Sensor 2 fixed value, read through command 191 only when not Good.
                    HartError result = ReadCJCInfo(2);
                    ManagerPropertyHartError("CJCFixedValue02", result);
                }

                return _iCJC_Fixed_Value_02.Value;
            }

            set
            {
                // Sensor 2 write, pairing the value with CJCUnit02 in command 199.
                HartError result = WriteCJCValue(2, value);
                ManagerPropertyHartError("CJCFixedValue02", result, true);
            }
        }

        #endregion
    }
}

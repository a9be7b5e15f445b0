/*
 * Drives a two-sensor HART temperature transmitter by turning property reads and writes into
 * device-specific commands, with results kept in shared cached values that carry a Good or
 * Undefined status. A read helper first marks its cached values Undefined and then sends a read
 * command (185, 174, 190, 191 or 192). The parser registered in the constructor for that command
 * number copies the response bytes into the cached values and marks them Good. Writes go through
 * command 171 with a sensor selector byte (24 for sensor 1, 25 for sensor 2), a parameter byte and
 * the value. Trim writes first switch the trim mode and wait 500 ms, and lookup tables map device
 * codes to names, sensor classes and curve models.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Every sensor-specific property comes in a 01/02 pair that differs only in the selector byte,
    /// cached field and error name, so a change to one sensor's handling normally has to be
    /// mirrored in the other.
    /// </summary>
    public class VDD_0011_11CC : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Device sensor codes and their display names. GetSensorClass checks membership here
        /// first, so a code missing from this table is treated as NoSensor even when it falls
        /// inside one of that method's numeric ranges. GetSensorNames returns this same instance
        /// for both sensors. Keys must stay unique, because a duplicate key in a collection
        /// initializer throws when the object is constructed.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>
                                                          	{
                                                          		{12, "Pt100 IEC"},
                                                          		{13, "Pt200 IEC"},
                                                          		{14, "Pt500 IEC"},
                                                          		{15, "Pt1000 IEC"},
                                                          		{22, "Pt100 JIS"},
                                                          		{72, "Ni100 DIN"},
                                                          		{73, "Ni120 DIN"},
                                                          		{248, "Ni100 GOST"},
                                                          		{249, "Ni120 GOST"},
                                                          		{246, "Type A IEC"},
                                                          		{131, "Type B IEC"},
                                                          		{132, "Type C"},
                                                          		{133, "Type D ASTM"},
                                                          		{134, "Type E"},
                                                          		{136, "Type J"},
                                                          		{137, "Type K"},
                                                          		{138, "Type N"},
                                                          		{139, "Type R"},
                                                          		{140, "Type S"},
                                                          		{141, "Type T"},
                                                          		{142, "Type L DIN"},
                                                          		{148, "Type L GOST"},
                                                          		{143, "Type U"},
                                                          		{241, "Pt50 GOST"},
                                                          		{242, "Pt100 GOST"},
                                                          		{243, "Cu50 GOST"},
                                                          		{105, "Cu100 GOST"},
                                                          		{244, "Cu50 GOST"},
                                                          		{245, "Cu50"},
                                                          		{3, "RTD Cal./v.Dusen"},
                                                          		{240, "RTD Polyn Nickel"},
                                                          		{247, "RTD Polyn Copper"},
                                                          		{1, "10...400 Ohm"},
                                                          		{2, "10...2000 Ohm"},
                                                          		{129, "-20...100 mV"},
                                                          		{251, "No Sensor"}
                                                          	};

        /// <summary>
        /// Wiring choices offered for sensor 1, including 4-wire. GetWiresName and GetWiresNames
        /// also use this table, and Get2WireName takes its 2-wire label from here.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>
        {
            {2, "2Wire"},
            {3, "3Wire"},
            {4, "4Wire"}
        };

        /// <summary>
        /// Wiring choices returned by GetSensor02WiresNames for sensor 2, which offer only 2-wire
        /// and 3-wire.
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string>
        {
            {2, "2Wire"},
            {3, "3Wire"}
        };

        /// <summary>
        /// Cold-junction compensation codes and their names, shared by both sensors through
        /// GetCJCTypeName and GetCJCTypeNames.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes = new Dictionary<byte, string>
                                                           {
                                                               {0, "No Compensation"},
                                                               {1, "Intern Measurement"},
                                                               {3, "Fixed Value"},
                                                               {4, "Sensor 2 Value"}
                                                           };

        public VDD_0011_11CC(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Each entry keys a response parser by command number. A read helper that sends one of
            // these commands relies on the matching parser to refill the cached values it has just
            // marked Undefined. Adding a new read command therefore also needs an entry here.
            TemperatureSensorsCommandParsers[185] = Command185_ParseData;
			TemperatureSensorsCommandParsers[174] = Command174_ParseData;
			TemperatureSensorsCommandParsers[171] = Command171_ParseData;
			TemperatureSensorsCommandParsers[190] = Command190_ParseData;
			TemperatureSensorsCommandParsers[191] = Command191_ParseData;
			TemperatureSensorsCommandParsers[170] = Command170_ParseData;
			TemperatureSensorsCommandParsers[192] = Command192_ParseData;
        }

        #region commands

        /// <summary>
        /// parse data handler
        /// </summary>
        /// <param name="rcvFrame">command 185 response from device</param>
        private HartError Command185_ParseData(HartFrame rcvFrame)
        {
			// Only an empty payload is skipped, and the method returns NoError either way, so a
			// short reply leaves both values Undefined without reporting an error.
			if (rcvFrame.DataCount > 0)
			{
				_iSensor_Value_01.Status = HValueStatus.Good;
				// Sensor 1's float is taken from bytes 0–3 and sensor 2's from bytes 8–11. Bytes
				// 4–7 are not read.
				_iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            
				_iSensor_Value_02.Status = HValueStatus.Good;
				_iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
			}

            return HartError.NoError;
        }

        private HartError Command174_ParseData(HartFrame rcvFrame)
        {
			// One response carries both sensors' setup. Bytes 2/3 hold the two sensor types, 6/7
			// the two wire counts and 8/9 the two CJC types, so the payload is indexed up to byte
			// 9.
			if (rcvFrame.DataCount > 0)
			{
				_iSensor_Type_01.Value = rcvFrame.Data[2];
				_iSensor_Type_01.Status = HValueStatus.Good;

				_iSensor_Type_02.Value = rcvFrame.Data[3];
				_iSensor_Type_02.Status = HValueStatus.Good;

				_iWire_01.Value = rcvFrame.Data[6];
				_iWire_01.Status = HValueStatus.Good;

				_iWire_02.Value = rcvFrame.Data[7];
				_iWire_02.Status = HValueStatus.Good;

				_iCJC_Type_01.Value = rcvFrame.Data[8];
				_iCJC_Type_01.Status = HValueStatus.Good;

				_iCJC_Type_02.Value = rcvFrame.Data[9];
				_iCJC_Type_02.Status = HValueStatus.Good;
			}

            return HartError.NoError;
        }

        private HartError Command171_ParseData(HartFrame rcvFrame)
        {
			if (rcvFrame.DataCount > 0)
			{
				// The first two payload bytes are combined into one switch key, with the sensor
				// selector as the high byte and the parameter number as the low byte. For example,
				// bytes 24, 11 give 24*256+11 = 6155, which matches the sensor-1 wire case. Any
				// pair not listed is ignored and the method still returns NoError.
				switch (rcvFrame.Data[0]<<8 | rcvFrame.Data[1])
				{
					// Selector 24 addresses sensor 1 and 25 addresses sensor 2. The parameter byte
					// picks the field: 4 type, 11 wires, 14 2-wire offset, 15 CJC type and 16 CJC
					// fixed value.
					case 24<<8 | 4:
						_iSensor_Type_01.Value = rcvFrame.Data[2];
						_iSensor_Type_01.Status = HValueStatus.Good;
						break;

					case 25<<8 | 4:
						_iSensor_Type_02.Value = rcvFrame.Data[2];
						_iSensor_Type_02.Status = HValueStatus.Good;
						break;

					case 24<<8 | 11:
						_iWire_01.Value = rcvFrame.Data[2];
						_iWire_01.Status = HValueStatus.Good;
						break;

					case 25<<8 | 11:
						_iWire_02.Value = rcvFrame.Data[2];
						_iWire_02.Status = HValueStatus.Good;
						break;

					case 24<<8 | 14:
						// Float parameters start at byte 2, right after the two selector bytes.
						// Byte parameters are the single byte at index 2.
						_iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
						_iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
						break;

					case 25<<8 | 14:
						_iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
						_iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
						break;

					case 24<<8 | 15:
						_iCJC_Type_01.Value = rcvFrame.Data[2];
						_iCJC_Type_01.Status = HValueStatus.Good;
						break;

					case 25<<8 | 15:
						_iCJC_Type_02.Value = rcvFrame.Data[2];
						_iCJC_Type_02.Status = HValueStatus.Good;
						break;

					case 24<<8 | 16:
						_iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
						_iCJC_Fixed_Value_01.Status = HValueStatus.Good;
						break;

					case 25<<8 | 16:
						_iCJC_Fixed_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
						_iCJC_Fixed_Value_02.Status = HValueStatus.Good;
						break;
				}

			}

            return HartError.NoError;
        }

        private HartError Command170_ParseData(HartFrame rcvFrame)
        {
			if (rcvFrame.DataCount > 0)
			{
				// Uses the same selector/parameter key scheme as command 171. Here parameter 31
				// carries the sensor type for either sensor.
				switch (rcvFrame.Data[0]<<8 | rcvFrame.Data[1])
				{
					case 24<<8 | 31:
						_iSensor_Type_01.Value = rcvFrame.Data[2];
						_iSensor_Type_01.Status = HValueStatus.Good;
						break;

					case 25<<8 | 31:
						_iSensor_Type_02.Value = rcvFrame.Data[2];
						_iSensor_Type_02.Status = HValueStatus.Good;
						break;
				}
			}

            return HartError.NoError;
        }

        private HartError Command190_ParseData(HartFrame rcvFrame)
        {
			if (rcvFrame.DataCount > 0)
			{
				// Command 190 answers for sensor 1 only. The floats sit at offsets 0 offset, 4
				// single-point trim, 8 CJC fixed value, 12 lower limit and 16 upper limit, so the
				// payload is read up to byte 19.
				_iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
				_iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
				_iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
				_iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;
				_iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
				_iCJC_Fixed_Value_01.Status = HValueStatus.Good;
				_iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 16);
				_iSensor_Upper_Limit_01.Status = HValueStatus.Good;
				_iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
				_iSensor_Lower_Limit_01.Status = HValueStatus.Good;
			}

            return HartError.NoError;
        }

	    private HartError Command191_ParseData(HartFrame rcvFrame)
	    {
			if (rcvFrame.DataCount > 0)
			{
				// Sensor 2's counterpart of the command-190 parser, using the same float offsets
				// on the command-191 response.
				_iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
				_iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
				_iSensor_Trim_Single_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
				_iSensor_Trim_Single_Point_02.Status = HValueStatus.Good;
				_iCJC_Fixed_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
				_iCJC_Fixed_Value_02.Status = HValueStatus.Good;
				_iSensor_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 16);
				_iSensor_Upper_Limit_02.Status = HValueStatus.Good;
				_iSensor_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
				_iSensor_Lower_Limit_02.Status = HValueStatus.Good;
			}

            return HartError.NoError;
	    }

		private HartError Command192_ParseData(HartFrame rcvFrame)
	    {
			if (rcvFrame.DataCount > 0)
			{
				// Only the floats at offsets 8 (sensor 1) and 20 (sensor 2) are used. The other
				// bytes of the command-192 response are not read.
				_iSensor_Trim_Min_Span_01.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
				_iSensor_Trim_Min_Span_01.Status = HValueStatus.Good;

				_iSensor_Trim_Min_Span_02.Value = Hart.BytesToFloat(rcvFrame.Data, 20);
				_iSensor_Trim_Min_Span_02.Status = HValueStatus.Good;
			}

            return HartError.NoError;
	    }
        #endregion

        #region public properties

        /// <summary>
        /// Reports that this device is trimmed per sensor, not per output.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.Sensor; }
        }

        public override float SensorValue01
        {
            get
            {
                // Each get sends command 185 and refreshes both sensor values at once. Reading
                // SensorValue01 and then SensorValue02 therefore costs two round trips.
                HartError error = ReadSensorValue();
                ManagerPropertyHartError("SensorValue01", error);

                return _iSensor_Value_01.Value;
            }
        }

        public override float SensorValue02
        {
            get
            {
                HartError error = ReadSensorValue();
                ManagerPropertyHartError("SensorValue02", error);

                return _iSensor_Value_02.Value;
            }
        }

        /// <summary>
        /// Both unit properties issue the identical PV unit read and write. They therefore always
        /// report the same code, and setting either one changes the unit for both.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte uintCode;
                HartError error = ReadPVUnitCode(false, out uintCode);
                ManagerPropertyHartError("SensorUnit01", error);

                return uintCode;
            }

            set
            {
                HartError error = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", error, true);
            }
        }

        public override byte SensorUnit02
        {
            get
            {
                byte uintCode;
                HartError error = ReadPVUnitCode(false, out uintCode);
                ManagerPropertyHartError("SensorUnit02", error);

                return uintCode;
            }

            set
            {
                HartError error = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit02", error, true);
            }
        }


        public override byte SensorType01
        {
            get
            {
				// Re-reads the whole setup block on every get, so a type written through the
				// setter is only seen after this read returns.
				HartError error = ReadSensorsSetupInfo();
                ManagerPropertyHartError("SensorType01", error);

                return _iSensor_Type_01.Value;
            }
            set
            {
                // Passes the sensor number and not the selector byte. WriteSensorType maps 1 to
                // selector 24.
                HartError error = WriteSensorType(1, value);
                ManagerPropertyHartError("SensorType01", error, true);
            }
        }

        public override byte SensorType02
        {
            get
            {
                HartError error = ReadSensorsSetupInfo();
                ManagerPropertyHartError("SensorType02", error);

                return _iSensor_Type_02.Value;
            }
            set
            {
                HartError error = WriteSensorType(2, value);
                ManagerPropertyHartError("SensorType02", error, true);
            }
        }

        /// <summary>
        /// Sends no command. It classifies whatever type is cached, so it stays NoSensor until some
        /// read has marked the type Good. Because write helpers reset the status to Undefined,
        /// right after a type write it is also NoSensor until the next read.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                if (iSensor_Type_01.IsGood == true)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }

                return SensorClass.NoSensor;
            }

            // Assignments are accepted and ignored, because the class is always derived from the
            // cached type.
            protected set
            {
            }
        }

        public override SensorClass SensorClassType02
        {
			get
            {
                if (iSensor_Type_02.IsGood == true)
                {
                    return GetSensorClass(iSensor_Type_02.Value);
                }

                return SensorClass.NoSensor;
            }

            protected set
            {
            }
        }



        /// <summary>
        /// Getting re-reads the shared setup block, which also refreshes the type and CJC values of
        /// both sensors.
        /// </summary>
        public override byte Wires01
        {
            get
            {
                HartError error = ReadSensorsSetupInfo();
                ManagerPropertyHartError("Wires01", error);

                return _iWire_01.Value;
            }

            set
            {
                // A thermocouple or mV input cannot take more than two wires, so such a request
                // returns without sending anything and without reporting an error. The class comes
                // from the cache: if the type has not been read, the class is NoSensor and the
                // write goes through. Example: cached type 137 (Type K) with value 3 is dropped,
                // while value 2 is written.
                if (value > 2 && (SensorClassType01 == SensorClass.MilliVoltageOrCurrent || SensorClassType01 == SensorClass.Thermocouple))
                {
                    return;
                }

                HartError error = WriteWires(1, value);
                ManagerPropertyHartError("Wires01", error, true);
            }
        }

        public override byte Wires02
        {
            get
            {
                HartError error = ReadSensorsSetupInfo();
                ManagerPropertyHartError("Wires02", error);

                return _iWire_02.Value;
            }

            set
            {
                if (value > 2 && (SensorClassType02 == SensorClass.MilliVoltageOrCurrent || SensorClassType02 == SensorClass.Thermocouple))
                {
                    return;
                }

                HartError error = WriteWires(2, value);
                ManagerPropertyHartError("Wires02", error, true);
            }
        }

        public override float SensorLowerLimit01
        {
            get
            {
                // Always re-reads the sensor's configuration block. This also resets and refreshes
                // that sensor's offset, single-point trim, CJC fixed value and upper limit.
                HartError error = ReadSensorAdditionalSetupInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", error);

                return _iSensor_Lower_Limit_01.Value;
            }
        }

        public override float SensorLowerLimit02
        {
            get
            {
                HartError error = ReadSensorAdditionalSetupInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", error);

                return _iSensor_Lower_Limit_02.Value;
            }
        }

        public override float SensorUpperLimit01
        {
            get
            {
                // Unlike the lower limit, this reads from the device only when the cached value is
                // not Good. A value left Good by an earlier configuration read is returned without
                // a round trip.
                if (_iSensor_Upper_Limit_01.IsGood == false)
                {
                    var error = ReadSensorAdditionalSetupInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", error);
                }

                return _iSensor_Upper_Limit_01.Value;
            }
        }

        public override float SensorUpperLimit02
        {
            get
            {
                if (_iSensor_Upper_Limit_02.IsGood == false)
                {
                    var error = ReadSensorAdditionalSetupInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", error);
                }

                return _iSensor_Upper_Limit_02.Value;
            }
        }

        /// <summary>
        /// Sends no command and depends on both the cached type and the cached wires being Good.
        /// Otherwise the answer is false.
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                if (iSensor_Type_01.IsGood == false || iWire_01.IsGood == false)
                {
                    return false;
                }

                // Enabled only for a 2-wire RTD or a resistance range. Codes 1 and 2 classify as
                // SensorClass.None, which is why None is accepted here. Example: type 12 (Pt100)
                // with 2 wires gives true, and the same type with 3 wires gives false.
                return (SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.None) && iWire_01.Value == 2;
            }
        }

        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                if (iSensor_Type_02.IsGood == false || iWire_02.IsGood == false)
                {
                    return false;
                }

                return (SensorClassType02 == SensorClass.RTD || SensorClassType02 == SensorClass.None) && iWire_02.Value == 2;
            }
        }

        /// <summary>
        /// Reads through the sensor-1 configuration command. The setter writes parameter 14 through
        /// command 171.
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                HartError error = ReadSensorAdditionalSetupInfo(1);
                ManagerPropertyHartError("Sensor2WireOffset01", error);

                return _iSensor_2Wire_Offset_01.Value;
            }

            set
            {
                HartError error = WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", error, true);
            }
        }

        public override float Sensor2WireOffset02
        {
            get
            {
                HartError error = ReadSensorAdditionalSetupInfo(2);
                ManagerPropertyHartError("Sensor2WireOffset02", error);

                return _iSensor_2Wire_Offset_02.Value;
            }

            set
            {
                HartError error = WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", error, true);
            }
        }

        /// <summary>
        /// True only when the cached type is Good and classifies as a thermocouple. It makes no
        /// device call.
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                if (iSensor_Type_01.Status == HValueStatus.Good)
                {
                    return SensorClassType01 == SensorClass.Thermocouple;
                }

                return false;
            }
        }

        public override bool IsCJCFixedValueEnable02
        {
            get
            {
                if (iSensor_Type_02.Status == HValueStatus.Good)
                {
                    return SensorClassType02 == SensorClass.Thermocouple;
                }

                return false;
            }
        }

        /// <summary>
        /// The getter refreshes the shared setup block. The setter writes parameter 15 for sensor
        /// 1.
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                HartError error = ReadSensorsSetupInfo();
                ManagerPropertyHartError("CJCType01", error);

                return _iCJC_Type_01.Value;
            }

            set
            {
                HartError error = WriteCJCType(1, value);
                ManagerPropertyHartError("CJCType01", error, true);
            }
        }

        public override byte CJCType02
        {
            get
            {
                HartError error = ReadSensorsSetupInfo();
                ManagerPropertyHartError("CJCType02", error);

                return _iCJC_Type_02.Value;
            }

            set
            {
                HartError error = WriteCJCType(2, value);
                ManagerPropertyHartError("CJCType02", error, true);
            }
        }

        /// <summary>
        /// The getter reads the configuration block (command 190). The setter writes parameter 16
        /// through command 171.
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                HartError error = ReadSensorAdditionalSetupInfo(1);
                ManagerPropertyHartError("CJCFixedValue01", error);

                return _iCJC_Fixed_Value_01.Value;
            }

            set
            {
                HartError error = WriteCJCFixedValue(1, value);
                ManagerPropertyHartError("CJCFixedValue01", error, true);
            }
        }

        public override float CJCFixedValue02
        {
            get
            {
                HartError error = ReadSensorAdditionalSetupInfo(2);
                ManagerPropertyHartError("CJCFixedValue02", error);

                return _iCJC_Fixed_Value_02.Value;
            }

            set
            {
                HartError error = WriteCJCFixedValue(2, value);
                ManagerPropertyHartError("CJCFixedValue02", error, true);
            }
        }

        /// <summary>
        /// Command 192 returns both sensors' minimum spans, so either getter refreshes both cached
        /// values.
        /// </summary>
        public override float SensorTrimMinSpan01
        {
            get
            {
                var error = ReadTrimMinSpan();
                ManagerPropertyHartError("SensorTrimMinSpan01", error);

                return _iSensor_Trim_Min_Span_01.Value;
            }
        }


        public override float SensorTrimMinSpan02
        {
            get
            {
                var error = ReadTrimMinSpan();
                ManagerPropertyHartError("SensorTrimMinSpan02", error);

                return _iSensor_Trim_Min_Span_02.Value;
            }
        }

        /// <summary>
        /// Reads return the bias stored in the device. Writes do not store the given value
        /// directly: WriteBiasValue treats it as the wanted reading and converts it into a bias
        /// first.
        /// </summary>
        public override float SensorTrimSinglePoint01
        {
            get
            {
                var error = ReadSensorAdditionalSetupInfo(1);
                ManagerPropertyHartError("SensorTrimSinglePoint01", error);

                return _iSensor_Trim_Single_Point_01.Value;
            }

            set
            {
                // This set triggers several device calls plus a 500 ms pause (see WriteBiasValue),
                // so it blocks the calling thread for at least that long.
                HartError error = WriteBiasValue(1, value);
                ManagerPropertyHartError("SensorTrimSinglePoint01", error, true);
            }
        }


        public override float SensorTrimSinglePoint02
        {
            get
            {
                var error = ReadSensorAdditionalSetupInfo(2);
                ManagerPropertyHartError("SensorTrimSinglePoint02", error);

                return _iSensor_Trim_Single_Point_02.Value;
            }

            set
            {
                HartError error = WriteBiasValue(2, value);
                ManagerPropertyHartError("SensorTrimSinglePoint02", error, true);
            }
        }


        /// <summary>
        /// Write-only. It switches the sensor into trim mode 1 and then writes the upper trim
        /// point.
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
        /// Write-only, like the upper trim point, but the value goes to parameter 26.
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

        /// <summary>
        /// The value assigned is ignored; any assignment triggers the restore.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                // Restoring sets trim mode 0 and then writes a raw zero single-point bias
                // directly, without converting it relative to the live reading.
                HartError error = SetTrimMode(1, 0);
                // An error here is reported but does not stop the zero bias from being written
                // next.
                ManagerPropertyHartError("SensorTrimRestore01", error, true);

                // The cached bias is invalidated so the next SensorTrimSinglePoint01 get is not
                // served the pre-restore value.
                _iSensor_Trim_Single_Point_01.Status = HValueStatus.Undefined;
                // Selector 24 with parameter 10 is the single-point bias slot that WriteBiasValue
                // also writes, followed by the 4 float bytes.
                var parameters = new List<byte> { 24, 10 };
                parameters.AddRange(Hart.FloatToBytes(0f));
                error = SendCommand(171, parameters.ToArray());
                ManagerPropertyHartError("SensorTrimRestore01", error, true);
            }
        }

        /// <summary>
        /// Sensor 2's restore works the same way: it sets trim mode 0 and then writes a zero bias
        /// to parameter 10 under selector 25.
        /// </summary>
        public override byte SensorTrimRestore02
        {
            set
            {
                HartError error = SetTrimMode(2, 0);
                ManagerPropertyHartError("SensorTrimRestore02", error, true);

                _iSensor_Trim_Single_Point_02.Status = HValueStatus.Undefined;
                var parameters = new List<byte> { 25, 10 };
                parameters.AddRange(Hart.FloatToBytes(0f));
                error = SendCommand(171, parameters.ToArray());
                ManagerPropertyHartError("SensorTrimRestore02", error, true);
            }
        }

        #endregion

        #region private methods and properties

        /// <summary>
        /// Read sensor measured value
        /// </summary>
        /// <returns>Error code</returns>
        private HartError ReadSensorValue()
        {
            // Both values are invalidated before sending, so a failed or empty reply leaves them
            // Undefined instead of showing the previous reading as current.
            _iSensor_Value_01.Status = HValueStatus.Undefined;
            _iSensor_Value_02.Status = HValueStatus.Undefined;

            return SendCommand(185, new byte[] { });
        }

        /// <summary>
        /// Read sensors setup info
        /// </summary>
        /// <returns>Error code</returns>
        private HartError ReadSensorsSetupInfo()
        {
            // Six values come back in one command-174 reply, so all six are reset together before
            // the request.
            _iSensor_Type_01.Status = HValueStatus.Undefined;
            _iSensor_Type_02.Status = HValueStatus.Undefined;

            _iWire_01.Status = HValueStatus.Undefined;
            _iWire_02.Status = HValueStatus.Undefined;

            _iCJC_Type_01.Status = HValueStatus.Undefined;
            _iCJC_Type_02.Status = HValueStatus.Undefined;

            return SendCommand(174, new byte[]{});	// Read Temperature Sensor Ways and Types
        }

        /// <summary>
        /// Write sensors type
        /// </summary>
        /// <returns>Error code</returns>
        private HartError WriteSensorType(int sensorNo, byte type)
        {
            // Only sensor numbers 1 and 2 send anything. Any other number returns NoError without
            // touching the device.
            if (sensorNo == 1)
            {
                _iSensor_Type_01.Status = HValueStatus.Undefined;

                // The command-171 payload is selector, parameter 20, then the type byte. Only the
                // type status is reset, so the new type is not seen until the setup block is read
                // again.
                return SendCommand(171, new byte[] { 24, 20, type });	// Write Temperature Sensor Ways and Types
            }

            if (sensorNo == 2)
            {
                _iSensor_Type_02.Status = HValueStatus.Undefined;

                return SendCommand(171, new byte[] { 25, 20, type });	// Write Temperature Sensor Ways and Types
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Write wires
        /// </summary>
        /// <returns>Error code</returns>
        private HartError WriteWires(int sensorNo, byte wire)
        {
            // Parameter 11 carries the wire count. It is the same key the command-171 parser
            // handles for wires.
            if (sensorNo == 1)
            {
                _iWire_01.Status = HValueStatus.Undefined;

                return SendCommand(171, new byte[] { 24, 11, wire });	// Write Temperature Sensor Ways and Types
            }

            if (sensorNo == 2)
            {
                _iWire_02.Status = HValueStatus.Undefined;

                return SendCommand(171, new byte[] { 25, 11, wire });	// Write Temperature Sensor Ways and Types
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Write sensor 2 wire offset
        /// </summary>
        /// <returns>Error code</returns>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            byte[] data;
            List<byte> parameters;

            if (sensorNo == 1)
            {
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Undefined;

                // The float is turned into its 4-byte HART form and appended after the selector
                // and parameter 14, giving a 6-byte payload.
                data = Hart.FloatToBytes(value);
                parameters = new List<byte>();
                parameters.Add(24);
                parameters.Add(14);
                parameters.AddRange(data);

                return SendCommand(171, parameters.ToArray());	// Write Temperature Sensor Ways and Types
            }

            if (sensorNo == 2)
            {
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Undefined;

                data = Hart.FloatToBytes(value);
                parameters = new List<byte>();
                parameters.Add(25);
                parameters.Add(14);
                parameters.AddRange(data);

                return SendCommand(171, parameters.ToArray());	// Write Temperature Sensor Ways and Types
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Picks command 190 for sensor 1 or 191 for sensor 2. Each invalidates only that sensor's
        /// five configuration values. Any other sensor number sends nothing and returns NoError.
        /// </summary>
        private HartError ReadSensorAdditionalSetupInfo(int sensorNo)
        {
            if (sensorNo == 1)
            {
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Undefined;
                _iSensor_Trim_Single_Point_01.Status = HValueStatus.Undefined;
                _iCJC_Fixed_Value_01.Status = HValueStatus.Undefined;
                _iSensor_Upper_Limit_01.Status = HValueStatus.Undefined;
                _iSensor_Lower_Limit_01.Status = HValueStatus.Undefined;

                return SendCommand(190, new byte[] { });   // Read Temperature Sensor Configuration
            }

            if (sensorNo == 2)
            {
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Undefined;
                _iSensor_Trim_Single_Point_02.Status = HValueStatus.Undefined;
                _iCJC_Fixed_Value_02.Status = HValueStatus.Undefined;
                _iSensor_Upper_Limit_02.Status = HValueStatus.Undefined;
                _iSensor_Lower_Limit_02.Status = HValueStatus.Undefined;

                return SendCommand(191, new byte[] { });   // Read Temperature Sensor Configuration
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Write cjc type
        /// </summary>
        /// <returns>Error code</returns>
        private HartError WriteCJCType(int sensorNo, byte type)
        {
            // Writes parameter 15 for the chosen sensor. Other sensor numbers are a no-op that
            // returns NoError.
            if (sensorNo == 1)
            {
                _iCJC_Type_01.Status = HValueStatus.Undefined;

                return SendCommand(171, new byte[] { 24, 15, type });	// Write Temperature Sensor Ways and Types
            }

            if (sensorNo == 2)
            {
                _iCJC_Type_02.Status = HValueStatus.Undefined;

                return SendCommand(171, new byte[] { 25, 15, type });	// Write Temperature Sensor Ways and Types
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Write cjc fixed value
        /// </summary>
        /// <returns>Error code</returns>
        private HartError WriteCJCFixedValue(int sensorNo, float value)
        {
            // Writes parameter 16 as a 4-byte float for the chosen sensor. The cached fixed value
            // stays Undefined until the next configuration read.
            byte[] data;
            List<byte> parameters;

            if (sensorNo == 1)
            {
                _iCJC_Fixed_Value_01.Status = HValueStatus.Undefined;

                data = Hart.FloatToBytes(value);
                parameters = new List<byte>();
                parameters.Add(24);
                parameters.Add(16);
                parameters.AddRange(data);

                return SendCommand(171, parameters.ToArray());	// Write Temperature Sensor Ways and Types
            }

            if (sensorNo == 2)
            {
                _iCJC_Fixed_Value_02.Status = HValueStatus.Undefined;

                data = Hart.FloatToBytes(value);
                parameters = new List<byte>();
                parameters.Add(25);
                parameters.Add(16);
                parameters.AddRange(data);

                return SendCommand(171, parameters.ToArray());	// Write Temperature Sensor Ways and Types
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Converts the wanted reading into a device bias. It sets trim mode 0, waits, reads the
        /// live bias and reading, and writes the adjusted bias to parameter 10. Only the error from
        /// the final write is returned; errors from the steps before it are reported through
        /// ManagerPropertyHartError.
        /// </summary>
        private HartError WriteBiasValue(int sensorNo, float value)
        {
            HartError error = null;
            List<byte> parameters;
            byte[] data;

            if (sensorNo == 1)
            {
                // The trim-mode error is reported under the restore property's name, not under
                // SensorTrimSinglePoint01.
                error = SetTrimMode(1, 0);
                ManagerPropertyHartError("SensorTrimRestore01", error, true);

                // Pauses 500 ms after the mode change before the live values are read back.
                Thread.Sleep(500);

                // Both property reads go to the device, using command 190 for the current bias and
                // command 185 for the current reading. The order does not affect the result,
                // because each reads a different value.
                var sensorTrimValue = SensorTrimSinglePoint01;
                var sensorValue = SensorValue01;

                // The new bias shifts the current one by the gap between the target and the live
                // reading. Example: target 100.0, reading 99.2 and current bias 0.5 give 100.0 -
                // 99.2 + 0.5 = 1.3.
                value = value - sensorValue + sensorTrimValue;

                // Reset after the reads above, which had just marked it Good, so the cache does
                // not keep the old bias once the new one is sent.
                _iSensor_Trim_Single_Point_01.Status = HValueStatus.Undefined;

                data = Hart.FloatToBytes(value);
                parameters = new List<byte>();
                parameters.Add(24);
                parameters.Add(10);
                parameters.AddRange(data);

                return SendCommand(171, parameters.ToArray());
            }

            // Mirrors the sensor-1 branch using selector 25 and the sensor-2 properties.
            if (sensorNo == 2)
            {
                error = SetTrimMode(2, 0);
                ManagerPropertyHartError("SensorTrimRestore02", error, true);

                Thread.Sleep(500);

                var sensorTrimValue = SensorTrimSinglePoint02;
                var sensorValue = SensorValue02;

                value = value - sensorValue + sensorTrimValue;

                _iSensor_Trim_Single_Point_02.Status = HValueStatus.Undefined;

                data = Hart.FloatToBytes(value);
                parameters = new List<byte>();
                parameters.Add(25);
                parameters.Add(10);
                parameters.AddRange(data);

                return SendCommand(171, parameters.ToArray());
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Writes parameter 30 with the given mode. The callers here use 0 before a single-point
        /// bias and 1 before an upper or lower trim point. Other sensor numbers send nothing.
        /// </summary>
        private HartError SetTrimMode(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                return SendCommand(171, new byte[] { 24, 30, value });	// Write Temperature Sensor Ways and Types
            }

            if (sensorNo == 2)
            {
                return SendCommand(171, new byte[] { 25, 30, value });	// Write Temperature Sensor Ways and Types
            }

            return HartError.NoError;
        }

        private HartError WriteSensorUpperTrimPoint(int sensorNo, float value)
        {
            HartError error;
            if (sensorNo == 1)
            {
                // Trim mode 1 is set before every upper-point write, and any error is reported
                // under the restore property's name.
                error = SetTrimMode(1, 1);
                ManagerPropertyHartError("SensorTrimRestore01", error, true);

                Thread.Sleep(500);

                // Resets the cached upper trim value so no earlier copy is taken as current after
                // the write.
                _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Undefined;

                var data = Hart.FloatToBytes(value);
                var parameters = new List<byte>();
                parameters.Add(24);
                // Parameter 25 is the upper trim point. The lower trim point uses 26.
                parameters.Add(25);
                parameters.AddRange(data);
                return SendCommand(171, parameters.ToArray());
            }

            if (sensorNo == 2)
            {
                error = SetTrimMode(2, 1);
                ManagerPropertyHartError("SensorTrimRestore02", error, true);

                Thread.Sleep(500);

                _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Undefined;

                var data = Hart.FloatToBytes(value);
                var parameters = new List<byte>();
                parameters.Add(25);
                parameters.Add(25);
                parameters.AddRange(data);
                return SendCommand(171, parameters.ToArray());
            }

            return HartError.NoError;
        }

        private HartError WriteSensorLowerTrimPoint(int sensorNo, float value)
        {
            HartError error;
            if (sensorNo == 1)
            {
                // The same mode switch and 500 ms pause as the upper trim point, so the lower and
                // upper points can be written in either order.
                error = SetTrimMode(1, 1);
                ManagerPropertyHartError("SensorTrimRestore01", error, true);

                Thread.Sleep(500);

                _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Undefined;

                var data = Hart.FloatToBytes(value);
                var parameters = new List<byte>();
                parameters.Add(24);
                // Parameter 26 carries the lower trim point as a 4-byte float.
                parameters.Add(26);
                parameters.AddRange(data);
                return SendCommand(171, parameters.ToArray());
            }

            if (sensorNo == 2)
            {
                error = SetTrimMode(2, 1);
                ManagerPropertyHartError("SensorTrimRestore02", error, true);

                Thread.Sleep(500);

                _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Undefined;

                var data = Hart.FloatToBytes(value);
                var parameters = new List<byte>();
                parameters.Add(25);
                parameters.Add(26);
                parameters.AddRange(data);
                return SendCommand(171, parameters.ToArray());
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Both spans come from one command-192 reply, so both are invalidated together.
        /// </summary>
        private HartError ReadTrimMinSpan()
        {
            _iSensor_Trim_Min_Span_01.Status = HValueStatus.Undefined;
            _iSensor_Trim_Min_Span_02.Status = HValueStatus.Undefined;

            return SendCommand(192, new byte[] { });
        }
        #endregion


        #region methods

        /// <summary>
        /// Maps the device code to a curve model from SelreFen.Formulae. Codes with no model, such as
        /// 14, 73, 249, 148, 241, 245, resistance and mV ranges, and polynomial types, give null.
        /// Getting a code re-reads the setup from the device. The result is also stored in
        /// TransferSensor, which includes storing null.
        /// </summary>
        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor transSensor = null;
            byte? sensorCode = null;

            // Only the exact strings "SensorType01" and "SensorType02" select a sensor. Any other
            // string leaves sensorCode null, sends no command and yields null.
            if (sensorType == "SensorType01")
            {
                // Reading the property sends command 174, so each call refreshes the setup from
                // the device before mapping.
                sensorCode = SensorType01;
            }
            else if (sensorType == "SensorType02")
            {
                sensorCode = SensorType02;
            }


            // The mapping does not check the status. If the setup read failed, the last cached
            // type value is mapped.
            if (sensorCode.HasValue)
            {
                switch (sensorCode.Value)
                {
                    case 12:
                        transSensor = RTD.Pt100_385;
                        break;
                    case 13:
                        transSensor = RTD.Pt200_385;
                        break;
                    case 15:
                        transSensor = RTD.Pt1000_385;
                        break;
                    case 22:
                        transSensor = RTD.Pt100_3916;
                        break;
                    case 72:
                        transSensor = RTD.Ni100_618;
                        break;
                    case 248:
                        transSensor = RTD.Ni100_617;
                        break;
                    case 246:
                        transSensor = TC.A;
                        break;
                    case 131:
                        transSensor = TC.B;
                        break;
                    case 132:
                        transSensor = TC.C;
                        break;
                    case 133:
                        transSensor = TC.D;
                        break;
                    case 134:
                        transSensor = TC.E;
                        break;
                    case 136:
                        transSensor = TC.J;
                        break;
                    case 137:
                        transSensor = TC.K;
                        break;
                    case 138:
                        transSensor = TC.N;
                        break;
                    case 139:
                        transSensor = TC.R;
                        break;
                    case 140:
                        transSensor = TC.S;
                        break;
                    case 141:
                        transSensor = TC.T;
                        break;
                    case 142:
                        transSensor = TC.L;
                        break;
                    case 143:
                        transSensor = TC.U;
                        break;
                    case 242:
                        transSensor = RTD.Pt100_3910;
                        break;
                    // Codes 243 and 244 both map to the same copper model.
                    case 243:
                        transSensor = RTD.Cu50_428;
                        break;
                    case 244:
                        transSensor = RTD.Cu50_428;
                        break;
                    case 105:
                        transSensor = RTD.Cu100_428;
                        break;
                    default:
                        break;
                }
            }

            // The stored TransferSensor is overwritten on every call, even with null when no model
            // matches.
            TransferSensor = transSensor;
            return transSensor;
        }

        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            bool b = false;
            trimInfo = null;
            // The base call is made first so that lrv and urv are assigned. For sensor numbers
            // other than 1 or 2, the base's trimInfo is returned with false.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            if (sensorNo == 1)
            {
                // Each of these reads may go to the device: the lower limit and min span always
                // do, and the upper limit only when not cached Good.
                float sensorLower = SensorLowerLimit01;
                float sensorUpper = SensorUpperLimit01;
                float sensorMinRange = SensorTrimMinSpan01;
                // The order is upper limit, lower limit, min span. ToString uses the current
                // culture, so the decimal separator depends on the thread's culture.
                trimInfo = new string[] { sensorUpper.ToString(), sensorLower.ToString(), sensorMinRange.ToString() };
                b = true;
            }
            else if (sensorNo == 2)
            {
                float sensorLower = SensorLowerLimit02;
                float sensorUpper = SensorUpperLimit02;
                float sensorMinRange = SensorTrimMinSpan02;
                trimInfo = new string[] { sensorUpper.ToString(), sensorLower.ToString(), sensorMinRange.ToString() };
                b = true;
            }

            return b;
        }
        #endregion




        #region dev helper


        /// <summary>
        /// The order of checks matters. Membership in supportSensors is tested first, then the
        /// resistance and mV codes, then the thermocouple codes before the RTD codes. Each code
        /// ends up in exactly one class.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Rejects codes that are not in the table before any range test. For example, 135 lies
            // inside the thermocouple range but returns NoSensor.
            if (supportSensors.ContainsKey(sensorType) == false) return SensorClass.NoSensor;
            // Codes 1 and 2 are the resistance ranges and get SensorClass.None, which the 2-wire
            // offset check treats like an RTD.
            if (sensorType == 1 || sensorType == 2)
            {
                return SensorClass.None;
            }
            if (sensorType == 129)
            {
                return SensorClass.MilliVoltageOrCurrent;
            }
            // The hex ranges are decimal 131–143 plus 246 and 148. Example: 137 is 0x89, which
            // falls inside 0x83–0x8f, so it is a thermocouple.
            if ((sensorType >= 0x83 && sensorType <= 0x8f) || sensorType == 0xf6 || sensorType == 0x94)
            {
                return SensorClass.Thermocouple;
            }
            // In decimal this covers 3, 12–15, 22, 72–73, 105, 240–245 and 247–249. Code 246 never
            // gets here, because the thermocouple test above has already claimed it.
            if (sensorType == 3 || (sensorType >= 0x0c && sensorType <= 0x0f) || sensorType == 0x16 || (sensorType >= 0x48 && sensorType <= 0x49) ||
                (sensorType >= 0xf7 && sensorType <= 0xf9) || (sensorType >= 0xf0 && sensorType <= 0xf5) || sensorType == 0x69)
            {
                return SensorClass.RTD;
            }

            // Reached by table codes that fall in no range, such as 251 "No Sensor", and by 129
            // only if the mV test above were removed.
            return SensorClass.NoSensor;
        }

        /// <summary>
        /// Uses the table name when the code is known. Otherwise the base class supplies the name.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (supportSensors.ContainsKey(value)) return supportSensors[value];

            return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// The same table instance is returned whatever the sensor number, and it is the field
        /// itself, so a caller that modifies it changes the names for all later lookups.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return supportSensors;
        }


        /// <summary>
        /// Falls back to the base class for any wire code other than 2, 3 or 4.
        /// </summary>
        public override string GetWiresName(byte value)
        {
            if (supportWires1.ContainsKey(value) == false) return base.GetWiresName(value);

            return supportWires1[value];
        }

        /// <summary>
        /// Returns the sensor-1 table, which includes 4-wire, as the shared field instance.
        /// </summary>
        public override Dictionary<byte, string> GetWiresNames()
        {
            return supportWires1;
        }


        /// <summary>
        /// Builds a fresh one-entry dictionary on each call, so callers may modify it freely. The
        /// label is taken from supportWires1 key 2.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> res = new Dictionary<byte, string>();
            res.Add(2, supportWires1[2]);
            return res;
        }

        /// <summary>
        /// Offers only 2-wire and 3-wire for sensor 2, unlike the sensor-1 list.
        /// </summary>
        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            return supportWires2;
        }


        /// <summary>
        /// A new dictionary is built on each call, using the unit codes 32, 33 and 35 with their
        /// display symbols.
        /// </summary>
        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            Dictionary<byte, string> units = new Dictionary<byte, string>();
            units.Add(32, "°C");
            units.Add(33, "°F");
            units.Add(35, "K");
            return units;
        }

        /// <summary>
        /// The same three unit codes and symbols as the RTD list, built as a separate dictionary.
        /// </summary>
        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            Dictionary<byte, string> units = new Dictionary<byte, string>();
            units.Add(32, "°C");
            units.Add(33, "°F");
            units.Add(35, "K");
            return units;
        }


        /// <summary>
        /// Known CJC codes are named from the shared table. Other codes go to the base class.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (supportCJCTypes.ContainsKey(value)) return supportCJCTypes[value];

            return base.GetCJCTypeName(1, value);
        }

        /// <summary>
        /// Both sensors get the same CJC table, returned as the field instance and not as a copy.
        /// </summary>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return supportCJCTypes;
        }
        #endregion
    }
}

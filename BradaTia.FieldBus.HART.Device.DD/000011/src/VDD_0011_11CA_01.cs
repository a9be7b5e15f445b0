/*
 * Builds a fixed table of sensor-type codes and their display names when a device object is
 * created, then uses that table both to list selectable sensors and to decide which codes can be
 * classified. GetSensorClass accepts only codes in the table and sorts them by value into two-wire
 * resistance, millivolt, thermocouple or RTD classes.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using System;
using System.Collections.Generic;

namespace BradaTia.FieldBus.HART.Device.DD
{
	public class VDD_0011_11CA_01: VDD_0011_11CA
	{
		public VDD_0011_11CA_01(Hart hart, UniqueIdentifier uniqIdentifier): base(hart,uniqIdentifier)
		{
			// Filled once per instance; Dictionary.Add throws on a repeated key, so each code may
			// appear only once below.
			this.supportAllSensors = new Dictionary<byte, string>();
			this.supportAllSensors.Add(0x0c, "Pt100  IEC60751 (a=0.00385)");
			this.supportAllSensors.Add(0x16, "Pt100  JISC1604-81 (a=0.003916)");
			this.supportAllSensors.Add(0x0e, "Pt500  IEC60751 (a=0.00385)");
			this.supportAllSensors.Add(0x0f, "Pt1000 IEC60751 (a=0.00385)");
			this.supportAllSensors.Add(0x48, "Ni100  DIN43760 (a=0.006180)");
			this.supportAllSensors.Add(0x4a, "Ni1000 DIN43760 (a=0.006180)");
			this.supportAllSensors.Add(0x83, "TC Type B (PtRh30-PtRh6) IEC60584");
			this.supportAllSensors.Add(0x84, "TC Type C (W5Re-W26Re) ASTM E988");
			this.supportAllSensors.Add(0x85, "TC Type D (W3Re-W25Re) ASTM E988");
			this.supportAllSensors.Add(0x86, "TC Type E (NiCr-CuNi) IEC60584");
			this.supportAllSensors.Add(0x88, "TC Type J (Fe-CuNi) IEC60584");
			this.supportAllSensors.Add(0x89, "TC Type K (NiCr-Ni) IEC60584");
			this.supportAllSensors.Add(0x8e, "TC Type L (Fe-CuNi) IEC60584");
			this.supportAllSensors.Add(0x8A, "TC Type N (NiCrSi-NiSi) IEC60584");
			this.supportAllSensors.Add(0x8B, "TC Type R (PtRh13-Pt) IEC60584");
			this.supportAllSensors.Add(0x8C, "TC Type S (PtRh10-Pt) IEC60584");
			this.supportAllSensors.Add(0x8D, "TC Type T (Cu-CuNi) IEC60584");
			this.supportAllSensors.Add(0x8F, "Tc Type U (Cu-CuNi) IEC60584");
			this.supportAllSensors.Add(0x01, "10...400 Ohm");
			this.supportAllSensors.Add(0x02, "10...2000 Ohm");
			this.supportAllSensors.Add(0x81, "-20...100 mV");
		}

		/// <summary>
		/// Ignores sensorNo and returns the same dictionary object for every sensor, so a caller
		/// that edits it changes the table GetSensorClass checks.
		/// </summary>
		public override Dictionary<byte, string> GetSensorNames(int sensorNo)
		{
			return this.supportAllSensors;
		}

		protected override SensorClass GetSensorClass(byte sensorType)
		{
			// The table check runs first, so a code inside a range below but not in the table
			// gives Notselected: 0x87 lies within 0x83..0x8F and 0x0D (13) within 12..15, yet
			// neither is listed.
			if (!this.supportAllSensors.ContainsKey(sensorType)) return SensorClass.Notselected;
			else if ((sensorType == 1) || (sensorType == 2)) 
				return SensorClass.TwoWire;
			else if (sensorType == 0x81) 
				return SensorClass.mV;
			else if ((sensorType >= 0x83) && (sensorType <= 0x8F)) 
				return SensorClass.Thermocouple;
			else if ((sensorType == 0x16) || (sensorType == 0x48) || (sensorType == 0x4a) || ((sensorType >= 12) && (sensorType <= 15))) 
				return SensorClass.Rtd;
			return SensorClass.Notselected;			
		}

	}
}

/*
 * Parses a pressure module's self-diagnosis reply into fourteen named readings. The reply must be
 * a comma-separated list of exactly fourteen fields in a fixed order. Each field is trimmed and
 * split on single spaces into an item code, an error code and a numeric value, with a unit
 * attached where one applies. IsOk reports whether the reply had the expected field count.
 */
using System;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Diagnosis.Item
{
    internal class PressureDiagnosisItems
    {
        public PressureSelfDiagnosis Voltage;
        public PressureSelfDiagnosis STM32VCCVolt;
        public PressureSelfDiagnosis STM32MCUTemp;
        public PressureSelfDiagnosis AD7124CRC;
        public PressureSelfDiagnosis AD7124ALDO;        
        public PressureSelfDiagnosis AD7124DLDO;
        public PressureSelfDiagnosis AD7124Temp;
        public PressureSelfDiagnosis AD7124REF;
        public PressureSelfDiagnosis TMP117Temp;
        public PressureSelfDiagnosis PSensorImpedance;
        public PressureSelfDiagnosis PSensorConstantE;
        public PressureSelfDiagnosis PSensorConstVolt;
        public PressureSelfDiagnosis MemInEEPROM;
        public PressureSelfDiagnosis MemExEEPROM;

        bool _isOk;
        public bool IsOk { get => _isOk; private set => _isOk = value; }

        public PressureDiagnosisItems(string response)
        {
            // IsOk stays false, and every reading field stays null, for a null or empty reply or
            // for any field count other than 14.
            IsOk = false;
            if (response is null || (response == string.Empty))
            {

            }
            else
            {
                string[] fields = response.Split(',');
                // Field positions map directly to members, so this order must match the order of
                // fields in the reply.
                if (14 == fields.Length)
                {
                    Voltage = new PressureSelfDiagnosis(fields[0].Trim().Split(' '), ElectricUnit.V);
                    STM32VCCVolt = new PressureSelfDiagnosis(fields[1].Trim().Split(' '), ElectricUnit.V);
                    STM32MCUTemp = new PressureSelfDiagnosis(fields[2].Trim().Split(' '), TemperatureUnit.C);
                    AD7124CRC = new PressureSelfDiagnosis(fields[3].Trim().Split(' '), null);
                    AD7124ALDO = new PressureSelfDiagnosis(fields[4].Trim().Split(' '), null);                    
                    AD7124DLDO = new PressureSelfDiagnosis(fields[5].Trim().Split(' '), null);
                    AD7124Temp = new PressureSelfDiagnosis(fields[6].Trim().Split(' '), TemperatureUnit.C);
                    AD7124REF = new PressureSelfDiagnosis(fields[7].Trim().Split(' '), ElectricUnit.V);
                    TMP117Temp = new PressureSelfDiagnosis(fields[8].Trim().Split(' '), TemperatureUnit.C);
                    PSensorImpedance = new PressureSelfDiagnosis(fields[9].Trim().Split(' '), ElectricUnit.ohm);
                    PSensorConstantE = new PressureSelfDiagnosis(fields[10].Trim().Split(' '), ElectricUnit.mA);
                    PSensorConstVolt = new PressureSelfDiagnosis(fields[11].Trim().Split(' '), ElectricUnit.V);
                    MemInEEPROM = new PressureSelfDiagnosis(fields[12].Trim().Split(' '), null);
                    MemExEEPROM = new PressureSelfDiagnosis(fields[13].Trim().Split(' '), null);
                    IsOk = true;
                }
            }
        }
    }

    internal class PressureSelfDiagnosis
    {
        public int ItemCode;
        public int ErrorCode;
        public double Value;
        public SelreFen.Application.Core.Unit Unit;
        public PressureSelfDiagnosis(string[] response, SelreFen.Application.Core.Unit unit)
        {
            // With fewer than three tokens, the codes and the value keep their default 0, and
            // extra tokens are ignored. Because splitting uses single spaces, a field such as "1
            // 0 3.3" with a double space yields the tokens 1, empty, 0 and 3.3, so Value reads the
            // 0 rather than 3.3.
            if(!(response.Length < 3))
            {
                TextConverter.TryParse(response[0], out ItemCode);
                TextConverter.TryParse(response[1], out ErrorCode);
                TextConverter.TryParse(response[2], out Value);
            }
            // A null unit leaves Unit at its default null, as for the CRC and EEPROM items.
            if( unit != null)
                Unit = unit;
        }
    }
}

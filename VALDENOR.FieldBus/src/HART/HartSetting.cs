using System;
using System.Collections.Generic;


#region HART Constant
namespace VALDENOR.FieldBus.HART
{
    /// <summary>
    /// Resume eventually error. ex: SetHardwareMultidrop
    /// </summary>
    public enum HartErrorCode
    {
        /// <summary>
        /// The values have gaps (8, 9, and 11 to 20), so they cannot be used as sequential indexes.
        /// </summary>
        None = 0,
        DatalinkNotReady = 1,
        NoResponse = 2,
        FrameParse = 3,
        FrameLength = 4,
        NotRequestCommand = 5,
        UnexpectedDevice = 6,
        NoBurst = 7,
        Communication = 10,
        Command = 21,
        CommandParse = 22,
    }

    /// <summary>
    /// it's short address or long address.
    /// </summary>
    internal enum AddressType : byte
    {
        /// <summary>
        /// These values look like flags for the high bit of a byte; LONG_ADDR sets 0x80 and
        /// SHORT_ADDR leaves it clear.
        /// </summary>
        SHORT_ADDR = 0x00,
        LONG_ADDR = 0x80,
    };

    internal enum Frame : byte
    {
        /// <summary>
        /// Values run from 0x00 to 0x0b. IS_REQUEST and IS_RESPONSE come after the specific kinds
        /// of frame.
        /// </summary>
        IS_UNKNOWN = 0x00,
        IS_PM = 0x01,
        IS_REPM = 0x02,
        IS_REPM_B = 0x03,
        IS_BTOPM = 0x04,
        IS_SM = 0x05,
        IS_RESM = 0x06,
        IS_RESM_B = 0x07,
        IS_BTOSM = 0x08,
        IS_BURST = 0x09,
        IS_REQUEST = 0x0a,
        IS_RESPONSE = 0x0b,
    };

    internal enum FrameType : byte
    {
        /// <summary>
        /// These share the byte with other bits, so compare against them only after masking.
        /// </summary>
        BURST = 0x01,
        STX = 0x02,
        ACK = 0x06,
    };

    internal enum MasterType : byte
    {
        /// <summary>
        /// The master bit is 0x80, and secondary is the case where that bit is clear.
        /// </summary>
        PRIM_MASTER = 0x80,
        SEC_MASTER = 0x00,
    };

    internal enum RCVState : byte
    {
        /// <summary>
        /// Receive states in the order the frame is parsed, from preamble to checksum.
        /// </summary>
        RCV_PRE = 0x00,
        RCV_START = 0x01,
        RCV_ADDR = 0x02,
        RCV_EXPBYTES = 0x03,
        RCV_CMD = 0x04,
        RCV_BCNT = 0x05,
        RCV_STATE = 0x06,
        RCV_DATA = 0x07,
        RCV_CHK = 0x08,
    };

    /// <summary>
    /// To specify which version is supported. 
    /// </summary>
    public enum HARTRev
    {
        /// <summary>
        /// The numeric values match the protocol revision number, so a revision byte can be cast
        /// straight to this type.
        /// </summary>
        REV_Unkown = 0x00,
        REV_5 = 0x05,        
        REV_6 = 0x06,
        REV_7 = 0x07,
    };

    /// <summary>
    /// Kind of variable class.
    /// This information is specified in command 0. (PR)
    /// </summary>
    public enum SensorClass : byte
    {
        Ohm = 0x00,
        RTD = 0x01,
        mV_V = 0x02,
        TC = 0x03,
        /// <summary>
        /// 0xFB stands apart from the sensor class codes 0 to 3, so treat it as "no class" and not
        /// as a fifth kind.
        /// </summary>
        None = 0xFB,
        // Other names the device descriptions use for the same classes.
        Resistance = Ohm, Ohms = Ohm, OHMS = Ohm, RES = Ohm, Resistor = Ohm, SENSOR_RESISTANCE = Ohm, TypeOhms = Ohm, GeneralResistance = Ohm,
        Rtd = RTD, PRT = RTD, TypeRTD = RTD, SENSOR_RTD = RTD, Temperature_Type_RTD = RTD,
        mV = mV_V, MV = mV_V, Millivolt = mV_V, Voltage = mV_V, V = mV_V, Volta = mV_V, TypeMillivolts = mV_V, SENSOR_VOLTAGE = mV_V, GeneralMillivolt = mV_V,
        Thermocouple = TC, Thermocouples = TC, TCs = TC, TypeThermocouple = TC, SENSOR_THERMOCOUPLE = TC, GeneralTermocouple = TC,
        Unknown = None, Unknow = None, UnKnown = None, TypeNaN = None, SENSOR_INVALID = None, INVALID = None, NoSensor = None,
        SensorClassNone = None, Temperature_Type_None = None, Notselected = None, Error = None,
        // Classes only some devices have.
        mA = 0x04, MilliVoltageOrCurrent = 0x05, POT = 0x06, Thermistance = 0x07, TRS = 0x08, TCS015 = 0x09,
        Temperature_Type_TC_MV = 0x0A, Temperature_Type_TC_MV_Cu = 0x0B, RTD_TwoThreeFourWire = 0x0C, TwoWire = 0x0D,
        VarSensor1 = 0x11, VarSensor2 = 0x12, VarSensor3 = 0x13, VarSensor4 = 0x14, UserDefine = 0xF0, Other = 0xFA,
    };
}
#endregion


#region HART Interface

namespace VALDENOR.FieldBus.HART
{
    /// <summary>
    /// Command for HART.
    /// </summary>
    public interface ICommand
    {
        string Name { get; }

        ushort Number { get; }

        VALDENOR.FieldBus.HARTDD.Parser.Common.OperationTypes Operation { get; }

        VALDENOR.FieldBus.HARTDD.Parser.Common.LogicTypes Logic { get; }

        System.Collections.Generic.List<VALDENOR.FieldBus.HARTDD.Parser.Common.DataItem> Request
        {
            get;
        }

        System.Collections.Generic.List<VALDENOR.FieldBus.HARTDD.Parser.Common.DataItem> Reply
        {
            get;
        }

        System.Collections.Generic.List<VALDENOR.FieldBus.HARTDD.Parser.Common.ResponseCode> ResponseCodes
        {
            get;
        }

        /// <summary>
        /// Get the data for this instance.
        /// </summary>
        /// <returns></returns>
        byte[] GetRequestData();

        /// <summary>
        /// Get the data from resDatas during the startIndex and startIndex + length .
        /// </summary>
        /// <param name="resDatas"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        Boolean ParseReplyData(byte[] resDatas, int startIndex, int length);

    }
}
#endregion

/*
 * Models a HART temperature transmitter with up to two sensors on top of HartDDDevice, holding
 * cached per-sensor values, trim settings and unit-name lookups. Most sensor quantities are stored
 * twice: once as a protected HValueStatus field behind a wrapper property with a protected setter,
 * and once as a separate virtual auto-property that derived devices can override. Command parsing
 * checks this class's own parser table before deferring to the base device.
 * ManagerPropertyHartError turns a failed read or write into a HartException with a readable
 * message. Most capability members return neutral defaults (false, empty, null, Unknown), so
 * concrete devices supply real behavior by overriding them, while the trim unit setters keep a
 * HART unit ID and its mapped system unit in step through HUnitMaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;

using VALDENOR.FieldBus.HARTDD;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.FieldBus.HART.Common;
using SelreFen.Formulae.Temperature;
using SelreFen.Application.Core;

namespace VALDENOR.FieldBus.HART.Device
{
    public  class HartTemperatureTransmitterDevice : HartDDDevice
    {
        #region Members

        /// <summary>
        /// Public delegate field that starts null, so any code raising it has to check for null
        /// first.
        /// </summary>
        public NotifyProcedureEventHandler OnNotifyProcedure = null;

        /// <summary>
        /// Cached per-sensor device values wrapped in HValueStatus; the _01 and _02 suffixes select
        /// sensor 1 or sensor 2. This class only declares them, so derived classes fill them either
        /// directly or through the protected setters of the wrappers below.
        /// </summary>
        protected HValueStatus<byte> _iIs_Sensor_02_Enabled;
        protected HValueStatus<byte> _iSensor_Class_Type_01;
        protected HValueStatus<byte> _iSensor_Class_Type_02;
        protected HValueStatus<byte> _iSensor_Type_01;
        protected HValueStatus<byte> _iSensor_Type_02;
        protected HValueStatus<byte> _iSensor_Unit_01;
        protected HValueStatus<byte> _iSensor_Unit_02;
        protected HValueStatus<float> _iSensor_Value_01;
        protected HValueStatus<float> _iSensor_Value_02;
        protected HValueStatus<byte> _iSensor_Status_01;
        protected HValueStatus<byte> _iSensor_Status_02;
        protected HValueStatus<uint> _iSensor_SN_01;
        protected HValueStatus<uint> _iSensor_SN_02;
        protected HValueStatus<float> _iSensor_Lower_Limit_01;
        protected HValueStatus<float> _iSensor_Lower_Limit_02;
        protected HValueStatus<float> _iSensor_Upper_Limit_01;
        protected HValueStatus<float> _iSensor_Upper_Limit_02;
        protected HValueStatus<float> _iSensor_Min_Span_01;
        protected HValueStatus<float> _iSensor_Min_Span_02;
        protected HValueStatus<float> _iSensor_2Wire_Offset_01;
        protected HValueStatus<float> _iSensor_2Wire_Offset_02;
        protected HValueStatus<float> _iSensor_Damping_01;
        protected HValueStatus<float> _iSensor_Damping_02;
        protected HValueStatus<byte> _iWire_01;
        protected HValueStatus<byte> _iWire_02;
        protected HValueStatus<byte> _iCJC_Type_01;
        protected HValueStatus<byte> _iCJC_Type_02;
        protected HValueStatus<byte> _iCJC_Unit_01;
        protected HValueStatus<byte> _iCJC_Unit_02;
        protected HValueStatus<float> _iCJC_Fixed_Value_01;
        protected HValueStatus<float> _iCJC_Fixed_Value_02;

        /// <summary>
        /// Trim points per sensor: a lower and an upper point, kept apart from the single-point
        /// trim value declared after them.
        /// </summary>
        protected HValueStatus<float> _iSensor_Lower_Trim_Point_01;
        protected HValueStatus<float> _iSensor_Upper_Trim_Point_01;
        protected HValueStatus<float> _iSensor_Lower_Trim_Point_02;
        protected HValueStatus<float> _iSensor_Upper_Trim_Point_02;
        protected HValueStatus<float> _iSensor_Trim_Single_Point_01;
        protected HValueStatus<float> _iSensor_Trim_Single_Point_02;

        /// <summary>
        /// Trim bounds per sensor: a minimum span, the lower and upper trim limits, and a minimum
        /// and maximum bound for each of those limits.
        /// </summary>
        protected HValueStatus<float> _iSensor_Trim_Min_Span_01;
        protected HValueStatus<float> _iSensor_Trim_Min_Span_02;
        protected HValueStatus<float> _iSensor_Trim_Upper_Limit_01;
        protected HValueStatus<float> _iSensor_Trim_Upper_Limit_02;
        protected HValueStatus<float> _iSensor_Trim_Lower_Limit_01;
        protected HValueStatus<float> _iSensor_Trim_Lower_Limit_02;
        protected HValueStatus<float> _iSensor_Trim_Lower_Min_Limit_01;
        protected HValueStatus<float> _iSensor_Trim_Lower_Min_Limit_02;
        protected HValueStatus<float> _iSensor_Trim_Upper_Min_Limit_01;
        protected HValueStatus<float> _iSensor_Trim_Upper_Min_Limit_02;
        protected HValueStatus<float> _iSensor_Trim_Lower_Max_Limit_01;
        protected HValueStatus<float> _iSensor_Trim_Lower_Max_Limit_02;
        protected HValueStatus<float> _iSensor_Trim_Upper_Max_Limit_01;
        protected HValueStatus<float> _iSensor_Trim_Upper_Max_Limit_02;


        /// <summary>
        /// Per-device parser table keyed by HART command byte. It starts empty with room for 10
        /// entries, and any entry added for a command byte takes precedence over the base class
        /// parser for that byte in GetCommandParser.
        /// </summary>
        protected Dictionary<byte, CommandParserHandler>
            TemperatureSensorsCommandParsers = new Dictionary<byte, CommandParserHandler>(10);
       
        /// <summary>
        /// Written only by the ConformTrimUnit setter, which passes it as an out argument to
        /// HUnitMaps.GetHartUnitId.
        /// </summary>
        protected UInt16 hartConformUnitID = 0;
        /// <summary>
        /// Starts at 0, which matters to the TargetTrimSensorUnitID setter: assigning 0 before any
        /// other value counts as no change.
        /// </summary>
        protected UInt16 targetTrimSensorUnitID = 0;
        /// <summary>
        /// Stays null until TargetTrimSensorUnitID is set to a value different from the stored one.
        /// </summary>
        protected Unit targetTrimSensorSystemUnit = null;
        protected TemperatureUnit conformTrimUnit = null;

        /// <summary>
        /// 通用单位表
        /// </summary>
        protected Dictionary<byte, string> supportUnits = new Dictionary<byte, string> {
            {32,"°C" },{33,"°F" },{34,"°R" },{35,"K" },
            {36,"mV" },{37,"Ω" },{250,"Not Used" },
        };

        /// <summary>
        /// Wrapper properties over the fields above: public reads, with writes limited to this
        /// class and derived classes through protected setters.
        /// </summary>
        public HValueStatus<byte> iIs_Sensor_02_Enabled { get => _iIs_Sensor_02_Enabled; protected set => _iIs_Sensor_02_Enabled = value; }
       
        public HValueStatus<byte> iSensor_Class_Type_01 { get => _iSensor_Class_Type_01; protected set => _iSensor_Class_Type_01 = value; }
       
        public HValueStatus<byte> iSensor_Class_Type_02 { get => _iSensor_Class_Type_02; protected set => _iSensor_Class_Type_02 = value; }
       
        public HValueStatus<byte> iSensor_Type_01 { get => _iSensor_Type_01; protected set => _iSensor_Type_01 = value; }
       
        public HValueStatus<byte> iSensor_Type_02 { get => _iSensor_Type_02; protected set => _iSensor_Type_02 = value; }

        public HValueStatus<byte> iSensor_Unit_01 { get => _iSensor_Unit_01; protected set => _iSensor_Unit_01 = value; }
      
        public HValueStatus<byte> iSensor_Unit_02 { get => _iSensor_Unit_02; protected set => _iSensor_Unit_02 = value; }
       
        public HValueStatus<float> iSensor_Value_01 { get => _iSensor_Value_01; protected set => _iSensor_Value_01 = value; }
      
        public HValueStatus<float> iSensor_Value_02 { get => _iSensor_Value_02; protected set => _iSensor_Value_02 = value; }
       
        public HValueStatus<byte> iSensor_Status_01 { get => _iSensor_Status_01; protected set => _iSensor_Status_01 = value; }
       
        public HValueStatus<byte> iSensor_Status_02 { get => _iSensor_Status_02; protected set => _iSensor_Status_02 = value; }
       
        public HValueStatus<uint> iSensor_SN_01 { get => _iSensor_SN_01; protected set => _iSensor_SN_01 = value; }
       
        public HValueStatus<uint> iSensor_SN_02 { get => _iSensor_SN_02; protected set => _iSensor_SN_02 = value; }
        
        public HValueStatus<float> iSensor_Lower_Limit_01 { get => _iSensor_Lower_Limit_01; protected set => _iSensor_Lower_Limit_01 = value; }
        
        public HValueStatus<float> iSensor_Lower_Limit_02 { get => _iSensor_Lower_Limit_02; protected set => _iSensor_Lower_Limit_02 = value; }
       
        public HValueStatus<float> iSensor_Upper_Limit_01 { get => _iSensor_Upper_Limit_01; protected set => _iSensor_Upper_Limit_01 = value; }
        
        public HValueStatus<float> iSensor_Upper_Limit_02 { get => _iSensor_Upper_Limit_02; protected set => _iSensor_Upper_Limit_02 = value; }
       
        public HValueStatus<float> iSensor_Min_Span_01 { get => _iSensor_Min_Span_01; protected set => _iSensor_Min_Span_01 = value; }
       
        public HValueStatus<float> iSensor_Min_Span_02 { get => _iSensor_Min_Span_02; protected set => _iSensor_Min_Span_02 = value; }
       
        public HValueStatus<float> iSensor_2Wire_Offset_01 { get => _iSensor_2Wire_Offset_01; protected set => _iSensor_2Wire_Offset_01 = value; }
        
        public HValueStatus<float> iSensor_2Wire_Offset_02 { get => _iSensor_2Wire_Offset_02; protected set => _iSensor_2Wire_Offset_02 = value; }
      
        public HValueStatus<float> iSensor_Damping_01 { get => _iSensor_Damping_01; protected set => _iSensor_Damping_01 = value; }
       
        public HValueStatus<float> iSensor_Damping_02 { get => _iSensor_Damping_02; protected set => _iSensor_Damping_02 = value; }
     
        public HValueStatus<byte> iWire_01 { get => _iWire_01; protected set => _iWire_01 = value; }
        
        public HValueStatus<byte> iWire_02 { get => _iWire_02; protected set => _iWire_02 = value; }
        
        public  HValueStatus<byte> iCJC_Type_01 { get => _iCJC_Type_01; protected set => _iCJC_Type_01 = value; }
      
        public HValueStatus<byte> iCJC_Type_02 { get => _iCJC_Type_02; protected set => _iCJC_Type_02 = value; }
       
        /// <summary>
        /// Unlike the surrounding wrappers, the two CJC unit wrappers are protected as a whole, so
        /// code outside the class hierarchy cannot read the cached CJC unit values; it sees only
        /// the separate CJCUnit01/CJCUnit02 auto-properties.
        /// </summary>
        protected HValueStatus<byte> 
            iCJC_Unit_01 { get => _iCJC_Unit_01; set => _iCJC_Unit_01 = value; }
      
        protected HValueStatus<byte> 
            iCJC_Unit_02 { get => _iCJC_Unit_02; set => _iCJC_Unit_02 = value; }
       
        public HValueStatus<float> iCJC_Fixed_Value_01 { get => _iCJC_Fixed_Value_01; protected set => _iCJC_Fixed_Value_01 = value; }
       
        public HValueStatus<float> iCJC_Fixed_Value_02 { get => _iCJC_Fixed_Value_02; protected set => _iCJC_Fixed_Value_02 = value; }
        

        public HValueStatus<float> iSensor_Lower_Trim_Point_01 { get => _iSensor_Lower_Trim_Point_01; protected set => _iSensor_Lower_Trim_Point_01 = value; }
       
        public HValueStatus<float> iSensor_Upper_Trim_Point_01 { get => _iSensor_Upper_Trim_Point_01; protected set => _iSensor_Upper_Trim_Point_01 = value; }
       
        public HValueStatus<float> iSensor_Lower_Trim_Point_02 { get => _iSensor_Lower_Trim_Point_02; protected set => _iSensor_Lower_Trim_Point_02 = value; }
       
        public HValueStatus<float> iSensor_Upper_Trim_Point_02 { get => _iSensor_Upper_Trim_Point_02; protected set => _iSensor_Upper_Trim_Point_02 = value; }
        

        public HValueStatus<float> iSensor_Trim_Single_Point_01 { get => _iSensor_Trim_Single_Point_01; protected set => _iSensor_Trim_Single_Point_01 = value; }
      
        public HValueStatus<float> iSensor_Trim_Single_Point_02 { get => _iSensor_Trim_Single_Point_02; protected set => _iSensor_Trim_Single_Point_02 = value; }
        

        public HValueStatus<float> iSensor_Trim_Min_Span_01 { get => _iSensor_Trim_Min_Span_01; protected set => _iSensor_Trim_Min_Span_01 = value; }
       
        public HValueStatus<float> iSensor_Trim_Min_Span_02 { get => _iSensor_Trim_Min_Span_02; protected set => _iSensor_Trim_Min_Span_02 = value; }
       
        public HValueStatus<float> iSensor_Trim_Upper_Limit_01 { get => _iSensor_Trim_Upper_Limit_01; protected set => _iSensor_Trim_Upper_Limit_01 = value; }
        
        public HValueStatus<float> iSensor_Trim_Upper_Limit_02 { get => _iSensor_Trim_Upper_Limit_02; protected set => _iSensor_Trim_Upper_Limit_02 = value; }
        
        public HValueStatus<float> iSensor_Trim_Lower_Limit_01 { get => _iSensor_Trim_Lower_Limit_01; protected set => _iSensor_Trim_Lower_Limit_01 = value; }
        
        public HValueStatus<float> iSensor_Trim_Lower_Limit_02 { get => _iSensor_Trim_Lower_Limit_02; protected set => _iSensor_Trim_Lower_Limit_02 = value; }
      
        public HValueStatus<float> iSensor_Trim_Lower_Min_Limit_01 { get => _iSensor_Trim_Lower_Min_Limit_01; protected set => _iSensor_Trim_Lower_Min_Limit_01 = value; }
        
        public HValueStatus<float> iSensor_Trim_Lower_Min_Limit_02 { get => _iSensor_Trim_Lower_Min_Limit_02; protected set => _iSensor_Trim_Lower_Min_Limit_02 = value; }
       
        public HValueStatus<float> iSensor_Trim_Upper_Min_Limit_01 { get => _iSensor_Trim_Upper_Min_Limit_01; protected set => _iSensor_Trim_Upper_Min_Limit_01 = value; }
        
        public HValueStatus<float> iSensor_Trim_Upper_Min_Limit_02 { get => _iSensor_Trim_Upper_Min_Limit_02; protected set => _iSensor_Trim_Upper_Min_Limit_02 = value; }
 
        public HValueStatus<float> iSensor_Trim_Lower_Max_Limit_01 { get => _iSensor_Trim_Lower_Max_Limit_01; protected set => _iSensor_Trim_Lower_Max_Limit_01 = value; }
      
        public HValueStatus<float> iSensor_Trim_Lower_Max_Limit_02 { get => _iSensor_Trim_Lower_Max_Limit_02; protected set => _iSensor_Trim_Lower_Max_Limit_02 = value; }
       
        public HValueStatus<float> iSensor_Trim_Upper_Max_Limit_01 { get => _iSensor_Trim_Upper_Max_Limit_01; protected set => _iSensor_Trim_Upper_Max_Limit_01 = value; }
  
        public HValueStatus<float> iSensor_Trim_Upper_Max_Limit_02 { get => _iSensor_Trim_Upper_Max_Limit_02; protected set => _iSensor_Trim_Upper_Max_Limit_02 = value; }

        #endregion

        #region Trim
        /// <summary>
        /// 获取设备配合校正信息
        /// </summary>
        /// <param name="sensorNo">传感器序号</param>
        /// <param name="trimInfo">单位;URV;LRV.如"°C;+100;-200" 或 ";;"</param>
        /// <param name="lrv">输出下限校正点,XX 如果校验出错则为NaN</param>
        /// <param name="urv">输出上限校正点,XX 如果校验出错则为NaN</param>
        /// <returns>true:支持, false:不支持XX</returns>
        public virtual bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            lrv = Single.NaN;
            urv = Single.NaN;
            try
            {
                // LRV is read before URV. If ReadLRV throws, ReadURV never runs and urv keeps the
                // NaN assigned above.
                ReadLRV(true, out lrv);
                ReadURV(true, out urv);
            }
            catch (HartException ex)
            {
                // A warning-level HartException leaves lrv and urv as they were when the exception
                // was raised. Any other HartException resets both to NaN. Exceptions of other
                // types are not caught and reach the caller.
                if (!ex.Error.IsWarning)
                {
                    lrv = Single.NaN;
                    urv = Single.NaN;
                }
            }
            // Whatever the reads produced, this base version reports trim as unsupported with a
            // null trimInfo. A device that supports trim has to override the method to fill the
            // "unit;URV;LRV" string array and return true.
            trimInfo = null;
            return false;
        }


        #endregion

        #region Validation Methods

        /// <summary>
        /// Does nothing when the error is null, carries no error, or is only a warning. In every
        /// other case it throws a HartException, first trying to give the error a readable message
        /// taken from the response code of the parameter's read or write command.
        /// </summary>
        protected void ManagerPropertyHartError(string paramName, HartError error, bool isWriteCmd = false)
        {
            if (!HartError.IsNullOrNoError(error) && !error.IsWarning)
            {
                // If no parameter matches paramName, the message is left as it is, but the
                // exception is still thrown below.
                Param p = FindParam(paramName);
                if (p != null)
                {
                    ResponseCode code;
                    
                    // isWriteCmd picks which command of the parameter the response code is looked
                    // up against: WriteCommand for writes, ReadCommand otherwise.
                    if (isWriteCmd)
                    {
                        code = GetResponseCode(error, p.WriteCommand);
                    }
                    else
                    {
                        code = GetResponseCode(error, p.ReadCommand);
                    }

                    // The message is replaced only when it is empty or is exactly the generic
                    // "Command response error." text. Any more specific message already on the
                    // error is kept, for example one set by a lower layer.
                    if (String.IsNullOrEmpty(error.Message) ||
                        error.Message.Equals("Command response error."))
                        error.Message = code.Description;
                }

                throw new HartException(error);
            }
        }

        #endregion

        #region Ctors 

        /// <summary>
        /// Passes the HART connection and device identifier straight to HartDDDevice. It adds
        /// nothing to TemperatureSensorsCommandParsers, so until a derived class registers parsers
        /// every command goes to the base parser.
        /// </summary>
        public HartTemperatureTransmitterDevice(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
        }

        /// <summary>
        ///  获取当前设备的命令解析器
        /// </summary>
        /// <returns>命令解析器 如果没有返回null</returns>
        protected override CommandParserHandler GetCommandParser(byte command)
        {
            // Example: if a derived class registers a parser for command 140, a lookup of 140
            // returns that parser, while a lookup of any unregistered byte falls through to
            // base.GetCommandParser.
            if (TemperatureSensorsCommandParsers.Keys.Contains(command))
            {
                return TemperatureSensorsCommandParsers[command];
            }
            else
            {
                return base.GetCommandParser(command);
            }
        }
        #endregion

        #region Temperature Device Properties

        /// <summary>
        /// 传感器变送信号类型
        /// </summary>
        public virtual TemperatureSensor TransferSensor
        {
            // Only this class and derived classes can set it. Nothing here assigns it and
            // GetTransferSensor returns null, so it reads null unless a derived device sets it.
            get;
            protected set;
        }


        /// <summary>
        /// These virtual auto-properties keep their own storage and are not linked to the
        /// HValueStatus fields above. Reading SensorType01, for instance, returns whatever was last
        /// assigned to it, not the cached _iSensor_Type_01.
        /// </summary>
        public virtual Byte SensorType01
        {
            get;
            set;
        }
        public virtual Byte SensorType02
        {
            get;
            set;
        }
        public virtual float SensorValue01
        {
            get;
            set;
        }
        public virtual float SensorValue02
        {
            get;
            set;
        }
        public virtual float SensorDamping01
        {
            get;
            set;
        }
        public virtual float SensorDamping02
        {
            get;
            set;
        }
        public virtual Byte SensorUnit01
        {
            get;
            set;
        }
        public virtual Byte SensorUnit02
        {
            get;
            set;
        }
        public virtual float SensorLowerLimit01
        {
            get;
            set;
        }


        public virtual float SensorLowerLimit02
        {
            get;
            set;
        }


        public virtual float SensorUpperLimit01
        {
            get;
            set;
        }
        public virtual float SensorUpperLimit02
        {
            get;
            set;
        }
        public virtual float SensorMinSpan01
        {
            get;
            set;
        }
        public virtual float SensorMinSpan02
        {
            get;
            set;
        }


        public virtual uint SensorSN01
        {
            get;
            set;
        }
        public virtual uint SensorSN02
        {
            get;
            set;
        }
        public virtual Byte SensorStatus01
        {
            get;
            set;
        }
        public virtual Byte SensorStatus02
        {
            get;
            set;
        }
        /// <summary>
        /// 传感器1线制或2线制
        /// </summary>
        public virtual Byte Wires01
        {
            // Like the other auto-properties, it holds just the byte last assigned. GetWiresName
            // and GetWiresNames supply the display text, and both return empty results here.
            get;
            set;
        }
        public virtual Byte Wires02
        {
            get;
            set;
        }
        public virtual Byte CJCType01
        {
            get;
            set;
        }
        public virtual Byte CJCType02
        {
            get;
            set;
        }
        public virtual Byte CJCUnit01
        {
            get;
            set;
        }
        public virtual Byte CJCUnit02
        {
            get;
            set;
        }


        public virtual float CJCFixedValue01
        {
            get;
            set;
        }
        public virtual float CJCFixedValue02
        {
            get;
            set;
        }
        
        /// <summary>
        /// Reports the second sensor as disabled whatever _iIs_Sensor_02_Enabled holds; a
        /// dual-sensor device has to override this to expose sensor 2.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get { return false; }
        }

        public virtual SensorClass SensorClassType01
        {
            // The setter is protected, so callers outside the hierarchy cannot change the sensor
            // class, unlike the public-settable sensor type and unit properties.
            get;
            protected set;
        }

        public virtual SensorClass SensorClassType02
        {
            get;
            protected set;
        }

        public virtual bool IsCJCFixedValueEnable01
        {
            // Capability flags for the CJC fixed value and the 2-wire offset default to false for
            // both sensors. Derived devices override them to enable those settings, independently
            // of whether the value properties hold anything.
            get { return false; }
        }

        public virtual bool IsCJCFixedValueEnable02
        {
            get { return false; }
        }
        public virtual bool IsSensor2WireOffsetEnabled01
        {
            get { return false; }
        }

        public virtual bool IsSensor2WireOffsetEnabled02
        {
            get { return false; }
        }

        public virtual float Sensor2WireOffset01
        {
            get;
            set;
        }
        public virtual float Sensor2WireOffset02
        {
            get;
            set;
        }

        public override bool IsTemperatureHart
        {
            get
            {
                // Always true here, marking every instance of this class and its subclasses as a
                // temperature HART device for base-class checks.
                return true;
            }
        }
        /// <summary>
        /// 转换单位UnitId
        /// </summary>
        public UInt16 HartConformUnitID { get; set; }


        /// <summary>
        /// Hart Sensor的Unit, 与对应的Core TemperatureUnit, ElectricUnit, Resistance互斥。
        /// </summary>
        public UInt16 TargetTrimSensorUnitID
        {
            get => targetTrimSensorUnitID;
            set
            {
                // The mapped system unit is recomputed only on an actual change. Setting the same
                // ID twice costs no lookup, and setting 0 as the first value leaves
                // TargetTrimSensorSystemUnit null.
                if (targetTrimSensorUnitID != value)
                {
                    targetTrimSensorUnitID = value;
                    // The unit mapping is refreshed in the same step as the ID is stored, so the
                    // two stay consistent as long as the ID is changed only through this setter.
                    targetTrimSensorSystemUnit = HUnitMaps.GetSystemUnitId(targetTrimSensorUnitID);
                }
            }
        }

        public  virtual Unit TargetTrimSensorSystemUnit
        {
            // Read-only. It changes only as a side effect of setting TargetTrimSensorUnitID.
            get => targetTrimSensorSystemUnit;
        }
        /// <summary>
        /// 转换UI的Unit， 直接为XmasCE.Application.Core.TemperatureUnit, ElectricUnit, ResistanceUnit
        /// </summary>
        public virtual TemperatureUnit ConformTrimUnit
        {
            get => conformTrimUnit;
            set
            {
                // A null assignment is ignored, so the previous unit and its HART ID stay in
                // place; there is no way to clear the unit back to null through this setter.
                if (value != null)
                {
                    conformTrimUnit = value;
                    // The HART ID found for the unit's Id is written to the protected
                    // hartConformUnitID field, which is storage separate from the public
                    // auto-property HartConformUnitID.
                    HUnitMaps.GetHartUnitId(value.Id, out hartConformUnitID);
                }
            }
        }
        /// <summary>
        /// 上限校正点
        /// </summary>
        public virtual float SensorUpperTrimPoint01
        {
            get;
            set;
        }
        /// <summary>
        /// Trim points, limits and single-point values below are plain virtual auto-properties,
        /// separate from the matching _iSensor_Trim fields; derived devices that talk to hardware
        /// override them.
        /// </summary>
        public virtual float SensorLowerTrimPoint01
        {
            get;
            set;
        }

        public virtual float SensorLowerTrimPoint02
        {
            get;
            set;
        }
        public virtual float SensorUpperTrimPoint02
        {
            get;
            set;
        }

        public virtual float SensorTrimUpperLimit01
        {
            get;
            set;
        }

        public virtual float SensorTrimUpperLimit02
        {
            get;
            set;
        }

        public virtual float SensorTrimLowerLimit01
        {
            get;
            set;
        }

        public virtual float SensorTrimLowerLimit02
        {
            get;
            set;
        }
        public virtual float SensorTrimMinSpan01
        {
            get;
            set;
        }

        public virtual float SensorTrimMinSpan02
        {
            get;
            set;
        }

        public virtual float SensorTrimLowerMinLimit01
        {
            get;
            set;
        }
        public virtual float SensorTrimLowerMinLimit02
        {
            get;
            set;
        }
        public virtual float SensorTrimUpperMinLimit01
        {
            get;
            set;
        }

        public virtual float SensorTrimUpperMinLimit02
        {
            get;
            set;
        }
        public virtual float SensorTrimLowerMaxLimit01
        {
            get;
            set;
        }
        public virtual float SensorTrimLowerMaxLimit02
        {
            get;
            set;
        }
        public virtual float SensorTrimUpperMaxLimit01
        {
            get;
            set;
        }
        public virtual float SensorTrimUpperMaxLimit02
        {
            get;
            set;
        }
        public virtual float SensorTrimSinglePoint01
        {
            get;
            set;
        }
        public virtual float SensorTrimSinglePoint02
        {
            get;
            set;
        }


        /// <summary>
        /// Per-sensor trim-restore value with no backing HValueStatus field in this class. It holds
        /// only what was last assigned unless overridden.
        /// </summary>
        public virtual Byte SensorTrimRestore01
        {
            get;
            set;
        }
        public virtual Byte SensorTrimRestore02
        {
            get;
            set;
        }

        public virtual TrimInfoMode DeviceTrimInfoMode 
        {
            // Unknown by default, which tells callers this device has not declared how it presents
            // trim information.
            get { return TrimInfoMode.Unknown; }
        }


        public virtual string GetSensorName(int sensorNo, byte value)
        {
            // Default name lookups return empty strings and empty dictionaries. Callers can
            // therefore treat "no names" as a normal result instead of handling null.
            return String.Empty;
        }

        public virtual Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return new Dictionary<byte, string>();
        }
        /// <summary>
        /// 用于传感器的传感器1线制或传感器2线制  对应传感器1
        /// </summary>
        /// <param name="value">Byte</param>
        /// <returns> string</returns>
        public virtual string GetWiresName(Byte value)
        {
            return string.Empty;
        }
        /// <summary>
        /// 用于传感器的传感器1线制或传感器2线制  对应传感器1
        /// </summary>
        public virtual Dictionary<Byte, string> GetWiresNames()
        {
            return new Dictionary<Byte, string>();
        }
        /// <summary>
        /// 用于传感器的传感器1线制或传感器2线制 对应传感器2
        /// </summary>
        public virtual Dictionary<Byte, string> GetSensor02WiresNames()
        {
            return new Dictionary<Byte, string>();
        }
        /// <summary>
        /// 用于传感器的传感器1线制或传感器2线制 对应传感器1 和传感器2
        /// </summary>
        public virtual Dictionary<Byte, string> Get2WireName()
        {
            return new Dictionary<Byte, string>();
        }
        public virtual string GetCJCTypeName(int sensorNo, Byte value)
        {
            return string.Empty;
        }
        public virtual string GetCJCUnitName(Byte value)
        {
            // Looks the code up in supportUnits. For example, 33 gives "°F", 250 gives "Not Used",
            // and an unlisted code such as 99 gives an empty string.
            if (supportUnits.ContainsKey(value))
            {
                return supportUnits[value];
            }
            else
            {
                return string.Empty;
            }

        }
        public virtual Dictionary<Byte, string> GetCJCTypeNames(int sensorNo)
        {
            return new Dictionary<Byte, string>();
        }
        public virtual Dictionary<Byte, string> GetCJCUnitNames()
        {
            // Builds a new dictionary on each call, so a caller may modify the result without
            // affecting later calls. It lists only the four temperature units 32 to 35, without
            // mV, Ω or "Not Used".
            Dictionary<Byte, string> unitNames = new Dictionary<Byte, string>();
            unitNames.Add(32, "°C");
            unitNames.Add(33, "°F");
            unitNames.Add(34, "°R");
            unitNames.Add(35, "K");
            return unitNames;
        }
        /// <summary>
        /// 用于 传感器1单位和 传感器2单位
        /// </summary>
        public virtual Dictionary<Byte, string> GetSensorTCUnitNames()
        {
            // Thermocouple-style choices: the four temperature units plus mV (36), but not Ω (37).
            Dictionary<Byte, string> unitNames = new Dictionary<Byte, string>();
            unitNames.Add(32, "°C");
            unitNames.Add(33, "°F");
            unitNames.Add(34, "°R");
            unitNames.Add(35, "K");
            unitNames.Add(36, "mV");
            return unitNames;
        }
        /// <summary>
        /// 用于 传感器1单位 作为 传感器2 的RTD输出方式 的可选项
        /// </summary>
        public virtual Dictionary<Byte, string> GetSensorResistanceUnitNames()
        {
            // Only Ω (37), for a sensor used as a resistance output.
            Dictionary<Byte, string> unitNames = new Dictionary<Byte, string>();
            unitNames.Add(37, "Ω");
            return unitNames;
        }
        /// <summary>
        /// 用于 传感器1单位 作为 传感器2 的ET 的输出方式的可选项
        /// </summary>
        public virtual Dictionary<Byte, string> GetSensorElectricUnitNames()
        {
            // Only mV (36), for a sensor used as an electric output.
            Dictionary<Byte, string> unitNames = new Dictionary<Byte, string>();
            unitNames.Add(36, "mV");
            return unitNames;
        }

        /// <summary>
        /// 用于 传感器1单位 作为 传感器2 的RTD的连接，得到其可选项
        /// </summary>
        public virtual Dictionary<Byte, string> GetSensorRTDUnitNames()
        {
            // RTD-style choices: the four temperature units plus Ω (37), but not mV (36), which
            // mirrors the thermocouple list above.
            Dictionary<Byte, string> unitNames = new Dictionary<Byte, string>();
            unitNames.Add(32, "°C");
            unitNames.Add(33, "°F");
            unitNames.Add(34, "°R");
            unitNames.Add(35, "K");
            unitNames.Add(37, "Ω");
            return unitNames;

        }


        public virtual string GetSensorUnitName(byte value)
        {
            // Uses the same supportUnits table as GetCJCUnitName, so unlisted codes return an
            // empty string and 250 returns "Not Used".
            if (supportUnits.ContainsKey(value))
            {
                return supportUnits[value];
            }
            else
            {
                return string.Empty;
            }
        }

        public virtual string GetSensorStatusName(Byte value)
        {
            // No status codes are named in this class, so every status byte maps to an empty
            // string until a derived device overrides this.
            return string.Empty;
        }

        /// <summary>
        /// 映射出转换器的相关量
        /// </summary>
        public virtual TemperatureSensor GetTransferSensor(string sensorType)
        {
            // Returns null for every sensor type string here. Callers must handle null, and
            // TransferSensor is not set by this method.
            return null;
        }

        #endregion


    }


}

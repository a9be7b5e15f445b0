/*
 * Adds single-sensor temperature transmitter support, where the sensor configuration is three
 * bytes: sensor type, linear mode and cold-junction compensation (CJC) type. Property getters send
 * HART read commands. The parsers registered in the constructor for those commands copy reply
 * bytes into cached HValueStatus fields and mark them Valid, and the getters then return the
 * cached values. Before each read or write the affected fields are marked Invalid, so only a
 * parsed reply makes them Valid again. Writes resend all three configuration bytes, reading
 * missing ones first. A unit change rewrites the linear mode, and a sensor type change can force a
 * unit change.
 */
using System.Collections.Generic;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using System.Threading;
using System.Runtime.Remoting.Messaging;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// PN200A
    /// </summary>
    public class VDD_0017_09_02 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Cached linear-mode byte. It is filled from byte 1 of a configuration reply or set by
        /// WritePVUnit from the unit code, and it is sent as byte 1 of every sensor-type write.
        /// </summary>
        protected HValueStatus<byte> _iLinear_Mode;
        /// <summary>
        /// Type codes and names used by GetSensorClass, GetSensorName and GetSensorNames. Code 8
        /// has no entry, so GetSensorClass gives Error for it.
        /// </summary>
        protected Dictionary<byte, string> supportSensors = new Dictionary<byte, string>
                                                               {
                                                                   {0, "MV"}, //无限制
                                                                   {1, "T/C E"}, //热电偶断线检查
                                                                   {2, "T/C J"}, //热电偶断线检查
                                                                   {3, "T/C K"}, //热电偶断线检查
                                                                   {4, "T/C N"}, //热电偶断线检查
                                                                   {5, "T/C T"}, //热电偶断线检查
                                                                   {6, "T/C S"}, //热电偶断线检查
                                                                   {7, "T/C R"}, //热电偶断线检查
                                                                   {9, "JPT100"}, //     δ为3.85
                                                                   {10, "PT100D"}, //   δ为3.91
                                                                   {11, "PT200"},//     δ为3.85
                                                                   {0x0c, "OHM"},//     断线警报在设定为0欧时无效
                                                                   {0x0d, "PT1000"},

                                                               };
        //保护性支持的接线方式
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>
                                                              {
                                                                  {0, "3Wire"},
                                                                  {1, "4Wire"},

                                                              };

        //保护性支持的冷端补偿类型
        private Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>
                                                              {
                                                                  {0, "Int"},
                                                                  {1, "Ext"},

                                                              };


        #region 构造函数

        public VDD_0017_09_02(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Parsers are keyed by command number. The write-sensor-type reply carries the same
            // three configuration bytes as the read, so both use the same layout.
            TemperatureSensorsCommandParsers[(byte)CommandIndex.ReadSensorConfig] = Command136_ParseData;
            TemperatureSensorsCommandParsers[(byte)CommandIndex.WriteSensorType] = Command137_ParseData;
            TemperatureSensorsCommandParsers[(byte)CommandIndex.ReadWire] = Command138_ParseData;
            // Replies to trim commands 130 and 131 and to reset trim carry nothing the cache
            // needs.
            TemperatureSensorsCommandParsers[130] = Command130_ParseData;
            TemperatureSensorsCommandParsers[131] = Command131_ParseData;
            TemperatureSensorsCommandParsers[(byte)CommandIndex.ResetTrimCmd] = Command133_ParseData;
        }

        #endregion

        #region 解析列表

        /// <summary>
        /// Reply layout: byte 0 is the sensor type, byte 1 the linear mode and byte 2 the CJC type.
        /// An empty reply leaves all three fields as they were, which is normally Invalid after
        /// ReadSensorTypeAndCJCType.
        /// </summary>
        private HartError Command136_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iSensor_Type_01.Value = rcvFrame.Data[0];

                this._iSensor_Type_01.Status = HValueStatus.Valid;

                this._iLinear_Mode.Value = rcvFrame.Data[1];

                this._iLinear_Mode.Status = HValueStatus.Valid;

                this._iCJC_Type_01.Value = rcvFrame.Data[2];

                this._iCJC_Type_01.Status = HValueStatus.Valid;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Uses the same layout as Command136_ParseData, so a successful type or CJC write
        /// refreshes the cache from the bytes in the reply.
        /// </summary>
        private HartError Command137_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iSensor_Type_01.Value = rcvFrame.Data[0];

                this._iSensor_Type_01.Status = HValueStatus.Valid;

                this._iLinear_Mode.Value = rcvFrame.Data[1];

                this._iLinear_Mode.Status = HValueStatus.Valid;

                this._iCJC_Type_01.Value = rcvFrame.Data[2];

                this._iCJC_Type_01.Status = HValueStatus.Valid;
            }
            return HartError.NoError;
        }

        private HartError Command138_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // The wiring code is the fourth data byte (index 3) of the read-wire reply; the
                // earlier bytes are not used.
                this._iWire_01.Value = rcvFrame.Data[3];
                this._iWire_01.Status = HValueStatus.Valid;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Like the 131 and reset-trim parsers, this accepts any reply and returns NoError.
        /// </summary>
        private HartError Command130_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        private HartError Command131_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        private HartError Command133_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion


        #region HartDevice公开属性实现

        #region 基本信息

        /// <summary>
        /// 设备标定信息模式
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.SensorType; }
        }

        /// <summary>
        /// 是否开启第二传感器
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            // Only sensor 1 is handled; second-sensor features stay off.
            get { return false; }
        }

        #endregion

        #region 传感器1信息属性

        /// <summary>
        /// 获取传感器值
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float data = 0.0f;
                // Each get reads the primary variable from the device. An error is passed to
                // ManagerPropertyHartError as a read, and the getter returns the value ReadPV
                // assigned.
                HartError err = ReadPV(true, out data);
                ManagerPropertyHartError("SensorValue01", err, false);

                return data;
            }
        }


        /// <summary>
        /// 获取与设置传感器单位值
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte data = 0;
                HartError err = ReadPVUnitCode(false, out data);
                ManagerPropertyHartError("SensorUnit01", err, false);

                return data;
            }
            set
            {
                // WritePVUnit is overridden below, so setting the unit first rewrites the sensor
                // configuration with a linear mode derived from the new unit.
                HartError err = this.WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }



        /// <summary>
        /// 获取与设置传感器01的类型索引
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                // Each get marks type and CJC Invalid and reads again. If the read fails, the old
                // byte is returned while its status stays Invalid.
                HartError err = ReadSensorTypeAndCJCType();
                ManagerPropertyHartError("SensorType01", err, false);
                return _iSensor_Type_01.Value;

            }
            set
            {

                HartError err = WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", err, true);
                // After the type is written, the unit is brought in line: type 0 forces unit 36
                // and type 12 forces unit 37; other types keep the current unit.
                CheckPVUnit(value);

            }
        }

        /// <summary>
        /// 线性模式
        /// </summary>
        public HValueStatus<byte> iLinear_Mode
        {
            get { return _iLinear_Mode; }
            protected set { _iLinear_Mode = value; }
        }

        /// <summary>
        /// 获取传感器01的类型类别
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                // Uses only the cached type and does no device read. Until a configuration reply
                // has made the type Valid, the class is Error.
                if (iSensor_Type_01.IsGood)
                {
                    return this.GetSensorClass(iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.Error;
                }
            }
            protected set { }
        }

        /// <summary>
        /// 获取第一传感器接线方式
        /// </summary>
        public override byte Wires01
        {
            get
            {
                // The device is read only when the cached wiring is not Valid; later gets reuse
                // the cached byte.
                if (!_iWire_01.IsGood)
                {
                    HartError err = ReadSensorWires();
                    ManagerPropertyHartError("Wires01", err, false);
                }
                return _iWire_01.Value;
            }
        }

        /// <summary>
        /// 获取是否是自定义冷端补偿类型
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // True only when type and wiring are both cached Valid, the type is a thermocouple
                // (codes 1 to 8 per GetSensorClass) and the wiring code is 2. Everything comes
                // from cache, with no device read.
                if (iSensor_Type_01.Status != HValueStatus.Valid
                    || iWire_01.Status != HValueStatus.Valid)
                {
                    return false;
                }
                else
                {
                    if (SensorClassType01 == SensorClass.Thermocouple && iWire_01.Value == 2)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// 获取第一传感器的冷端补偿类型
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                // Shares ReadSensorTypeAndCJCType with SensorType01, so reading either property
                // refreshes both cached bytes.
                HartError err = ReadSensorTypeAndCJCType();
                this.ManagerPropertyHartError("CJCType01", err, false);

                return _iCJC_Type_01.Value;

            }
            set
            {
                // WriteCJCType keeps the cached sensor type and linear mode and replaces only the
                // CJC byte.
                HartError err = WriteCJCType(value);
                this.ManagerPropertyHartError("CJCType01", err, true);
            }
        }

        #endregion

        #region 标定与调整变量


        /// <summary>
        /// 指定标定传感器的下标定点
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                // The assigned value is not sent; command 131 goes out with no data bytes.
                HartError err = WriteLowerTrimValue();
                this.ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
            }
        }

        /// <summary>
        /// 获取与设置指定编号传感器的标定上限值
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                // Same as the lower point, but with command 130.
                HartError err = WriteUpperTrimValue();
                this.ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
            }
        }

        /// <summary>
        /// 传感器标定恢复
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                // Sends the reset-trim command with no data.
                HartError err = ResetSensorTrim();
                this.ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }

        #endregion

        #endregion

        #region 其它方法

        #region handle
        /// <summary>
        /// Type and CJC are invalidated before sending, so they are Valid afterwards only if a
        /// reply was parsed. Linear mode is not invalidated, although the same reply sets it.
        /// </summary>
        private HartError ReadSensorTypeAndCJCType()
        {
            this._iSensor_Type_01.Status = HValueStatus.Invalid;
        
            this._iCJC_Type_01.Status = HValueStatus.Invalid;

            return SendCommand((byte)CommandIndex.ReadSensorConfig, null);
        }

        private HartError WriteSensorType(byte type)
        {
            // The write needs all three bytes. If linear mode or CJC is not cached Valid, a read
            // fills them first; its error is reported against SensorType01, and the code here does
            // not check it before writing.
            if (!_iLinear_Mode.IsGood || !_iCJC_Type_01.IsGood)
            {
                HartError err = ReadSensorTypeAndCJCType();
                this.ManagerPropertyHartError("SensorType01", err, false);
            }

                // Invalidated so that only the reply parser restores them. The cached Value fields
                // are still used below to build the frame; for example, type 3 with linear mode 0
                // and CJC 1 sends bytes {3, 0, 1}.
                _iSensor_Type_01.Status = HValueStatus.Invalid;

                this._iCJC_Type_01.Status = HValueStatus.Invalid;


                return SendCommand((byte)CommandIndex.WriteSensorType,
                                       new byte[]
                                           {
                                               type,
                                               _iLinear_Mode.Value,
                                               _iCJC_Type_01.Value,
                                           });
        }

        private HartError ReadSensorWires()
        {

            // Invalidated so Wires01 reports a cached wiring only after the read-wire reply is
            // parsed.
            _iWire_01.Status = HValueStatus.Invalid;

            return SendCommand((byte)CommandIndex.ReadWire, null);

        }

        /// <summary>
        /// The order matters. First the sensor type is made known, then the linear mode is derived
        /// from the new unit, then the full configuration is written, and after a 500 ms pause the
        /// base unit write goes out. For example, unit 32 gives linear mode 0 and unit 36 gives 1.
        /// </summary>
        public override HartError WritePVUnit(byte pvUnitCode)
        {
            byte sensorType = 0;
            if (!_iSensor_Type_01.IsGood) //传感器类型未确定
            {
                // The SensorType01 getter sends a configuration read, which also refreshes linear
                // mode and CJC.
                sensorType = SensorType01;
            }
            else
            {
                sensorType = _iSensor_Type_01.Value;
            }

            // Overwrites the cached linear mode so WriteSensorType sends the new one. Marking it
            // Valid also lets WriteSensorType skip its own read when CJC is already cached.
            _iLinear_Mode.Value = GetLinearMode(pvUnitCode);
            _iLinear_Mode.Status = HValueStatus.Valid;
            HartError err = WriteSensorType(sensorType);
            ManagerPropertyHartError("SensorType01", err, true);

            // Pauses 500 ms between the configuration write and the unit write. The unit write
            // runs whatever the configuration write returned.
            Thread.Sleep(500);
            return base.WritePVUnit(pvUnitCode);
        }


        public byte GetLinearMode(byte unitCode)
        {
            // Unit codes 0 to 35 give linear mode 0 and all higher codes give 1; for example, 35
            // gives 0 and 36 gives 1.
            if (unitCode <= 35 )
            {
                return 0;
            }
            return 1;
        }

        public void CheckPVUnit(byte sensorType)
        {
            // Starts from the cached unit. Types 0 to 8 take the first branch and 9 to 13 the
            // second, and types above 13 change nothing.
            byte curUnitCode = _iSensor_Unit_01.Value;
            if (sensorType <= 8)   //热电偶
            {
                if (sensorType == 0) //MV
                {
                    curUnitCode = 36;
                }
            }
            else if (sensorType <= 13)//热电阻
            {
                if (sensorType == 12)
                {
                    curUnitCode = 37;
                }
            }

            // Only a different unit is written. It goes through the SensorUnit01 setter and so
            // through WritePVUnit, and because 36 and 37 are above 35, both set linear mode 1 and
            // rewrite the configuration again.
            if (curUnitCode != _iSensor_Unit_01.Value)
            {
                SensorUnit01 = curUnitCode;
            }
        }

        private HartError WriteCJCType(byte cjcType)
        {
            // Needs the cached type and CJC to be Valid, reading them first if not. Linear mode is
            // not checked here, so its cached byte is sent as it stands.
            if (!_iSensor_Type_01.IsGood || !_iCJC_Type_01.IsGood)
            {
                HartError err = ReadSensorTypeAndCJCType();
                this.ManagerPropertyHartError("SensorType01", err, false);
            }

                _iSensor_Type_01.Status = HValueStatus.Invalid;

                this._iCJC_Type_01.Status = HValueStatus.Invalid;

                return SendCommand((byte)CommandIndex.WriteSensorType,
                                   new byte[]
                                       {
                                           _iSensor_Type_01.Value,
                                           _iLinear_Mode.Value,
                                           cjcType,
                                       });
        }

        /// <summary>
        /// Lower trim uses command 131 and upper trim command 130, the same as VDD_0017.
        /// </summary>
        private HartError WriteLowerTrimValue()
        {
            return SendCommand(131, null);
        }

        private HartError WriteUpperTrimValue()
        {
            return SendCommand(130, null);
        }

        private HartError ResetSensorTrim()
        {
            return SendCommand((byte)CommandIndex.ResetTrimCmd, null);
        }

        #endregion

        #region 标定值获取处理
        /// <summary>
        /// 获取传感器的标定信息及上下限值
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="trimInfo">标定信息（上限值、下限值）</param>
        /// <param name="lrv">下限值</param>
        /// <param name="urv">上限值</param>
        /// <returns>是否获取信息成功</returns>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
          
            // A failed range read in the base call leaves lrv or urv NaN.
                base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
                // Upper value first: trimInfo[0] holds urv and trimInfo[1] holds lrv, formatted
                // with the current culture.
                trimInfo = new string[2] { urv.ToString(), lrv.ToString() };

            // Success means both range values are numbers. trimInfo is still filled when one of
            // them is NaN.
            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }
        #endregion

        #region 传感器支持查询

        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Codes missing from the table, including 8, give Error. For example, 3 gives
            // Thermocouple, 10 and 13 give Thermistance, and 0 gives MV.
            if (supportSensors.ContainsKey(sensorType))
            {
                // Type 12 (OHM) is checked before the ranges so that it counts as Resistance.
                if (sensorType == 12)
                {
                    return SensorClass.Resistance;
                }
                else if (sensorType == 0)
                {
                    return SensorClass.MV;
                }
                else if (sensorType >= 1 && sensorType <= 8)
                {
                    return SensorClass.Thermocouple;
                }
                else if (sensorType >=9 && sensorType <=11 || sensorType == 13)
                {
                    return SensorClass.Thermistance;
                }
                else if (sensorType == 251)
                {
                    return SensorClass.Error;
                }
            }
            return SensorClass.Error;
        }

         /// <summary>
        /// 获取指定编号传感器支持的类型
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="value">类型值</param>
        /// <returns>类型名称</returns>
        public override string GetSensorName(int sensorNo, byte value)
        {
            // Names come from this class's table first; other codes fall back to the base lookup.
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// 获取指定编号传感器支持的类型名称列表
        /// </summary>
        /// <param name="sensorNo">指定编号传感器</param>
        /// <returns>指定编号传感器支持类型，Key为类型Value为类型名称</returns>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // Returns the field itself rather than a copy, so a caller that edits the dictionary
            // changes what this device reports afterwards.
            return supportSensors; ;
        }



        /// <summary>
        /// 获取传感器接线方式
        /// </summary>
        /// <param name="value">接线方式值</param>
        /// <returns>传感器接线方式</returns>
        public override string GetWiresName(byte value)
        {
            // supportWires1 names code 0 as 3Wire and 1 as 4Wire; other codes go to the base
            // lookup.
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            return base.GetWiresName(value);
        }

        /// <summary>
        /// 获取传感器支持的所有接线方式列表
        /// </summary>
        public override Dictionary<byte, string> GetWiresNames()
        {
            // Offers only the wiring already read from the device: one entry when the cached code
            // is Valid and in supportWires1, otherwise an empty list.
            if (_iWire_01.IsGood&&supportWires1.ContainsKey(_iWire_01.Value))
            {
                Dictionary<byte, string> tmp = new Dictionary<byte, string>();
                tmp.Add(_iWire_01.Value, supportWires1[_iWire_01.Value]);
                return tmp;
            }
            else
                return new Dictionary<byte, string>();
        }

        /// <summary>
        /// 获取支持的两线制配置
        /// </summary>
        /// <returns>支持的两线制配置列表</returns>
        public override Dictionary<byte, string> Get2WireName()
        {
            // No two-wire options are offered.
            return new Dictionary<byte, string>();
        }

        /// <summary>
        /// 获取指定编号传感器冷端补偿类型
        /// </summary>
        /// <param name="sensorNo">传感器编号（从1开始）</param>
        /// <param name="value">类型值</param>
        /// <returns>冷端补偿类型</returns>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            // Only sensor 1 has CJC names; other sensor numbers give an empty string. Codes 0
            // (Int) and 1 (Ext) come from supportCJCTypes01, and other codes go to the base
            // lookup.
            if (sensorNo == 1)
            {
                if (supportCJCTypes01.ContainsKey(value))
                {
                    return supportCJCTypes01[value];
                }
                else return base.GetCJCTypeName(1, value);
            }
            else return string.Empty;
        }

        /// <summary>
        /// 获取指定编号传感器支持的冷端补偿类型列表
        /// </summary>
        /// <param name="sensorNo">传感器编号（从1开始）</param>
        /// <returns>冷端补偿类型列表，Key为类型索引值，Value为类型名称</returns>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {

            // Offers code 0 (Int) for any sensor number, even though GetCJCTypeName can also name
            // code 1 (Ext).
            Dictionary<byte, string> tmp = new Dictionary<byte, string>();
            tmp.Add(0, supportCJCTypes01[0]);
            return tmp;


        }
        #endregion

       
        #endregion
    }
}

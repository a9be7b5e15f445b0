/*
 * Drives a measuring board that switches between switch-contact, 30 V, mA and HART channels. It
 * reads live values through a chain of delegates: raw ADC or switch state, then a linear
 * calibration, a multiplicative ("active") calibration and an offset. SetChannel sets the relays
 * and 24 V supply, pauses or resumes the switch-sensing thread, and installs the delegates that
 * GetLiveData later calls. Calibration tables are read lazily from nonvolatile memory at fixed
 * addresses, and every table write is saved at once. Each write ends with SetGetRawValueDelegate
 * so GetLiveData picks up the new table objects. Zero relies on GetLiveData having run first,
 * because it reuses the last recorded reading.
 */
using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using SelreFen.OS;


namespace VALDENOR.Core.Platform.Electric
{
    public class ElectricBoard
    {
        /// <summary>
        /// Signature shared by the linear/multiplicative stage (Calculate) and the offset stage
        /// (CalculateOffset): a table and an input value go in, and the corrected value comes out.
        /// </summary>
        private delegate void GetCalibrationValueHandler(ElectricCalibrationData data, float value, out float result);

        #region 开关检测处理
        /// <summary>
        /// 开关检测线程
        /// </summary>
        private static System.Threading.Thread _SWTestThread = null;
        /// <summary>
        /// 开关检测线程挂起事件
        /// </summary>

        private static System.Threading.ManualResetEvent _SWSuspendEvent = null;
        //中断返回值
        private static bool IsInitIRQ = true;
        /// <summary>
        /// Written by the switch-sensing thread on each interrupt and read by GetRawValue_Sw; false
        /// until the first interrupt is handled.
        /// </summary>
        private static bool isSWClosed = false;

        /// <summary>
        /// The setter is public, so outside code can overwrite the state that the sensing thread
        /// maintains.
        /// </summary>
        public static bool IsSWClosed
        {
            get { return isSWClosed; }
            set {  isSWClosed = value;}
        }

        /// <summary>
        /// 开启开关检测
        /// </summary>
        public static void StartSwitchTest()
        {
            // IsInitIRQ flips to false on the first call, so the GPIO interrupt is initialized
            // only once for the life of the process.
            if (IsInitIRQ)
            {
                IsInitIRQ = false;
                Gpios.InitializeSWIRQ();
            }
            // The event is created signaled so a new thread passes its first WaitOne; on later
            // calls Set releases a thread that StopSwitchTest paused.
            if (_SWSuspendEvent == null)
                _SWSuspendEvent = new System.Threading.ManualResetEvent(true);
            else
                _SWSuspendEvent.Set();
            // Only one sensing thread is ever created and it never exits; later starts and stops
            // only toggle the event. As a background thread it does not keep the process alive.
            if (_SWTestThread == null)
            {
                _SWTestThread = new System.Threading.Thread(OnSWTesting);
                _SWTestThread.IsBackground = true;
                _SWTestThread.Start();
            }
        }

        /// <summary>
        /// 关闭开关检测
        /// </summary>
        public static void StopSwitchTest()
        {
            // Reset takes effect only at the top of the thread's loop; if the thread is already
            // blocked on the interrupt, it still handles the next interrupt before pausing.
            if (_SWSuspendEvent != null)
                _SWSuspendEvent.Reset();
        }

        /// <summary>
        /// Each pass waits on the resume gate, blocks with no timeout (-1) on the switch interrupt,
        /// updates IsSWClosed if the wait returned 0, then clears the interrupt.
        /// </summary>
        private static void OnSWTesting()
        {
            while (true)
            {
                _SWSuspendEvent.WaitOne();

                int waitre = Native.WaitForSingleObject(Gpios.SWIRQEvent, -1);
                if (waitre == 0)
                {
                    
                    #region 新的验证
                    // Reads ChannelCode without locking, so a SetChannel running at the same
                    // moment can change the polarity used for this interrupt.
                    if (ChannelCode == EInternalChannelCode.MEA_SW_PNP)
                    {
                        // For PNP wiring a high level means open, for example high → IsSWClosed =
                        // false; for MEA_SW and MEA_SW_NPN a high level means closed.
                        IsSWClosed = Gpios.IsSWIOHighLevel ? false : true;
                    }
                    else
                    {
                        IsSWClosed = Gpios.IsSWIOHighLevel ? true : false;
                    }
                
                    #endregion
                }
                // Runs after every wait, whatever its return value.
                Gpios.ClearSWIRQ();
            }
        }
        #endregion

        #region 24V处理
        /// <summary>
        /// 24V状态改变事件
        /// </summary>
        public static event On24VStateChangedEventHandler On24VStateChanged;
        
        /// <summary>
        /// Set once by the static constructor from the memory initialization result; stays false if
        /// that failed.
        /// </summary>
        public static bool IsMemoryNormal { get; set; } = false;
        
        /// <summary>
        /// 获取或设置24V是否开启
        /// </summary>
        public static bool Is24VEnable
        {
            get
            {
                return Gpios.Is24VEnable;
            }
            // Drives the GPIO first, then raises On24VStateChanged with the requested value, even
            // when the supply was already in that state.
            set
            {
                Gpios.Enable24V(value);
                On24VStateChanged?.Invoke(value);
            }
        }
        /// <summary>
        /// Set true by SetChannel for the three HART codes and reset to false by Change24VFlag when
        /// the timer fires.
        /// </summary>
        private static bool _is24VSetting = false;
        /// <summary>
        /// 获取或设置24V是否正在开启，用于显示在通道状态栏
        /// </summary>
        public static bool Is24VSetting
        {
            get
            {
                return _is24VSetting;
            }
            set
            {
                _is24VSetting = value;
            }
        }
        /// <summary>
        /// One-shot timer created disarmed in the static constructor. Each HART SetChannel re-arms
        /// it for 2000 ms, so repeated switches restart the countdown.
        /// </summary>
        private static System.Threading.Timer V24settingTimer = null;
        private static void Change24VFlag(object state)
        {
            Is24VSetting = false;
        }
        #endregion

        /// <summary>
        /// 获取当前通道类型
        /// </summary>
        public static EInternalChannelCode ChannelCode { get; private set; }

        #region 通道切换
        /// <summary>
        /// Runs once before the first use of any member, so memory initialization happens before
        /// any calibration table is read. A nonzero result is logged and leaves IsMemoryNormal
        /// false.
        /// </summary>
        static ElectricBoard()
        {
            int res = FM24CL64.Initialize();
            
            if (res != 0)
            {
                IsMemoryNormal = false;
                LogHelper.WriteError(typeof(ElectricBoard), $"FM24CL64.Initialize failed. error={res}");
            }
            else
            {
                IsMemoryNormal = true;
            }
            // Infinite due time and period keep the timer idle until SetChannel calls Change.
            V24settingTimer = new System.Threading.Timer(Change24VFlag, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// 外部设置通道
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static bool SetChannel(EInternalChannelCode code)
        {
            // SetChannel is the only method that takes syncObj.
            lock (syncObj)
            {
                // Keeps the outgoing code so the step after the switch can tell whether the board
                // is leaving MEA_HART_IPIR.
                EInternalChannelCode realCode = ChannelCode;
                ChannelCode = code;
                // Switch sensing is paused for every target code; only the switch cases below
                // resume it.
                StopSwitchTest();
                // All three delegates are cleared first. For switch targets
                // SetGetRawValueDelegate(None) installs only the raw reader, so GetLiveData passes
                // 0 or 1 straight through to every output.
                GetRawValue = null;
                GetCalculateValue = null;
                GetOffsetValue = null;
                // Stays None for the switch codes and for any unknown code, and
                // SetGetRawValueDelegate maps None to the switch reader.
                InternalADItem ADitem = InternalADItem.None;
                switch (code)
                {
                    case EInternalChannelCode.MEA_SW:
                    case EInternalChannelCode.MEA_SW_NPN:
                    case EInternalChannelCode.MEA_SW_PNP:
                        Gpios.K1_RESET();
                        Gpios.K2_SET();
                        StartSwitchTest();
                        // PNP mode is enabled only for MEA_SW_PNP; MEA_SW and MEA_SW_NPN disable
                        // it.
                        Gpios.EnableSwitchPNP(code == EInternalChannelCode.MEA_SW_PNP);
                        break;
                    case EInternalChannelCode.MEA_HART_IPIR:
                    case EInternalChannelCode.MEA_HART_EPIR:
                    case EInternalChannelCode.MEA_HART_EPER:
                        // Shows "setting" for 2000 ms; Change24VFlag clears it when the timer
                        // fires.
                        Is24VSetting = true;
                        V24settingTimer.Change(2000, System.Threading.Timeout.Infinite);
                        // EPIR uses K1 set with K2 reset; IPIR and EPER use both set, the same
                        // relay state as MEA_30MA.
                        if (code == EInternalChannelCode.MEA_HART_EPIR)
                        {
                            Gpios.K1_SET();
                            Gpios.K2_RESET();
                        }
                        else
                        {
                            Gpios.K1_SET();
                            Gpios.K2_SET();
                        }
                        ADitem = InternalADItem.MA;
                        // Only IPIR powers the 24 V supply; EPIR and EPER switch it off. Either
                        // way the setter raises On24VStateChanged.
                        if (code == EInternalChannelCode.MEA_HART_IPIR)
                            Is24VEnable = true;
                        else
                            Is24VEnable = false;

                        // All three HART codes turn the HART resistance on.
                        Gpios.SetHARTResistance(true);
                        break;
                    // The 30 V and 30 mA cases leave the 24 V supply and HART resistance as they
                    // were.
                    case EInternalChannelCode.MEA_30V:
                        Gpios.K1_RESET();
                        Gpios.K2_RESET();


                        ADitem = InternalADItem.V_30;
                        break;
                    case EInternalChannelCode.MEA_30MA:
                        Gpios.K1_SET();
                        Gpios.K2_SET();


                        ADitem = InternalADItem.MA;
                        
                        break;
                    default:
                        break;
                }
                // Is24VEnable is read back from the GPIO here. For example, going from IPIR to
                // MEA_30V leaves 24 V on, so this branch turns only the HART resistance off.
                if (Is24VEnable && realCode == EInternalChannelCode.MEA_HART_IPIR && code != realCode)
                {
                    Gpios.SetHARTResistance(false);
                }
                // Installs the raw reader and the tables for the new AD item before the converter
                // is configured for it.
                SetGetRawValueDelegate(ADitem);
                ADConfiguration.Config(ADitem);
                return true;
            }
        }
        #endregion

        #region 获取
        /// <summary>
        /// Every output starts as NaN and stays NaN until SetChannel has installed a raw reader.
        /// Each stage feeds the next: raw → linear → multiplicative → offset. A stage with no
        /// delegate or table passes its input through unchanged. Any exception is swallowed, and
        /// the outputs keep whatever had been assigned when it was thrown.
        /// </summary>
        public static void GetLiveData(out float rawValue, out float linearValue, out float multipleValue, out float offsetValue)
        {
            offsetValue = multipleValue = linearValue = rawValue = float.NaN;
            try
            {
                if (GetRawValue != null)
                {
                    GetRawValue(out rawValue);
                    if (GetCalculateValue!=null &&_linearData != null)
                        GetCalculateValue(_linearData, rawValue, out linearValue);
                    else
                        linearValue = rawValue;
                    if (GetCalculateValue != null && _multiData != null)
                        GetCalculateValue(_multiData, linearValue, out multipleValue);
                    else
                        multipleValue = linearValue;

                    // Records the negated pre-offset reading for Zero. For example, a
                    // multiplicative value of 0.12 stores -0.12; Zero saves that as the offset
                    // point, and CalculateOffset then adds -0.12 − 0, which brings later readings
                    // near 0.
                    _zeroOffset = -multipleValue;

                    // The offset stage takes the multiplicative result, not the linear one.
                    if (GetOffsetValue != null && _offsetData != null)
                        GetOffsetValue(_offsetData, multipleValue, out offsetValue);
                    else 
                        offsetValue = multipleValue;
                }
            }
            catch { }
        }

        /// <summary>
        /// Point at the tables of the current AD item. They are replaced only by
        /// SetGetRawValueDelegate, so a table object replaced by a property setter stays in use
        /// until that method runs again.
        /// </summary>
        private static ElectricCalibrationData _linearData, _multiData, _offsetData;
        private static float _zeroOffset = 0f;
        /// <summary>
        /// Zero accepts an offset only while its magnitude is below 60 × 0.01 = 0.6.
        /// </summary>
        private static float _zeroPrecent = 0.01f;
        private delegate void GetRawValueHandler(out float value);
        private static GetRawValueHandler GetRawValue;
        private static GetCalibrationValueHandler GetCalculateValue;
        private static GetCalibrationValueHandler GetOffsetValue;
        /// <summary>
        /// For None only GetRawValue changes, and the tables from the previous item stay assigned.
        /// GetCalculateValue is still null from SetChannel, however, so those tables are not
        /// applied.
        /// </summary>
        private static void SetGetRawValueDelegate(InternalADItem code)
        {
            switch (code)
            {
                case InternalADItem.None:
                    GetRawValue = GetRawValue_Sw;
                    break;
                case InternalADItem.V_30:
                    GetRawValue = GetRawValue_30V;
                    _linearData = CH_30V_Linear;
                    _multiData = CH_30V_Active;
                    _offsetData = CH_30V_Offset;
                    GetCalculateValue = Calculate;
                    GetOffsetValue = CalculateOffset;
                    break;
                case InternalADItem.MA:
                    GetRawValue = GetRawValue_mA;
                    _linearData = CH_mA_Linear;
                    _multiData = CH_mA_Active;
                    _offsetData = CH_mA_Offset;
                    
                    GetCalculateValue = Calculate;
                    GetOffsetValue = CalculateOffset;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns 1 for closed and 0 for open, with no calibration applied afterwards.
        /// </summary>
        private static void GetRawValue_Sw(out float value)
        {
            value = float.NaN;
            value = IsSWClosed ? 1 : 0;
        }
        /// <summary>
        /// Reads the shared converter's current code, so the result reflects the AD configuration
        /// most recently applied by SetChannel.
        /// </summary>
        private static void GetRawValue_mA(out float value)
        {
            value = float.NaN;
            uint adc = AD719X.Entity.ADCode;
            //用16欧负载电阻
            int resistance = 16;
            // The code is centred on 2^23. For adc = 1.1 × 2^23: (1.1 − 1) × 2.5 / 16 = 0.015625,
            // then × 200 gives 3.125 mA. Codes below 2^23 give negative values.
            double uin = ((adc / Math.Pow(2, 23)) - 1) * 2.5 / resistance;
            value = (float)(uin / 5 * 1000);//mA
        }
        private static void GetRawValue_30V(out float value)
        {
            value = float.NaN;
            // Uses the same converter reading as the mA path; only the scaling below differs.
            uint adc = AD719X.Entity.ADCode;
            int resistance = 8;//0.508mV=1V
            // For adc = 1.1 × 2^23: 0.1 × 2.5 / 8 = 0.03125, then × 1006005 / 10005 (about 100.55)
            // gives about 3.142 V.
            double uin = ((adc / Math.Pow(2, 23)) - 1) * 2.5/resistance;
            value = (float)(uin * 1006005.0 / 10005.0);//V
        }

        #endregion

        #region 线性校准参数设置
        private static object syncObj = new object();

        #region 电流校准数据

        //电流校准数据存储地址
        private static ushort _mALinearAddress = 0; private static ushort _mAFactoryMultiAddress = 256;
        /// <summary>
        /// Each table takes a 256-address slot: mA uses 0–1024 and 30 V uses 1280–2304. Moving an
        /// address can overlap a neighbouring table.
        /// </summary>
        private static ushort _mAUserMultiAddress = 512; private static ushort _mAActiveAddress = 768;
        private static ushort _mAOffsetAddress = 1024;
        

        /// <summary>
        /// Null means the table has not been loaded yet; the getter below fills it on first access.
        /// </summary>
        private static ElectricCalibrationData _CH_mA_Linear = null;
        /// <summary>
        /// The first get reads from memory and, if that yields nothing, uses the default table in
        /// memory without writing it back. The setter updates the cache and saves at once. The
        /// other table properties follow the same pattern.
        /// </summary>
        private static ElectricCalibrationData CH_mA_Linear
        {
            get
            {
                if (_CH_mA_Linear == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_mALinearAddress, ECalibrationItem.mA, false, out _CH_mA_Linear);
                    if (_CH_mA_Linear == null)
                        _CH_mA_Linear = Get_mADefaultCalibrationData();
                }
                return _CH_mA_Linear;
            }
            set
            {
                _CH_mA_Linear = value;
                ElectricCalibrationData.SaveBinaryData(_mALinearAddress, value);
            }
        }
        /// <summary>
        /// Factory multiplicative table. ClearMultiCalibrationData copies it into the active table
        /// when the user data is cleared.
        /// </summary>
        private static ElectricCalibrationData _CH_mA_FactoryMulti = null;
        private static ElectricCalibrationData CH_mA_FactoryMulti
        {
            get
            {
                if (_CH_mA_FactoryMulti == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_mAFactoryMultiAddress, ECalibrationItem.mA, false, out _CH_mA_FactoryMulti);
                    if (_CH_mA_FactoryMulti == null)
                        _CH_mA_FactoryMulti = Get_mADefaultCalibrationData();
                }
                return _CH_mA_FactoryMulti;
            }
            set
            {
                _CH_mA_FactoryMulti = value;
                ElectricCalibrationData.SaveBinaryData(_mAFactoryMultiAddress, value);

            }
        }
        /// <summary>
        /// User multiplicative table. It is reset to defaults whenever factory or linear data is
        /// written.
        /// </summary>
        private static ElectricCalibrationData _CH_mA_UserMulti = null;
        private static ElectricCalibrationData CH_mA_UserMulti
        {
            get
            {
                if (_CH_mA_UserMulti == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_mAUserMultiAddress, ECalibrationItem.mA, false, out _CH_mA_UserMulti);
                    if (_CH_mA_UserMulti == null)
                        _CH_mA_UserMulti = Get_mADefaultCalibrationData();
                }
                return _CH_mA_UserMulti;
            }
            set
            {
                _CH_mA_UserMulti = value;
                ElectricCalibrationData.SaveBinaryData(_mAUserMultiAddress, value);
            }
        }
        /// <summary>
        /// Active multiplicative table, the one GetLiveData applies through _multiData.
        /// </summary>
        private static ElectricCalibrationData _CH_mA_Active = null;
        private static ElectricCalibrationData CH_mA_Active
        {
            get
            {
                if (_CH_mA_Active == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_mAActiveAddress, ECalibrationItem.mA, false, out _CH_mA_Active);
                    if (_CH_mA_Active == null)
                        _CH_mA_Active = Get_mADefaultCalibrationData();
                }
                return _CH_mA_Active;
            }
            set
            {
                _CH_mA_Active = value;
                ElectricCalibrationData.SaveBinaryData(_mAActiveAddress, value);
            }
        }
        /// <summary>
        /// Offset tables are read with true as the third argument, while the other tables pass
        /// false. When nothing is read, the default is a single point with zero offset.
        /// </summary>
        private static ElectricCalibrationData _CH_mA_Offset = null;
        private static ElectricCalibrationData CH_mA_Offset
        {
            get
            {
                if (_CH_mA_Offset == null)
                {
                    // If the read yields nothing, the field stays null and the default below is
                    // used.
                    ElectricCalibrationData.ReadBinaryData(_mAOffsetAddress, ECalibrationItem.mA, true, out _CH_mA_Offset);
                    if (_CH_mA_Offset == null)
                        _CH_mA_Offset = Get_mADefaultOffsetCalibrationData(0f);
                }
                return _CH_mA_Offset;
            }
            set
            {
                _CH_mA_Offset = value;
                ElectricCalibrationData.SaveBinaryData(_mAOffsetAddress, value);
            }
        }
        /// <summary>
        /// Each measure value equals its standard value, so Calculate gives back its input. For
        /// example, 7 falls in the 0–15 segment with slope 1 and returns 7.
        /// </summary>
        public static ElectricCalibrationData Get_mADefaultCalibrationData()
        {
            List<EStandardPoint> standards = new List<EStandardPoint> {
                new EStandardPoint(ECalibrationItem.mA, -30, -40, -20),
                new EStandardPoint(ECalibrationItem.mA, -15, -20, -10),
                new EStandardPoint(ECalibrationItem.mA, 0, -5, +5),
                new EStandardPoint(ECalibrationItem.mA, 15, 10, 20),
                new EStandardPoint(ECalibrationItem.mA, 30, 20, 40)
            };

            List<float> tests = new List<float> { -30, -15, 0, 15, 30 };
            return new ElectricCalibrationData(standards, tests, SelreFen.Application.Core.ElectricUnit.mA.Id, DateTime.MinValue, true);
        }
        /// <summary>
        /// A single point with standard 0 and measure offset, so CalculateOffset adds offset − 0 to
        /// each reading.
        /// </summary>
        public static ElectricCalibrationData Get_mADefaultOffsetCalibrationData(float offset)
        {
            List<EStandardPoint> standards = new List<EStandardPoint>
            {
                new EStandardPoint(ECalibrationItem.mA, 0, -5, +5)
            };
            List<float> tests = new List<float> { offset };
            return new ElectricCalibrationData(standards, tests, SelreFen.Application.Core.ElectricUnit.mA.Id, DateTime.MinValue);
        }
        #endregion

        #region 电压校准数据 30V
        /// <summary>
        /// 30 V tables follow the mA slots, also 256 apart.
        /// </summary>
        private static ushort _30VLinearAddress = 1280;private static ushort _30VFactoryMultiAddress = 1536;
        private static ushort _30VUserMultiAddress = 1792; private static ushort _30VActiveAddress = 2048;
        private static ushort _30VOffsetAddress = 2304;
        

        private static ElectricCalibrationData _CH_30V_Linear = null;
        /// <summary>
        /// Same lazy load and immediate save as the mA linear table, using the 30 V address and
        /// default.
        /// </summary>
        private static ElectricCalibrationData CH_30V_Linear
        {
            get
            {
                if (_CH_30V_Linear == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_30VLinearAddress, ECalibrationItem.V_30, false, out _CH_30V_Linear);
                    if (_CH_30V_Linear == null)
                        _CH_30V_Linear = Get_30VDefaultCalibrationData();
                }
                return _CH_30V_Linear;
            }
            set
            {
                _CH_30V_Linear = value;
                ElectricCalibrationData.SaveBinaryData(_30VLinearAddress, value);
            }
        }
        private static ElectricCalibrationData _CH_30V_FactoryMulti = null;
        private static ElectricCalibrationData CH_30V_FactoryMulti
        {
            get
            {
                if (_CH_30V_FactoryMulti == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_30VFactoryMultiAddress, ECalibrationItem.V_30, false, out _CH_30V_FactoryMulti);
                    if (_CH_30V_FactoryMulti == null)
                        _CH_30V_FactoryMulti = Get_30VDefaultCalibrationData();
                }
                return _CH_30V_FactoryMulti;
            }
            set
            {
                _CH_30V_FactoryMulti = value;
                ElectricCalibrationData.SaveBinaryData(_30VFactoryMultiAddress, value);
            }
        }
        private static ElectricCalibrationData _CH_30V_UserMulti = null;
        private static ElectricCalibrationData CH_30V_UserMulti
        {
            get
            {
                if (_CH_30V_UserMulti == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_30VUserMultiAddress, ECalibrationItem.V_30, false, out _CH_30V_UserMulti);
                    if (_CH_30V_UserMulti == null)
                        _CH_30V_UserMulti = Get_30VDefaultCalibrationData();
                }
                return _CH_30V_UserMulti;
            }
            set
            {
                _CH_30V_UserMulti = value;
                ElectricCalibrationData.SaveBinaryData(_30VUserMultiAddress, value);
            }
        }
        private static ElectricCalibrationData _CH_30V_Active = null;
        private static ElectricCalibrationData CH_30V_Active
        {
            get
            {
                if (_CH_30V_Active == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_30VActiveAddress, ECalibrationItem.V_30, false, out _CH_30V_Active);
                    if (_CH_30V_Active == null)
                        _CH_30V_Active = Get_30VDefaultCalibrationData();
                }
                return _CH_30V_Active;
            }
            set
            {
                _CH_30V_Active = value;
                ElectricCalibrationData.SaveBinaryData(_30VActiveAddress, value);
            }
        }
        /// <summary>
        /// Read with true like the mA offset table; it defaults to a zero offset.
        /// </summary>
        private static ElectricCalibrationData _CH_30V_Offset = null;
        private static ElectricCalibrationData CH_30V_Offset
        {
            get
            {
                if (_CH_30V_Offset == null)
                {
                    ElectricCalibrationData.ReadBinaryData(_30VOffsetAddress, ECalibrationItem.V_30, true, out _CH_30V_Offset);
                    if (_CH_30V_Offset == null)
                    {
                        _CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(0f);
                    }
                }
                return _CH_30V_Offset;
            }
            set
            {
                _CH_30V_Offset = value;
                ElectricCalibrationData.SaveBinaryData(_30VOffsetAddress, value);
            }
        }
        /// <summary>
        /// Same points as the mA default but tagged with the volt unit; it also gives back its
        /// input.
        /// </summary>
        public static ElectricCalibrationData Get_30VDefaultCalibrationData()
        {
            List<EStandardPoint> standards = new List<EStandardPoint> {
                new EStandardPoint(ECalibrationItem.V_30,-30, -40, -20),
                new EStandardPoint(ECalibrationItem.V_30,-15, -20, -10),
                new EStandardPoint(ECalibrationItem.V_30,0, -5, +5),
                new EStandardPoint(ECalibrationItem.V_30,15, 10, 20),
                new EStandardPoint(ECalibrationItem.V_30,30, 20, 40)
            };

            List<float> tests = new List<float> { -30, -15, 0, 15, 30 };
            return new ElectricCalibrationData(standards, tests, SelreFen.Application.Core.ElectricUnit.V.Id, DateTime.MinValue, true);
        }
        /// <summary>
        /// Single-point table: CalculateOffset adds the offset to each 30 V reading.
        /// </summary>
        public static ElectricCalibrationData Get_30VDefaultOffsetCalibrationData(float offset)
        {
            List<EStandardPoint> standards = new List<EStandardPoint>
            {
                new EStandardPoint(ECalibrationItem.V_30, 0, -5, +5)
            };
            List<float> tests = new List<float> { offset };
            return new ElectricCalibrationData(standards, tests, SelreFen.Application.Core.ElectricUnit.V.Id, DateTime.MinValue);
        }
        #endregion

        #region 改变线性，需要改变active。//调零数据，所有道校准以后都要清空Active通道的零偏数据（校准前与调零前通道的零偏无关），
        //将厂家乘性数据拷贝到当前的active。
        public static bool ZeroFlag = false;
        /// <summary>
        /// Only MEA_30V and MEA_30MA are handled; other channels, including HART, return false.
        /// cancel = true stores a zero offset. Otherwise the value recorded by the last GetLiveData
        /// is stored, so a reading must have been taken on this channel first. For example, a
        /// reading of 0.4 gives offset -0.4, which is accepted; a reading of 0.8 is rejected and
        /// returns false.
        /// </summary>
        public static bool Zero(bool cancel)
        {
            bool result = false;
            float offset = 0;
            switch (ChannelCode)
            {
                case EInternalChannelCode.MEA_30V:
                    {
                        if (cancel)
                        {
                            CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(0);
                            // Re-run so _offsetData points at the new table object instead of the
                            // replaced one.
                            SetGetRawValueDelegate(InternalADItem.V_30);
                            result = true;
                        }
                        else
                        {
                            offset = _zeroOffset;
                            // Compares against the 0.6 bound; an offset at or above it leaves the
                            // stored table unchanged.
                            if (Math.Abs(offset) < 60f * _zeroPrecent)
                            {
                                CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(offset);
                                SetGetRawValueDelegate(InternalADItem.V_30);
                                result = true;
                            }
                        }
                    }
                    break;
                case EInternalChannelCode.MEA_30MA:
                    {
                        if (cancel)
                        {
                            CH_mA_Offset = Get_mADefaultOffsetCalibrationData(0);
                            SetGetRawValueDelegate(InternalADItem.MA);
                            result = true;
                        }
                        else
                        {
                            offset = _zeroOffset;
                            if (Math.Abs(offset) < 60f * _zeroPrecent)
                            {
                                CH_mA_Offset = Get_mADefaultOffsetCalibrationData(offset);
                                SetGetRawValueDelegate(InternalADItem.MA);
                                result = true;
                            }
                        }

                    }
                    break;
                default:
                    break;
            }
            return result;
        }
        #endregion
        
        /// <summary>
        /// Returns a new instance built from the cached table for the role; any role other than
        /// User reads the factory table. An unknown item gives null.
        /// </summary>
        public static ElectricCalibrationData GetMultiCalibrationData(CalibrationRole role, ECalibrationItem item)
        {
            ElectricCalibrationData result = null;
            switch (item)
            {
                case ECalibrationItem.mA:
                    if (role == CalibrationRole.User)
                        result = new ElectricCalibrationData(CH_mA_UserMulti);
                    else
                        result = new ElectricCalibrationData(CH_mA_FactoryMulti);
                    break;
                case ECalibrationItem.V_30:
                    if (role == CalibrationRole.User)
                        result = new ElectricCalibrationData(CH_30V_UserMulti);
                    else
                        result = new ElectricCalibrationData(CH_30V_FactoryMulti);
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Returns a new instance built from the cached offset table; an unknown item gives null.
        /// </summary>
        public static ElectricCalibrationData GetOffsetCalibrationData(ECalibrationItem item)
        {
            ElectricCalibrationData result = null;
            switch (item)
            {
                case ECalibrationItem.mA:
                    result = new ElectricCalibrationData(CH_mA_Offset);
                    break;
                case ECalibrationItem.V_30:
                    result = new ElectricCalibrationData(CH_30V_Offset);
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// 取线性校准数据
        /// </summary>
        /// <param name="item"></param>
        public static ElectricCalibrationData GetLinearCalibrationData(ECalibrationItem item)
        {
            ElectricCalibrationData result = null;
            switch (item)
            {
                case ECalibrationItem.mA:
                    result = new ElectricCalibrationData(CH_mA_Linear);
                    break;
                case ECalibrationItem.V_30:
                    result = new ElectricCalibrationData(CH_30V_Linear);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// 清除乘性校准点
        /// </summary>
        /// <param name="role"></param>
        /// <param name="item"></param>
        public static bool ClearMultiCalibrationData(CalibrationRole role, ECalibrationItem item)
        {
            // User clear: user data returns to defaults, active is rebuilt from factory data, and
            // the offset is zeroed. Any other role resets factory, user and active tables to
            // defaults. Linear data is kept in both cases.
            if (role == CalibrationRole.User)
            {
                switch (item)
                {
                    case ECalibrationItem.mA:
                        CH_mA_UserMulti = Get_mADefaultCalibrationData();
                        CH_mA_Active = new ElectricCalibrationData(CH_mA_FactoryMulti);
                        CH_mA_Offset = Get_mADefaultOffsetCalibrationData(0);
                        // Re-run so the pipeline uses the new active and offset objects.
                        SetGetRawValueDelegate(InternalADItem.MA);
                        break;
                    case ECalibrationItem.V_30:
                        CH_30V_UserMulti = Get_30VDefaultCalibrationData();
                        CH_30V_Active = new ElectricCalibrationData(CH_30V_FactoryMulti);
                        CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(0);
                        SetGetRawValueDelegate(InternalADItem.V_30);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (item)
                {
                    case ECalibrationItem.mA:
                        CH_mA_FactoryMulti = Get_mADefaultCalibrationData();
                        CH_mA_UserMulti = Get_mADefaultCalibrationData();
                        CH_mA_Active = Get_mADefaultCalibrationData();
                        CH_mA_Offset = Get_mADefaultOffsetCalibrationData(0);
                        SetGetRawValueDelegate(InternalADItem.MA);
                        break;
                    case ECalibrationItem.V_30:
                        CH_30V_FactoryMulti = Get_30VDefaultCalibrationData();
                        CH_30V_UserMulti = Get_30VDefaultCalibrationData();
                        CH_30V_Active = Get_30VDefaultCalibrationData();
                        CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(0);
                        SetGetRawValueDelegate(InternalADItem.V_30);
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// 写入乘性校准数据
        /// </summary>
        /// <param name="item"></param>
        /// <param name="data"></param>
        public static bool WriteMultiCalibrationData(CalibrationRole role, ECalibrationItem item, ElectricCalibrationData data)
        {
            // Data for the given role is also copied into the active table, and the offset is
            // always zeroed. A factory write also resets the user table to defaults.
            if (role == CalibrationRole.User)
            {
                switch (item)
                {
                    case ECalibrationItem.mA:
                        CH_mA_UserMulti = new ElectricCalibrationData(data);
                        CH_mA_Active = new ElectricCalibrationData(data);
                        CH_mA_Offset = Get_mADefaultOffsetCalibrationData(0);
                        SetGetRawValueDelegate(InternalADItem.MA);
                        break;
                    case ECalibrationItem.V_30:
                        CH_30V_UserMulti = new ElectricCalibrationData(data);
                        CH_30V_Active = new ElectricCalibrationData(data);
                        CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(0);
                        SetGetRawValueDelegate(InternalADItem.V_30);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (item)
                {
                    case ECalibrationItem.mA:
                        CH_mA_FactoryMulti = new ElectricCalibrationData(data);
                        CH_mA_Active = new ElectricCalibrationData(data);
                        CH_mA_UserMulti = Get_mADefaultCalibrationData();
                        CH_mA_Offset = Get_mADefaultOffsetCalibrationData(0);
                        SetGetRawValueDelegate(InternalADItem.MA);
                        break;
                    case ECalibrationItem.V_30:
                        CH_30V_FactoryMulti = new ElectricCalibrationData(data);
                        CH_30V_Active = new ElectricCalibrationData(data);
                        CH_30V_UserMulti = Get_30VDefaultCalibrationData();
                        CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(0);
                        SetGetRawValueDelegate(InternalADItem.V_30);
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// 写入线性校准数据
        /// </summary>
        /// <param name="item"></param>
        /// <param name="data"></param>
        public static bool WriteLinearCalibrationData(ECalibrationItem item, ElectricCalibrationData data)
        {
            // Writing linear data resets the multiplicative and offset stages to their identity
            // defaults before the new linear table is saved.
            switch (item)
            {
                case ECalibrationItem.mA:
                    CH_mA_UserMulti = Get_mADefaultCalibrationData();
                    CH_mA_FactoryMulti = Get_mADefaultCalibrationData();
                    CH_mA_Active = Get_mADefaultCalibrationData();
                    CH_mA_Offset = Get_mADefaultOffsetCalibrationData(0);
                    CH_mA_Linear = new ElectricCalibrationData(data);
                    SetGetRawValueDelegate(InternalADItem.MA);
                    break;
                case ECalibrationItem.V_30:
                    CH_30V_UserMulti = Get_30VDefaultCalibrationData();
                    CH_30V_Active = Get_30VDefaultCalibrationData();
                    CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(0);
                    CH_30V_Linear = new ElectricCalibrationData(data);
                    SetGetRawValueDelegate(InternalADItem.V_30);
                    break;
                default:
                    break;
            }
            return true;
        }
        /// <summary>
        /// 清除线性校准数据
        /// </summary>
        /// <param name="item"></param>
        public static bool ClearLinearCalibrationData(ECalibrationItem item)
        {
            // Restores the linear, active, user and offset tables to defaults, so readings pass
            // through the calibration stages unchanged.
            switch (item)
            {
                case ECalibrationItem.mA:
                    CH_mA_UserMulti = Get_mADefaultCalibrationData();
                    CH_mA_FactoryMulti = Get_mADefaultCalibrationData();
                    CH_mA_Active = Get_mADefaultCalibrationData();
                    CH_mA_Offset = Get_mADefaultOffsetCalibrationData(0);
                    CH_mA_Linear = Get_mADefaultCalibrationData();
                    SetGetRawValueDelegate(InternalADItem.MA);
                    break;
                case ECalibrationItem.V_30:
                    CH_30V_UserMulti = Get_30VDefaultCalibrationData();
                    CH_30V_Active = Get_30VDefaultCalibrationData();
                    CH_30V_Offset = Get_30VDefaultOffsetCalibrationData(0);
                    CH_30V_Linear = Get_30VDefaultCalibrationData();
                    SetGetRawValueDelegate(InternalADItem.V_30);
                    break;
                default:
                    break;
            }
            return true;
        }

        #endregion

        #region 数据计算
        /// <summary>
        /// Piecewise-linear mapping from measured to standard values. Tables with fewer than two
        /// points return the input. The loop picks the first interior point whose standard value is
        /// at or above the input and uses the segment that ends there. Otherwise the last segment
        /// is used, which also extrapolates above the top point. For example, standards {0, 10}
        /// with measures {1, 11} give slope 1 and intercept −1, so 6 → 5.
        /// </summary>
        private static void Calculate(ElectricCalibrationData data, float value, out float result)
        {
            result = value;
            if (data.StandardPoints.Count > 1)
            {
                int count = data.StandardPoints.Count;
                float v0 = data.StandardPoints[count - 2].StandardValue;
                float m0 = data.MeasurePoints[count - 2];
                float v1 = data.StandardPoints[count - 1].StandardValue;
                float m1 = data.MeasurePoints[count - 1];
                // Starting at 1 means inputs below the second point use the first segment, which
                // also extrapolates below the lowest point.
                for (int i = 1; i < data.StandardPoints.Count - 1; i++)
                {
                    if (value <= data.StandardPoints[i].StandardValue)
                    {
                        v0 = data.StandardPoints[i - 1].StandardValue;
                        m0 = data.MeasurePoints[i - 1];
                        v1 = data.StandardPoints[i].StandardValue;
                        m1 = data.MeasurePoints[i];
                        break;
                    }
                }
                // If any chosen point is NaN, the input is returned unchanged.
                if (!float.IsNaN(v0) && !float.IsNaN(m0) && !float.IsNaN(v1) && !float.IsNaN(m1))
                {
                    // This line passes through (m0, v0) and (m1, v1). Check: at value = m0, the
                    // result is (v1 − v0)·m0 + v0·m1 − v1·m0 over (m1 − m0), which equals v0.
                    result = (v1 - v0) / (m1 - m0) * value + (v0 * m1 - v1 * m0) / (m1 - m0);
                }
            }
        }
        /// <summary>
        /// Uses only the first point: the result is value + measure − standard. An empty table
        /// returns the input.
        /// </summary>
        private static void CalculateOffset(ElectricCalibrationData data, float value, out float result)
        {
            result = value;
            if (data.StandardPoints.Count > 0)
                result = value + (data.MeasurePoints[0] - data.StandardPoints[0].StandardValue);
        }

        #endregion
    }
}

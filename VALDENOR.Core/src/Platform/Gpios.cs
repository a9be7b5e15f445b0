/*
 * Drives and reads the board's digital I/O pins through the TdxAllLibraries gpio and interrupt
 * wrappers, exposing each pin as a static property or setter for supply monitoring, power control,
 * relays, the extension module and the switch-test input. Initialize must run first: it opens the
 * GPIO and interrupt drivers, then sets each pin's number, direction, pull mode and, for outputs,
 * a start level. Every later accessor passes the shared _hGpio handle and one of the static uIo
 * descriptors to the library. InitializeSWIRQ separately binds the switch-test pin's edge
 * interrupt to an event that callers wait on and re-arm with ClearSWIRQ.
 */
namespace VALDENOR.Core.Platform
{
    using System;
    using System.Text;
    using System.IO;
    using VALDENOR.Core.Platform.TdxAllLibraries;
    using System.Threading;
    using SelreFen.OS.Platform;
    using SelreFen.IO.Log;
    using SelreFen.OS;

    public static class Gpios
    {
        /// <summary>
        /// Passed unchanged to Gpio_SetConfigString as the pin's pull setting; every pin in
        /// Initialize uses one of these two strings, always with volatile storage.
        /// </summary>
        public const string CONFIG_PARAM_PULLUP100K = "pull=up100k";
        public const string CONFIG_PARAM_PULLNONE = "pull=none";
        /// <summary>
        /// Holds the granted system interrupt number as one ASCII line; the file's existence tells
        /// InitializeSWIRQ that an earlier request succeeded and must be released first.
        /// </summary>
        private const string SW_IRQInitTraceFilepath = @"\SWTEST.irq";
        #region IO Define
        /// <summary>
        /// Each descriptor stays empty until Initialize fills its type and number, so pin accessors
        /// called before Initialize pass an unset descriptor.
        /// </summary>
        private static gpio.uIo _IO_IN_1P2V_Status = new gpio.uIo();
        private static gpio.uIo _IO_IN_3P3V_Status = new gpio.uIo();
        private static gpio.uIo _IO_IN_5V_Status = new gpio.uIo();
        private static gpio.uIo _IO_IN_5V_Error = new gpio.uIo();
        private static gpio.uIo _IO_IN_Power_Button = new gpio.uIo();   //待机按钮
        private static gpio.uIo _IO_IN_ON_OFF_DEC = new gpio.uIo();     //是否开机状态
        private static gpio.uIo _IO_OUT_KILL = new gpio.uIo();
        private static gpio.uIo _IO_IN_OFF_INT = new gpio.uIo();        
        private static gpio.uIo _IO_OUT_PWRON_WDI = new gpio.uIo();
        private static gpio.uIo _IO_IN_PWRON_WDO = new gpio.uIo();
        private static gpio.uIo _IO_OUT_EXMOD_PWR = new gpio.uIo();        //扩展模块电源输出
        private static gpio.uIo _IO_OUT_EXMOD_SW1 = new gpio.uIo();        //扩展模块SW1 (脉冲或电平)点位置
        private static gpio.uIo _IO_OUT_EXMOD_SW2 = new gpio.uIo();        //扩展模块SW2 (脉冲或电平)点位置
        private static gpio.uIo _IO_OUT_2P55V_ENABLE = new gpio.uIo();
        private static gpio.uIo _IO_OUT_24V_ENABLE = new gpio.uIo();
        private static gpio.uIo _IO_OUT_K1_R = new gpio.uIo();
        private static gpio.uIo _IO_OUT_K1_S = new gpio.uIo();
        private static gpio.uIo _IO_OUT_K2_R = new gpio.uIo();
        private static gpio.uIo _IO_OUT_K2_S = new gpio.uIo();
        private static gpio.uIo _IO_IN_SwitchTest_Status = new gpio.uIo();
        private static gpio.uIo _IO_OUT_SwitchTest_Type = new gpio.uIo();
        private static gpio.uIo _IO_OUT_HART_Resistance_Switch = new gpio.uIo();
        private static gpio.uIo _IO_OUT_CDP_PWR_CTR = new gpio.uIo();
        private static gpio.uIo _IO_OUT_LCD_RET = new gpio.uIo();
        #endregion
        /// <summary>
        /// Set to true only after every pin in Initialize has been configured, and cleared by
        /// Uninitialize; it is what makes repeat Initialize calls do nothing.
        /// </summary>
        private static bool _IsInitialized = false;
        /// <summary>
        /// Event signalled by the switch-test interrupt; IntPtr.Zero until InitializeSWIRQ creates
        /// it.
        /// </summary>
        private static IntPtr _hSWEvent = IntPtr.Zero;
        /// <summary>
        /// Interrupt number read from the pin's "irq" config value, then passed to
        /// Int_RequestSysInterrupt.
        /// </summary>
        private static UInt32 _irqNum = 0;
        /// <summary>
        /// System interrupt granted by Int_RequestSysInterrupt; zero means none is held, which
        /// InitializeSWIRQ, UninitializeSWIRQ and ClearSWIRQ all test.
        /// </summary>
        private static UInt32 _sysIrq = 0;
        private static IntPtr _hGpio = IntPtr.Zero;
        private static IntPtr _hInterrupt = IntPtr.Zero;

        public static bool IsInitialized
        {
            get { return _IsInitialized; }
        }

        /// <summary>
        /// Returns true both on first success and on any later call once initialized; returns false
        /// only when the GPIO driver cannot be opened.
        /// </summary>
        public static bool Initialize()
        {

            if (!_IsInitialized)
            {
                // On driver failure the flag stays false, so a later call tries the whole sequence
                // again.
                if (!InitializeDriver())
                    return false;

                #region Board Define
                // Inputs get the 100k pull-up except the power button and the WDO pin, which are
                // configured with no pull.
                _IO_IN_5V_Status.type = gpio.tIoType.ioTypeExtGpio;
                _IO_IN_5V_Status.number = 98;
                ConfigInputIO(_IO_IN_5V_Status, CONFIG_PARAM_PULLUP100K);

                _IO_IN_1P2V_Status.type = gpio.tIoType.ioTypeExtGpio;
                _IO_IN_1P2V_Status.number = 101;
                ConfigInputIO(_IO_IN_1P2V_Status, Gpios.CONFIG_PARAM_PULLUP100K);

                _IO_IN_3P3V_Status.type = gpio.tIoType.ioTypeExtGpio;
                _IO_IN_3P3V_Status.number = 103;
                ConfigInputIO(_IO_IN_3P3V_Status, Gpios.CONFIG_PARAM_PULLUP100K);

                _IO_IN_5V_Error.type = gpio.tIoType.ioTypeExtGpio;
                _IO_IN_5V_Error.number = 97;
                ConfigInputIO(_IO_IN_5V_Error, Gpios.CONFIG_PARAM_PULLUP100K);

                _IO_IN_Power_Button.type = gpio.tIoType.ioTypeExtGpio;
                _IO_IN_Power_Button.number = 178;
                ConfigInputIO(_IO_IN_Power_Button, Gpios.CONFIG_PARAM_PULLNONE);

                _IO_IN_ON_OFF_DEC.type = gpio.tIoType.ioTypeExtGpio;
                _IO_IN_ON_OFF_DEC.number = 77;
                ConfigInputIO(_IO_IN_ON_OFF_DEC, Gpios.CONFIG_PARAM_PULLUP100K);

                _IO_OUT_KILL.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_KILL.number = 63;
                // Outputs are driven to a start level right after configuration; Kill starts Low,
                // which per Kill() is the normal, not-tripped state.
                ConfigOutputIO(_IO_OUT_KILL, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_PWRON_WDI.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_PWRON_WDI.number = 65;
                ConfigOutputIO(_IO_OUT_PWRON_WDI, Gpios.CONFIG_PARAM_PULLNONE, GPIOLevel.Low);

                _IO_IN_PWRON_WDO.type = gpio.tIoType.ioTypeExtGpio;
                _IO_IN_PWRON_WDO.number = 28;
                ConfigInputIO(_IO_IN_PWRON_WDO, Gpios.CONFIG_PARAM_PULLNONE);

                _IO_OUT_EXMOD_PWR.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_EXMOD_PWR.number = 104;
                // Low here means the extension module starts powered, because
                // EnableExModulePower(true) also drives Low.
                ConfigOutputIO(_IO_OUT_EXMOD_PWR, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_EXMOD_SW1.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_EXMOD_SW1.number = 100;
                ConfigOutputIO(_IO_OUT_EXMOD_SW1, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_EXMOD_SW2.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_EXMOD_SW2.number = 85;
                ConfigOutputIO(_IO_OUT_EXMOD_SW2, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_2P55V_ENABLE.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_2P55V_ENABLE.number = 55;
                // Starts High, the level Enable2p55V(true) sets, so the 2.55 V rail is on from
                // initialization.
                ConfigOutputIO(_IO_OUT_2P55V_ENABLE, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.High);

                _IO_OUT_24V_ENABLE.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_24V_ENABLE.number = 79;
                // Starts Low, the level Enable24V(false) drives; note Initialize sets this pin
                // directly and does not go through Enable24V's HART switching.
                ConfigOutputIO(_IO_OUT_24V_ENABLE, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_K1_R.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_K1_R.number = 184;
                ConfigOutputIO(_IO_OUT_K1_R, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_K1_S.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_K1_S.number = 135;
                ConfigOutputIO(_IO_OUT_K1_S, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_K2_R.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_K2_R.number = 188;
                ConfigOutputIO(_IO_OUT_K2_R, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_K2_S.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_K2_S.number = 186;
                ConfigOutputIO(_IO_OUT_K2_S, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_OUT_SwitchTest_Type.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_SwitchTest_Type.number = 136;
                ConfigOutputIO(_IO_OUT_SwitchTest_Type, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);

                _IO_IN_SwitchTest_Status.type = gpio.tIoType.ioTypeExtGpio;
                _IO_IN_SwitchTest_Status.number = 138;
                ConfigInputIO(_IO_IN_SwitchTest_Status, Gpios.CONFIG_PARAM_PULLUP100K);

                _IO_OUT_HART_Resistance_Switch.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_HART_Resistance_Switch.number = 81;
                // Starts High, which is the level SetHARTResistance(false) selects.
                ConfigOutputIO(_IO_OUT_HART_Resistance_Switch, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.High);

                _IO_OUT_CDP_PWR_CTR.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_CDP_PWR_CTR.number = 140;
                // Starts High, which is the level EnableCDP_PWROn(false) drives, because that
                // setter is inverted.
                ConfigOutputIO(_IO_OUT_CDP_PWR_CTR, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.High);

                _IO_OUT_LCD_RET.type = gpio.tIoType.ioTypeExtGpio;
                _IO_OUT_LCD_RET.number = 118;
                // Starts High, the level EnableLCD_Reset(true) drives.
                ConfigOutputIO(_IO_OUT_LCD_RET, Gpios.CONFIG_PARAM_PULLUP100K, GPIOLevel.High);
                _IsInitialized = true;
                #endregion
            }
            return true;
        }

        /// <summary>
        /// Always returns true, because UnInitializeDriver does; call UninitializeSWIRQ before
        /// this, since afterwards the interrupt handle is zero and UninitializeSWIRQ returns
        /// without releasing anything.
        /// </summary>
        public static bool Uninitialize()
        {
            _IsInitialized = false;
            return UnInitializeDriver();
        }


        /// <summary>
        /// These status properties call Gpio_GetLevel directly with no handle check; true means the
        /// pin reads High.
        /// </summary>
        public static bool Is5VGood
        {
            get
            {
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, _IO_IN_5V_Status) == 
                    TdxAllLibraries.gpio.tIoLevel.ioHigh;
            }
        }

        public static bool Is1P2VGood
        {
            get
            {
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, _IO_IN_1P2V_Status) == 
                    TdxAllLibraries.gpio.tIoLevel.ioHigh;

            }
        }

        public static bool Is3P3VGood
        {

            get
            {
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, _IO_IN_3P3V_Status) == 
                     TdxAllLibraries.gpio.tIoLevel.ioHigh;
            }
        }

        public static bool Is5VNormal
        {
            get
            {
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, _IO_IN_5V_Error) ==
                     TdxAllLibraries.gpio.tIoLevel.ioHigh;
            }
        }

        /// <summary>
        /// True when the button pin reads High; the pin has no pull configured, so its idle level
        /// comes from the board.
        /// </summary>
        public static bool IsPowerButtonPress
        {
            get
            {
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, _IO_IN_Power_Button) ==
                      TdxAllLibraries.gpio.tIoLevel.ioHigh;
            }
        }

        public static bool IsPowerManagerOn
        {
            get
            {
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, _IO_IN_ON_OFF_DEC) ==
                       TdxAllLibraries.gpio.tIoLevel.ioHigh;
            }
        }

        /// <summary>
        /// 断电控制信号，高电平脱扣 Relay，低电平正常
        /// </summary>
        public static void Kill(bool isKill)
        {
            // isKill true drives High; per the summary above, High trips the relay and Low is
            // normal.
            SetLevel(_IO_OUT_KILL, isKill ? TdxAllLibraries.gpio.tIoLevel.ioHigh : TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        /// <summary>
        /// 启动/关机 控制
        /// </summary>
        public static void EnablePWRON_WDI(bool enable)
        {
            SetLevel(_IO_OUT_PWRON_WDI, enable ? TdxAllLibraries.gpio.tIoLevel.ioHigh : TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        /// <summary>
        ///VIB_Status, PwrOn_WDO, up = XMSvrPwr running , 
        /// </summary>
        public static bool IsPowerManagerOnWDO
        {
            get
            {
                // True when the WDO input reads High, which the summary above ties to the power
                // manager running.
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, _IO_IN_PWRON_WDO) ==
                      TdxAllLibraries.gpio.tIoLevel.ioHigh;
            }
        }

        /// <summary>
        /// 扩展模块供电控制
        /// </summary>
        public static void EnableExModulePower(bool isOn)
        {
            // Inverted: isOn true drives the pin Low, false drives it High.
            SetLevel(_IO_OUT_EXMOD_PWR, isOn ? TdxAllLibraries.gpio.tIoLevel.ioLow : TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }

        /// <summary>
        /// 扩展模块SW1模拟输出电平设置
        /// </summary>
        /// <param name="isHigh"></param>
        public static void EnableExSwitchModuleSW1Level(bool isHigh)
        {
            // Inverted like EnableExModulePower: isHigh true drives Low. SW2 below follows the
            // same mapping.
            SetLevel(_IO_OUT_EXMOD_SW1, isHigh ? TdxAllLibraries.gpio.tIoLevel.ioLow : TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }

        /// <summary>
        /// 扩展模块SW2模拟输出电平设置
        /// </summary>
        /// <param name="isHigh"></param>
        public static void EnableExSwitchModuleSW2Level(bool isHigh)
        {
            SetLevel(_IO_OUT_EXMOD_SW2, isHigh ? TdxAllLibraries.gpio.tIoLevel.ioLow : TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }


        /// <summary>
        /// 2.55V 电源控制
        /// </summary>
        public static void Enable2p55V(bool enable)
        {
            SetLevel(_IO_OUT_2P55V_ENABLE, enable ? TdxAllLibraries.gpio.tIoLevel.ioHigh : TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        /// <summary>
        /// 24V 电源控制
        /// </summary>
        public static void Enable24V(bool enable)
        {
            // The HART switch changes before the 24V pin, so enabling selects the external setting
            // (High) and disabling selects internal (Low) before the supply changes.
            SetHARTResistance(!enable);
            SetLevel(_IO_OUT_24V_ENABLE, enable ? TdxAllLibraries.gpio.tIoLevel.ioHigh : TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        /// <summary>
        /// 24V 电源状态
        /// </summary>
        public static bool Is24VEnable
        {
            get
            {
                // Reads back the level of the 24V output pin, so it reports the last level driven,
                // not a measured supply.
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, _IO_OUT_24V_ENABLE) ==
                      TdxAllLibraries.gpio.tIoLevel.ioHigh;
            }
        }

        //¼仿盗点接通 S 置高电平，延时 
        #region 继电器
        public static void K1_SET()
        {
            // Returns silently when the GPIO handle is not valid, so before Initialize this does
            // nothing.
            if (!IsGpioHandleValid)
                return;

            // Both coil pins are first forced Low so R and S are never High together, then S gets
            // a single High pulse.
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K1_R, TdxAllLibraries.gpio.tIoLevel.ioLow);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K1_S, TdxAllLibraries.gpio.tIoLevel.ioLow);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K1_S, TdxAllLibraries.gpio.tIoLevel.ioHigh);
            // The pulse lasts about 10 ms and blocks the calling thread for that time.
            Thread.Sleep(10);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K1_S, TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        //¼仿盗点接通 R 置高电平，延时 
        public static void K1_RESET()
        {
            // Mirror of K1_SET: same guard and order, but the pulse goes on the R pin.
            if ( !IsGpioHandleValid)
                return;

            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K1_R, TdxAllLibraries.gpio.tIoLevel.ioLow);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K1_S, TdxAllLibraries.gpio.tIoLevel.ioLow);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K1_R, TdxAllLibraries.gpio.tIoLevel.ioHigh);
            Thread.Sleep(10);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K1_R, TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        /// <summary>
        /// Same sequence as K1_SET and K1_RESET, using the K2 R and S pins.
        /// </summary>
        public static void K2_SET()
        {
            if (!IsGpioHandleValid)
                return;
            
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K2_R, TdxAllLibraries.gpio.tIoLevel.ioLow);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K2_S, TdxAllLibraries.gpio.tIoLevel.ioLow);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K2_S, TdxAllLibraries.gpio.tIoLevel.ioHigh);
            Thread.Sleep(10);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K2_S, TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        public static void K2_RESET()
        {
            if (!IsGpioHandleValid)
                return;

            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K2_R, TdxAllLibraries.gpio.tIoLevel.ioLow);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K2_S, TdxAllLibraries.gpio.tIoLevel.ioLow);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K2_R, TdxAllLibraries.gpio.tIoLevel.ioHigh);
            Thread.Sleep(10);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, _IO_OUT_K2_R, TdxAllLibraries.gpio.tIoLevel.ioLow);
        }
        #endregion

        public static void EnableSwitchPNP(bool enable)
        {
            // enable true drives the switch-test type pin High, false drives it Low.
            SetLevel(_IO_OUT_SwitchTest_Type, enable ? TdxAllLibraries.gpio.tIoLevel.ioHigh : TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        public static void SetHARTResistance(bool isInternal)
        {
            // isInternal true drives Low, false drives High; Enable24V calls this with the
            // opposite of its own argument.
            SetLevel(_IO_OUT_HART_Resistance_Switch, isInternal ? TdxAllLibraries.gpio.tIoLevel.ioLow : TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }

        public static void EnableCDP_PWROn(bool enable)
        {
            // Inverted: enable true drives Low, so the High level set in Initialize means off.
            SetLevel(_IO_OUT_CDP_PWR_CTR, enable ? TdxAllLibraries.gpio.tIoLevel.ioLow : TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }

        public static void EnableLCD_Reset(bool enable)
        {
            SetLevel(_IO_OUT_LCD_RET, enable ? TdxAllLibraries.gpio.tIoLevel.ioHigh : TdxAllLibraries.gpio.tIoLevel.ioLow);
        }

        public static IntPtr SWIRQEvent
        {
            get
            {
                // Callers wait on this handle, then call ClearSWIRQ to re-arm the interrupt for
                // the next edge.
                return _hSWEvent;
            }
        }

        /// <summary>
        /// 在应用程序的初始化代码中调用，Event将在SW输入脉冲发生中断后触发
        /// </summary>
        /// <returns></returns>
        public static bool InitializeSWIRQ()
        {
            // Needs the interrupt handle opened by Initialize; without it this returns false and
            // nothing is set up.
            if (!IsInterruptHandleValid)
                return false;

            // A non-zero _sysIrq means a previous call succeeded, so repeat calls return true
            // without creating a second event.
            if (_sysIrq != 0)
                return true;

            // The normalized descriptor replaces the stored one, so IsSWIOHighLevel and the config
            // calls below use the same form.
            _IO_IN_SwitchTest_Status = TdxAllLibraries.gpio.Gpio_NormalizeIo(GpioHandle, _IO_IN_SwitchTest_Status);

            /**********************************************************************************
            * [Description:
            *      Set any() edge trigger configurration of the IO.
            * ]
            **********************************************************************************/
            TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, _IO_IN_SwitchTest_Status,
                null, "irqtrig=anyedge", TdxAllLibraries.TdxCommon.ParamStorageType.StoreVolatile);

            // Reads the pin's interrupt number into _irqNum; the return value is not checked, so
            // on failure _irqNum keeps its prior value, zero on first use.
            TdxAllLibraries.gpio.Gpio_GetConfigInt(GpioHandle, _IO_IN_SwitchTest_Status, "irq", ref _irqNum);
            // The arguments follow the Win32 CreateEvent order: default security, auto-reset,
            // initially unsignalled, unnamed.
            _hSWEvent = SelreFen.OS.Native.CreateEvent(IntPtr.Zero, false, false, null);

            /**********************************************************************************
            * [Description:
            *      Create a event which is use to be triggered by the IO interrupt.
            * ]           
            **********************************************************************************/
            if (_hSWEvent == IntPtr.Zero)
            {
                return false;
            }
            else
            {
                bool restored = false;
                // If the trace file is present, the number it holds is read and released before a
                // new request. If the file is empty or unreadable, the preset value stays and that
                // number is released instead.
                if (File.Exists(SW_IRQInitTraceFilepath))
                {
                    restored = true;
                    _sysIrq = 27;
                    FileStream fsSysIrq = null;
                    StreamReader sRdr = null;
                    try
                    {
                        fsSysIrq = new FileStream(SW_IRQInitTraceFilepath, FileMode.Open);
                        sRdr = new StreamReader(fsSysIrq, Encoding.ASCII);
                        // Only the first line is read; for a file containing "31" followed by a
                        // line break, _sysIrq becomes 31, while a non-numeric line makes Parse
                        // throw and the catch keeps the preset value.
                        string readStr = sRdr.ReadLine();
                        if (!String.IsNullOrEmpty(readStr))
                            _sysIrq = UInt32.Parse(readStr.Trim());
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                        if (sRdr != null)
                        {
                            sRdr.Close();
                            sRdr = null;
                        }

                        if (fsSysIrq != null)
                        {
                            fsSysIrq.Close();
                            fsSysIrq = null;
                        }
                    }

                    ///如果保存过该IO的sysIrq，说明之前InitializeSWIO成功，
                    ///可能因为本机热启动导致SysIrq的IO映射未清理，需要释放后再申请。
                    Int.Int_ReleaseSysIntr(InterruptHandle, _sysIrq);
                }

                /**********************************************************************************
                *  [Description:
                *      - Gpio_Initialize only do gpio init work, interrupt related operarations are required.
                *      - Request a system interrupt, in Int_GetSysIntrConfig we get irq value, it is a logic interrupt number. 
                *        The system conifgued a mapping between logic number and physical number, Int_RequestSysInterrupt give us the physical number.
                *      - Start interrupt thread, interrupt event as a parameter,when the thread processes the interrupt, the event will set.
                *      - OAL find the physical interrupt number, done by user in the driver, from mapping table, get off the thread correspondin to the Event, 
                *      The thread the will move into priority queue, after schedule, user thread will process interrupt event.
                *      - After finish processing interrupt, interrupt event invoke Int_InterruptDone to reset interrupt.
                * ]   
                **********************************************************************************/
                _sysIrq = Int.Int_RequestSysInterrupt(InterruptHandle, _irqNum);

                // Zero from Int_RequestSysInterrupt means the request failed; the method logs it
                // and returns false with _sysIrq left at zero.
                if (_sysIrq == 0)
                {
                    SelreFen.IO.Log.LogHelper.WriteError(typeof(Gpios), "SwithTest io Int_RequestSysInterrupt failed in Gpios.InitializeSWIRQ.");
                    return false;
                }
                else
                {
                    // The number is recorded only when no trace file existed, so a later start can
                    // release it.
                    if (!restored)
                    {
                        // OpenOrCreate does not truncate, but this branch only runs when the file
                        // does not exist, so the file holds just the new number.
                        FileStream fsSysIrq = new FileStream(SW_IRQInitTraceFilepath, FileMode.OpenOrCreate);
                        StreamWriter sWtr = new StreamWriter(fsSysIrq, Encoding.ASCII);
                        sWtr.WriteLine(_sysIrq.ToString());
                        sWtr.Close();
                        fsSysIrq.Close();
                    }

                    // Binds the system interrupt to _hSWEvent so each edge on the pin signals the
                    // event.
                    if (!Int.Int_InterruptInitialize(InterruptHandle, _sysIrq, _hSWEvent, IntPtr.Zero, 0))
                    {
                        SelreFen.IO.Log.LogHelper.WriteError(typeof(Gpios), "SwithTest io Int_InterruptInitialize failed in Gpios.InitializeSWIRQ.");
                        return false;
                    }
                    else
                    {
                        // Acknowledges the interrupt once so the first edge can be delivered.
                        Int.Int_InterruptDone(InterruptHandle, _sysIrq);
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// 在应用程序的反初始化代码中调用，用来取消中断事件。
        /// </summary>
        /// <returns></returns>
        public static void UninitializeSWIRQ()
        {
            // Returns early when the interrupt handle is invalid, which also skips deleting the
            // trace file.
            if (!IsInterruptHandleValid)
                return;

            // Disable comes before release, and _sysIrq is zeroed so InitializeSWIRQ will request
            // a fresh interrupt next time.
            if (_sysIrq != 0)
            {
                Int.Int_InterruptDisable(InterruptHandle, _sysIrq);
                Int.Int_ReleaseSysIntr(InterruptHandle, _sysIrq);
                _sysIrq = 0;
            }

            // Deleting the trace file stops the next InitializeSWIRQ from releasing a number that
            // is no longer held.
            if (File.Exists(SW_IRQInitTraceFilepath))
                File.Delete(SW_IRQInitTraceFilepath);    
        }

        /// <summary>
        /// Re-arms the interrupt after a wait on SWIRQEvent; does nothing until InitializeSWIRQ has
        /// succeeded.
        /// </summary>
        public static void ClearSWIRQ()
        {
            if (IsInterruptHandleValid && _sysIrq != 0)
                Int.Int_InterruptDone(InterruptHandle, _sysIrq);
        }

        public static bool IsSWIOHighLevel
        {
            get
            {
                // Unlike the status properties above, goes through IsLevelHigh, so it returns
                // false rather than calling the library when the handle is invalid.
                return IsLevelHigh(_IO_IN_SwitchTest_Status);
            }
        }

        #region Private Members
        internal static IntPtr GpioHandle
        {
            get { return _hGpio; }
        }

        /// <summary>
        /// Both IntPtr.Zero and INVALID_HANDLE_VALUE count as invalid, covering the unset state and
        /// a failed open.
        /// </summary>
        internal static bool IsGpioHandleValid
        {
            get
            {
                return GpioHandle != IntPtr.Zero && 
                    GpioHandle != SelreFen.OS.Native.INVALID_HANDLE_VALUE;
            }
        }

        internal static IntPtr InterruptHandle
        {
            get { return _hInterrupt; }
        }

        private static bool IsInterruptHandleValid
        {
            get
            {
                return _hInterrupt != IntPtr.Zero &&
                    _hInterrupt != SelreFen.OS.Native.INVALID_HANDLE_VALUE;
            }
        }

        /// <summary>
        /// Only the GPIO result decides the return value; the interrupt handle is opened regardless
        /// and is not checked here.
        /// </summary>
        private static bool InitializeDriver()
        {
            bool ret = false;
            // An already open GPIO handle returns true at once, without trying to open the
            // interrupt handle.
            if (IsGpioHandleValid)
                return true;

            _hGpio = TdxAllLibraries.gpio.Gpio_Init(null);
            if (IsGpioHandleValid)
            {
                ret = TdxAllLibraries.gpio.Gpio_Open(_hGpio);            
                // If Gpio_Open fails, the handle from Gpio_Init is released and zeroed so later
                // validity checks see it as closed.
                if (!ret)
                {
                    TdxAllLibraries.gpio.Gpio_Deinit(_hGpio);
                    _hGpio = IntPtr.Zero;
                }
            }

            if (!IsInterruptHandleValid)
            {
                _hInterrupt = TdxAllLibraries.Int.Int_Init();
            }

            // ret stays false when Gpio_Init gives an invalid handle, because Gpio_Open is never
            // reached.
            return ret;
        }

        private static bool UnInitializeDriver()
        {
            if (IsGpioHandleValid)
            {
                // Close comes before Deinit, the reverse of the Init then Open order in
                // InitializeDriver; both handles are zeroed so later calls see them as invalid.
                TdxAllLibraries.gpio.Gpio_Close(_hGpio);
                TdxAllLibraries.gpio.Gpio_Deinit(_hGpio);

                _hGpio = IntPtr.Zero;
            }

            if (IsInterruptHandleValid)
            {
                TdxAllLibraries.Int.Int_Deinit(_hInterrupt);
                _hInterrupt = IntPtr.Zero;
            }

            return true;
        }

        private static void Config(gpio.uIo gpio, GPIOMode ioMode, string configParam, GPIOLevel level)
        {
            ///Config the IO as a GPIO
            TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            ///Config the IO direction
            TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio,
                ioMode == GPIOMode.Output ?
                TdxAllLibraries.gpio.tIoDirection.ioOutput : 
                TdxAllLibraries.gpio.tIoDirection.ioInput);

            TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null,
                configParam, TdxAllLibraries.TdxCommon.ParamStorageType.StoreVolatile);

            if ((int)level != -1)
                TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio,
                    level == GPIOLevel.Low ? TdxAllLibraries.gpio.tIoLevel.ioLow :
                    TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }

        /// <summary>
        /// Steps run in order: switch the pin to GPIO mode, set output direction, apply the pull
        /// string, then drive the start level.
        /// </summary>
        private static void ConfigOutputIO(gpio.uIo gpio, string configParam, GPIOLevel defaultLevel)
        {
            TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            ///Config the IO direction
            TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio,
                TdxAllLibraries.gpio.tIoDirection.ioOutput);

            TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null,
                configParam, TdxAllLibraries.TdxCommon.ParamStorageType.StoreVolatile);

            ///Config the IO level
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio,
                defaultLevel == GPIOLevel.Low ? TdxAllLibraries.gpio.tIoLevel.ioLow : 
                TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }

        /// <summary>
        /// Same steps as ConfigOutputIO but with input direction and no level written.
        /// </summary>
        private static void ConfigInputIO(gpio.uIo gpio, string configParam)
        {
            TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            ///Config the IO direction
            TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio,
                TdxAllLibraries.gpio.tIoDirection.ioInput);

            TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null,
                configParam, TdxAllLibraries.TdxCommon.ParamStorageType.StoreVolatile);
        }

        private static void SetLevel(gpio.uIo gpio, gpio.tIoLevel level)
        {
            // Silently does nothing when the GPIO handle is invalid, so every setter that uses it
            // is a no-op before Initialize.
            if(IsGpioHandleValid)
                TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio, level);
        }

        private static bool IsLevelHigh(gpio.uIo gpio)
        {
            if (IsGpioHandleValid)
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, gpio) == 
                    TdxAllLibraries.gpio.tIoLevel.ioHigh;

            return false;
        }
        #endregion
    }
}

/*
 * Builds a protobuf snapshot of the device's live state for upload. Constructing LiveData reads
 * current values from global singletons: the host, power manager, screen locker, Electricity, IPM,
 * BPM and the data logger form. The nested PowerInfoData and AtmLivedata objects capture their
 * values in their own constructors. Nothing refreshes after construction, so each sample needs a
 * new instance. The ProtoMember numbers are the tags readers decode by.
 */
using VALDENOR.Core;
using VALDENOR.Core.Power;
using VALDENOR.Core.Settings;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Pressure;
using VALDENOR.UI.DataLogger;
using ProtoBuf;
using System;


namespace VALDENOR.CloudClient.LinkToServer
{
    [ProtoContract]
    public class LiveData
    {
        public const string VersionStr = "V1_0";
        /// <summary>
        /// Tags 1 to 12 identify the fields on the wire. Renumbering or reusing one changes how
        /// existing readers decode the message.
        /// </summary>
        [ProtoMember(1)]
        public string Version { get; set; }
        [ProtoMember(2)]
        public string DeviceID { get; set; }
        [ProtoMember(3)]
        public PowerInfoData PowerInfo { get; set; }
        [ProtoMember(4)]
        public AtmLivedata BPMData { get; set; }
        [ProtoMember(5)]
        public LivedataChannel ElectricData { get; set; }
        [ProtoMember(6)]
        public LivedataChannel PressureData { get; set; }
        [ProtoMember(7)]
        public RunningTask RunningTest { get; set; }
        [ProtoMember(8)]
        public bool ScreenLocked { get; set; }
        [ProtoMember(9)]
        public bool IsUsbOnline { get; set; }
        [ProtoMember(10)]
        public bool DataLoggerRunning { get; set; }
        [ProtoMember(11)]
        public int DataLoggerCount { get; set; }
        [ProtoMember(12)]
        public DateTime DataLoggerStartTime { get; set; }
        public LiveData()
        {
            // Version is set to "1.0.1" here, not to the VersionStr constant above.
            Version = "1.0.1";
            DeviceID = VALDENORHost.SerialNumber;
            RunningTest = AppRunningStatus.RunningTest;
            ScreenLocked = VALDENOR.Windows.ScreenLocker.Entity.Locked;
            IsUsbOnline = PowerManager.IsACOnline;
            // Without ATMEnable, BPMData stays null, and protobuf-net leaves null members out of
            // the output.
            if (VALDENORHost.ATMEnable)
            {
                BPMData = new AtmLivedata();
            }
            PowerInfo = new PowerInfoData();
            // ElectricData is always created, so IsChannelOnline is sent even when the electrical
            // channel is disabled. Its Data stays null for any function type not listed in the
            // switch.
            ElectricData = new LivedataChannel();
            ElectricData.IsChannelOnline = VALDENORHost.ElectricEnable;
            if (VALDENORHost.ElectricEnable)
            {
                // The first two function types share ElectricLD, while switch and HART each get
                // their own model. All of them are built from the same measurement channel.
                switch (Electricity.Entity.MeasurementChannel.FunctionType)
                {
                    case ChannelFunctionType.Electrical_RTD_Thermal:
                    case ChannelFunctionType.Electrical_V_TC_MV_CJC:
                        ElectricData.Data = new MqttPubModel.ElectricLD(Electricity.Entity.MeasurementChannel);
                        break;
                    case ChannelFunctionType.Electrical_Switch:
                        ElectricData.Data = new MqttPubModel.SwitchLD(Electricity.Entity.MeasurementChannel);
                        break;
                    case ChannelFunctionType.Electrical_HART:
                        ElectricData.Data = new MqttPubModel.HartLD(Electricity.Entity.MeasurementChannel);
                        break;
                    default:
                        break;
                }
            }
            PressureData = new LivedataChannel();
            // The pressure model is built from IPM.Entity whether or not it is online; the flag
            // beside it carries that state.
            PressureData.IsChannelOnline = IPM.Entity.IsOnline;
            PressureData.Data = new MqttPubModel.PressureLD(IPM.Entity);
            // When the logger form is not shown, DataLoggerCount stays 0 and DataLoggerStartTime
            // stays DateTime.MinValue.
            if (LoggerRunningForm.IsShowed)
            {
                DataLoggerRunning = true;
                DataLoggerCount = LoggerRunningForm.Entity._loggedCount;
                DataLoggerStartTime = LoggerRunningForm.Entity._startTime;
            }
            else
            {
                DataLoggerRunning = false;
            }
        }
    }

    [ProtoContract]
    public class PowerInfoData
    {
        [ProtoMember(1)]
        public int Status { get; set; }
        [ProtoMember(2)]
        public byte Value { get; set; }
        public PowerInfoData()
        {
            // Status is 1 when a battery is present and 0 otherwise. Value is the charge
            // percentage, and both are read once here.
            Status = PowerManager.BatteryInfo.IsBatteryOnline ? 1 : 0;
            Value = PowerManager.BatteryInfo.LifePercent;
        }
    }

    [ProtoContract]
    public class LivedataChannel
    {
        [ProtoMember(1)]
        public bool IsChannelOnline { get; set; }
        /// <summary>
        /// Declared as the base model; the concrete subclass is chosen by the switch in LiveData.
        /// </summary>
        [ProtoMember(2)]
        public MqttPubModel.BaseData Data { get; set; }
    }

    [ProtoContract]
    public class AtmLivedata
    {
        [ProtoMember(1)]
        public MqttPubModel.LDValue Atm { get; set; }
        [ProtoMember(2)]
        public MqttPubModel.LDValue Temperature { get; set; }
        /// <summary>
        /// Atm is always filled from BPM.Entity.PV. Temperature is always created, but it keeps
        /// default Value, UnitId, Decimals and Digits when TemperatureVar is null.
        /// </summary>
        public AtmLivedata()
        {
            Atm = new MqttPubModel.LDValue();
            Atm.Value = BPM.Entity.PV.Value;
            Atm.UnitId = BPM.Entity.PV.Unit.Id;
            Atm.Decimals = BPM.Entity.PV.Decimals;
            Atm.Digits = BPM.Entity.PV.Digits;

            Temperature = new MqttPubModel.LDValue();
            if (BPM.Entity.TemperatureVar != null)
            {
                Temperature.Value = BPM.Entity.TemperatureVar.Value;
                Temperature.UnitId = BPM.Entity.TemperatureVar.Unit.Id;
                Temperature.Decimals = BPM.Entity.TemperatureVar.Decimals;
                Temperature.Digits = BPM.Entity.TemperatureVar.Digits;
            }
        }
    }
}

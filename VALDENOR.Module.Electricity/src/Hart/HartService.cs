/*
 * Runs one HART field device through a data link on "COM2". It polls addresses to find a device
 * and connects to it. It then reads the device's tag, range and sensor limits once, and after that
 * keeps reading the selected process variable on a single async worker. The device's
 * OnParamChanged event feeds the cached tag, ranges, units and transfer function, which other code
 * reads through properties and the range getters. Write methods clone a device-description
 * parameter, set a value on the clone and send its write command. SDC sessions send their commands
 * through the same worker queue, and loop-current replies get a byte-order check.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD;
using VALDENOR.SDC;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using SelreFen.OS.Async;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using System.Runtime.InteropServices;

namespace VALDENOR.Module.Electricity.Hart
{
	public class HartService
	{
		/// <summary>
		/// Private so that only Entity can build the instance. The link is opened and the HART
		/// stack initialized before the worker exists. Polling, process reads and SDC commands are
		/// all later added to this one worker's queue.
		/// </summary>
		private HartService()
		{
			//AD转换器驱动和通讯模块
			ADDriverPDUDataLink hartDataLink      = new ADDriverPDUDataLink("COM2");
			// The HART stack owns the data link from here on; the service reaches the device only
			// through HART.
			_hart = new VALDENOR.FieldBus.HART.Hart(hartDataLink);
			_hart.Initialize();

			//    异步工作线程初始化 
			AsyncWorker = new XAsyncWorker(ThreadPriority.Highest);
		}

		#region 属性变量定义
		#region private 变量声明区

		/// <summary>
		/// NaN until a PV read succeeds. It becomes NaN again after three missed replies in a row,
		/// because the read value starts as NaN and is stored unchanged.
		/// </summary>
		protected double hartPVValue = double.NaN;	
		/// <summary>
		/// PV is the default, and InitialInfo resets to it.
		/// </summary>
		private HartProcessItem proccessItem = HartProcessItem.PV;
		private readonly object _hartSyncObject = new object();
		/// <summary>
		/// Counts consecutive missed replies. At 3 the cached PV is cleared, at 6 the device is
		/// treated as offline, and while it is above 0 ConnectToSDC does nothing.
		/// </summary>
		private int _HartNoResponseCount = 0;
		private VALDENOR.FieldBus.HART.Hart _hart = null;
		/// <summary>
		/// True only when a connect was published and the measurement channel is an EMHartChannel.
		/// </summary>
		private bool _IsHartConnected = false;
		/// <summary>
		/// While false, each process-read cycle reads device info (tag, range, limits) instead of
		/// the process value.
		/// </summary>
		private bool _IsHartProcessInfoInitialled = false;
		private string tag = string.Empty;
		/// <summary>
		/// The range and limit fields stay NaN until the device reports them through a
		/// parameter-changed event.
		/// </summary>
		protected double hartLRV = double.NaN;
		protected double hartURV = double.NaN;
		protected double hartLowerLimit = double.NaN;
		protected double hartUpperLimit = double.NaN;
		
		/// <summary>
		/// Null until the first ConnectToSDC call.
		/// </summary>
		protected VALDENOR.SDC.SDCManager sdcManager = null;
		/// <summary>
		/// Waited on with a 200 ms timeout in SendCommandForSDC, so the wait loop checks the queued
		/// call at least every 200 ms.
		/// </summary>
		private AutoResetEvent _suspendRunningEvent = new AutoResetEvent(false);
		/// <summary>
		/// Start and end bound the scan that PollingHartDevcieCallBack walks; both stay 0 after
		/// StartToPollDevice(), so every scan step then polls address 0.
		/// </summary>
		private int _StartPollingAddress = 0;
		private int _EndPollingAddress = 0;
		/// <summary>
		/// -1 means a scan has not begun; the first polling callback then waits 3 s before polling
		/// _StartPollingAddress.
		/// </summary>
		private int hartPollingAddress = -1;
		/// <summary>
		/// When true, StartToPollDevice() does nothing, and a successful first connect does not
		/// start process reading.
		/// </summary>
		private bool _PollingDisaEnable = false;
		#endregion
		
		#region public 变量
		public event OnDeviceConnectedEventHandler OnHartDeviceConnected = null;
		public event OnHartProcessItemChangedEventHandler OnHartProcessItemChanged = null;
		public event OnHartPollingAddressChangedEventHandler OnHartPollingAddressChanged = null;
		public event OnNotifyDeviceOfflineEvetHandler OnNotifyDeviceOffline = null;

        /// <summary>
        /// The event carries the computed flag, not the requested one. For example, connect = true
        /// on a non-HART measurement channel reaches subscribers as false. A disconnect also resets
        /// the cached tag, item and units through InitialInfo.
        /// </summary>
        internal void DeviceConnectedPublished(VALDENOR.FieldBus.HART.Device.HartUniversalDevice device, bool connect)
        {
            _IsHartConnected = connect && (Electricity.Entity.MeasurementChannel is Channels.EMHartChannel);
            if(!connect)
            {
                InitialInfo();
            }
            if (OnHartDeviceConnected != null)
            {
                OnHartDeviceConnected(device, _IsHartConnected);
            }
        }

        /// <summary>
        /// Removes every subscriber at once, not just one handler.
        /// </summary>
        public void ClearDeviceConnectedEvents()
        {
            OnHartDeviceConnected = null;
        }

        internal void HartProcessItemChangedPublished(VALDENOR.FieldBus.HART.Device.HartUniversalDevice device, HartProcessItem item)
        {
            if (OnHartProcessItemChanged != null)
            {
                OnHartProcessItemChanged(device, item);
            }
        }

        public void ClearHartProcessItemEvents()
        {
            OnHartProcessItemChanged = null;
        }

        /// <summary>
        /// The offline sequence in GetHartProcessValue raises this with the device's type string
        /// before it tears down the connection.
        /// </summary>
        public void TriggerOnNotifyDeviceOfflineEventHandler(string deviceType)
        {
            if (OnNotifyDeviceOffline != null)
            {
                OnNotifyDeviceOffline(deviceType);
            }
        }

		/// <summary>
		/// Not updated while the selected item is LoopCurrent, so it keeps the last PV/SV/TV/FV
		/// value read.
		/// </summary>
		public double HartPVValue
		{
			get
			{
				return this.hartPVValue;
			}
			protected set
			{
				hartPVValue = value;
			}
		}

		/// <summary>
		/// The setter refreshes the channel's units on every assignment, even when the value does
		/// not change.
		/// </summary>
		public HartProcessItem ProccessItem
		{
			get
			{
				return proccessItem;
			}
            set
            {
                proccessItem = value;
                //改变工艺参数时
                Electricity.Entity.HARTChannel.RefreshTVarUnits();
            }
		}

		/// <summary>
		/// Looks up the enum's description attribute and then translates it through the string
		/// resources.
		/// </summary>
		public string ProccessItemText
		{
			get
			{
				return StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(ProccessItem));
			}
		}

		/// <summary>
		/// The name is matched without regard to case (for example "sv" becomes SV) and passed on
		/// with reading restarted. A name that is not an enum member makes Enum.Parse throw, and
		/// this returns false.
		/// </summary>
		public bool SetProccessItem(string item)
		{
			try
			{
                SetProccessItem((HartProcessItem)Enum.Parse(typeof(HartProcessItem), item, true));
			}
			catch
			{ 
				return false;
			}

			return true;
		}

        public bool SetProccessItem(HartProcessItem item)
        {
            return SetProccessItem(item, true);
        }

        /// <summary>
        /// LoopCurrent is always accepted. Any other item needs a MenuList child with the same name
        /// (case ignored) under the device's "ProcessMenu"; otherwise this returns false and
        /// nothing changes. With IsRestartToRead the reading task is re-queued even when the item
        /// was already selected.
        /// </summary>
        public bool SetProccessItem(HartProcessItem item, bool IsRestartToRead)
        {
            if (ProccessItem != item)
            {
                if (item != HartProcessItem.LoopCurrent)
                {
                    // This dereferences the online DD device, so it needs a connected device
                    // whenever the item is not LoopCurrent.
                    var menu = HART.OnlineHartDDDevice.FindMenu("ProcessMenu");
                    if (menu == null || menu.ChildMenuList.FindIndex(m => m.MenuType == MenuType.MenuList &&
                            m.Name.Equals(item.ToString(), StringComparison.OrdinalIgnoreCase)) == -1)
                    {
                        return false;
                    }
                }

                ProccessItem = item;
                // Published only on an actual change, after the property setter has refreshed the
                // channel units.
                HartProcessItemChangedPublished(HART.OnlineHartDDDevice, item);
            }
            if (IsRestartToRead)
            {
                StartToReadHartProcessInfo();
            }
            return true;
        }

        /// <summary>
        /// A single worker serves polling, process reads and SDC commands. StartToPollDevice and
        /// StartToReadHartProcessInfo clear its list before adding, so only one of those tasks is
        /// queued at a time.
        /// </summary>
        public XAsyncWorker AsyncWorker { get; private set; }

        public VALDENOR.FieldBus.HART.Hart HART
        {
            get
            {
                return _hart;
            }
        }

        #region Singeton
        /// <summary>
        /// Double-checked locking: the first access to Entity builds the service and opens the
        /// port; later accesses skip the lock.
        /// </summary>
        private static object syncObj = new object();
        private static HartService _Entity = null;
        public static HartService Entity
        {
            get
            {
                if (_Entity == null)
                {
                    lock (syncObj)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new HartService();
                        }
                    }
                }
                return _Entity;
            }
        }
        #endregion

        public bool IsHartConnected
        {
            get
            {
                return _IsHartConnected;
            }
        }

        /// <summary>
        /// Setting true pushes the cached range into the HART channel, then publishes a connect.
        /// Setting false publishes a disconnect, which also runs InitialInfo. FreshProccessInfo and
        /// ConnectToHartDevice write the field directly and skip these side effects.
        /// </summary>
        public bool IsHartProcessInfoInitialled
        {
            get
            {
                return _IsHartProcessInfoInitialled;
            }
            set
            {
                _IsHartProcessInfoInitialled = value;
                if (value)
                {
                    Electricity.Entity.HARTChannel.SetChannelRange();
                }
                DeviceConnectedPublished(HART.OnlineDevice, value);
            }
        }

        #region 设备信息属性
        /// <summary>
        /// Filled from the device's "tag" parameter event and cleared by InitialInfo.
        /// </summary>
        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

		private TransferFunctionType transferFunction;
		public TransferFunctionType TransferFunction
		{
			get
			{
				return transferFunction;
			}
			set
			{
				transferFunction = value;
			}
		}

		public double HartLRV
		{
			get
			{
				return hartLRV;
			}
			protected set
			{
				hartLRV = value;
			}
		}

		public double HartURV
		{
			get
			{
				return hartURV;
			}
			protected set
			{
				hartURV = value;
			}
		}

		public double HartLowerLimit
		{
			get
			{
				return hartLowerLimit;
			}
			protected set
			{
				hartLowerLimit = value;
			}
		}

		public double HartUpperLimit
		{
			get
			{
				return hartUpperLimit;
			}
			protected set
			{
				hartUpperLimit = value;
			}
		}

		private double sensorLRV;
		/// <summary>
		/// The setter also copies the value into HartLowerLimit, which GetHartRange reports as the
		/// lower limit.
		/// </summary>
		public double SensorLRV
		{
			get
			{
				return sensorLRV;
			}
			set
			{
				sensorLRV = value;
				HartLowerLimit = sensorLRV;
			}
		}

		private double sensorURV;
		/// <summary>
		/// The setter also copies the value into HartUpperLimit.
		/// </summary>
		public double SensorURV
		{
			get
			{
				return sensorURV;
			}
			set
			{
				sensorURV = value;
				HartUpperLimit = sensorURV;
			}
		}

		private ushort hartPVUnitID;
		/// <summary>
		/// A real change refreshes channel units only when PV is the selected item, so unit changes
		/// for items that are not shown cause no refresh.
		/// </summary>
		public ushort HartPVUnitID
		{
			get
			{
				return hartPVUnitID;
			}
			set
			{
                if (hartPVUnitID != value)
                {
                    hartPVUnitID = value;
                    if(ProccessItem == HartProcessItem.PV)
                    {
                        Electricity.Entity.HARTChannel.RefreshTVarUnits();
                    }
                }
			}
		}

		/// <summary>
		/// Unit code 0 means not known yet and gives an empty textual unit; any other code is
		/// mapped to a system unit.
		/// </summary>
		public Unit PVUnit
		{
			get
			{
				if (HartPVUnitID == 0)
					return new TextualUnit(string.Empty);
				else
					return HUnitMaps.GetSystemUnitId(HartPVUnitID);
			}
		}

		private ushort hartSVUnitID;
		/// <summary>
		/// Same rule as HartPVUnitID, but it applies when SV is selected.
		/// </summary>
		public ushort HartSVUnitID
		{
			get
			{
				return hartSVUnitID;
			}
			set
			{
                if (hartSVUnitID != value)
                {
                    hartSVUnitID = value;
                    if( ProccessItem == HartProcessItem.SV) 
                    {
                        Electricity.Entity.HARTChannel.RefreshTVarUnits();
                    }
                }
			}
		}

		public Unit SVUnit
		{
			get
			{
				if (HartSVUnitID == 0)
					return new TextualUnit(string.Empty);
				else
					return HUnitMaps.GetSystemUnitId(HartSVUnitID);
			}
		}

		private ushort hartTVUnitID;
		/// <summary>
		/// Same rule as HartPVUnitID, but it applies when TV is selected.
		/// </summary>
		public ushort HartTVUnitID
		{
			get
			{
				return hartTVUnitID;
			}
			set
			{
                if (hartTVUnitID != value)
                {
                    hartTVUnitID = value;
                    if(ProccessItem == HartProcessItem.TV) 
                    {
                        Electricity.Entity.HARTChannel.RefreshTVarUnits();
                    }
                }
			}
		}

		public Unit TVUnit
		{
			get
			{
				if (HartTVUnitID == 0)
					return new TextualUnit(string.Empty);
				else
					return HUnitMaps.GetSystemUnitId(HartTVUnitID);
			}
		}

		private ushort hartFVUnitID;
		/// <summary>
		/// Same rule as HartPVUnitID, but it applies when FV is selected.
		/// </summary>
		public ushort HartFVUnitID
		{
			get
			{
				return hartFVUnitID;
			}
			set
			{
                if (hartFVUnitID != value)
                {
                    hartFVUnitID = value;
                    if(ProccessItem == HartProcessItem.FV) 
                    {
                        Electricity.Entity.HARTChannel.RefreshTVarUnits();
                    }
                }
			}
		}

		public Unit FVUnit
		{
			get
			{
				if (HartFVUnitID == 0)
					return new TextualUnit(string.Empty);
				else
					return HUnitMaps.GetSystemUnitId(HartFVUnitID);
			}
		}

		private ushort hartRangUnitID;
		/// <summary>
		/// The sensor-limit unit. It is set only from the "sensorunit" parameter event and used to
		/// convert the limits in GetHartRange.
		/// </summary>
		public ushort HartRangUnitID
		{
			get
			{
				return hartRangUnitID;
			}
			set
			{
				hartRangUnitID = value;
			}
		}

		public Unit SensorRangeUnit
		{
			get
			{
				if (hartRangUnitID == 0)
					return new TextualUnit(string.Empty);
				else
					return HUnitMaps.GetSystemUnitId(hartRangUnitID);
			}
		}
        #endregion
		#endregion
		#endregion

		#region 基本字段获取及初始处理方法
		/// <summary>
		/// The Refresh methods are the entry points that Param_OnParamsValueChangedEvent uses to
		/// store values reported by the device.
		/// </summary>
		public void RefreshHartLRV(double value)
		{
			HartLRV = value;
		}

		public void RefreshHartURV(double value)
		{
			HartURV = value;
		}

		public void RefreshSensorLRV(double value)
		{
			SensorLRV = value;
		}

		public void RefreshSensorURV(double value)
		{
			SensorURV = value;
		}

		public void RefreshSensorUnit(ushort value)
		{
			HartRangUnitID = value;
		}

		public void RefreshTransferFuction(TransferFunctionType value)
		{
			TransferFunction = value;
		}

        /// <summary>
        /// Resets the per-device state after a disconnect. The item is set to PV before the unit
        /// IDs are zeroed. The chained assignment runs right to left, so PV is zeroed first, and
        /// only that change can refresh the channel units, because PV is now the selected item.
        /// </summary>
        public void InitialInfo()
        {
            if (HART.OnlineHartDDDevice != null)
                HART.OnlineHartDDDevice.ClearParamStatus();
            Tag = string.Empty;
            ProccessItem = HartProcessItem.PV;
            HartFVUnitID = HartTVUnitID = HartSVUnitID = HartPVUnitID = 0;
        }

		/// <summary>
		/// Writes the field directly.
		/// </summary>
		public void SetHartProcessValue(double value)
		{
			hartPVValue = value;
		}

		/// <summary>
		/// Maps the system unit to a HART unit code, then writes the parameter named after the
		/// current item plus "Unit" (item SV gives "SVUnit"). SetValue returning 0 means the clone
		/// refused the value. Any exception gives false. The cached unit ID is not changed here;
		/// RefreshParam or a later parameter event updates it.
		/// </summary>
		public bool SetPVUnit(Unit value)
		{
			try
			{
				ushort hartUnitId ;

				if(HUnitMaps.GetHartUnitId(value.Id, out hartUnitId))
				{
					var unitParam = HART.OnlineHartDDDevice.FindParam(ProccessItem+"Unit");
                    if (unitParam == null || unitParam.WriteCommand == null)
                        return false;
                    // The write is prepared on a clone, and the clone's write command builds the
                    // request data.
                    var param = unitParam.Clone();
					if(param.SetValue(hartUnitId) == 0)
					{
						return false;
					}
					var error = HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());
					if(error.IsNoError)
					{
						return true;
					}
				}
			}
			catch
			{ }

			return false;
		}

		/// <summary>
		/// Reads the current item's unit back from the device after SetPVUnit. The read raises the
		/// parameter-changed event, which updates the cached unit and marks the ranges stale. True
		/// only when the device now reports the given unit.
		/// </summary>
		public bool RefreshParam(Unit value)
		{
			try
			{
				ushort hartUnitId;
				var unitParam = HART.OnlineHartDDDevice.FindParam(ProccessItem + "Unit") as VALDENOR.FieldBus.HARTDD.Parser.Common.EnumParam;
				if (unitParam == null || unitParam.ReadCommand == null || !HUnitMaps.GetHartUnitId(value.Id, out hartUnitId))
					return false;
				var error = HART.OnlineHartDDDevice.SendCommand(unitParam.ReadCommand, null);
				// unitParam.Value is compared after the read command has refreshed it, so this
				// checks what the device reports back.
				return error.IsNoError && unitParam.Value == hartUnitId;
			}
			catch
			{ }

			return false;
		}

		/// <summary>
		/// Writes the range unit, URV and LRV in one command. All three parameters must exist, have
		/// a write command and accept their values, and the unit must map to a HART code; if any
		/// check fails, this returns false before anything is sent. The cached range is updated
		/// only when the device later reports a change.
		/// </summary>
		public bool SetHartRange(float lrv, float urv, Unit unit)
		{
			try
			{
				var lrvParam = HART.OnlineHartDDDevice.FindParam("LRV");
                if (lrvParam == null || lrvParam.WriteCommand == null)
                    return false;
				var param = lrvParam.Clone();
				if(param.SetValue(lrv) == 0)
					return false;

				var urvParam = HART.OnlineHartDDDevice.FindParam("URV");
                if (urvParam == null || urvParam.WriteCommand == null)
                    return false;
				var param1 = urvParam.Clone();
				if(param1.SetValue(urv) == 0)
					return false;

				Param rangeParam = null;
				ushort rangeUnitId ;
				if(HUnitMaps.GetHartUnitId(unit.Id, out rangeUnitId))
				{
					var rangUnitParam = HART.OnlineHartDDDevice.FindParam("RangeUnit");
                    if (rangUnitParam == null || rangUnitParam.WriteCommand == null)
                        return false;
					rangeParam = rangUnitParam.Clone();
					if(rangeParam.SetValue(rangeUnitId) == 0)
						return false;
				}
				else
					return false;

				// The list is ordered range unit, URV, LRV, and the RangeUnit parameter's write
				// command is the template for the combined command.
				var dataList = new List<DataItem>()
				{
					new DataItem(rangeParam),
					new DataItem(param1),
					new DataItem(param),
				};

				HARTCommand hartCommand                               = new HARTCommand(rangeParam.WriteCommand as HARTCommand, dataList);
				var error                                             = HART.OnlineHartDDDevice.SendCommand(hartCommand, hartCommand.GetRequestData());
				if(error.IsNoError)
				{
					return true;
				}
			}
			catch
			{ }

			return false;
		}

		/// <summary>
		/// Writes only LRV. HartLRV is updated later by the "lrv" parameter event, not here.
		/// </summary>
		public bool SetHartLRV(float value)
		{
			try
			{
				var lrvParam = HART.OnlineHartDDDevice.FindParam("LRV");
                if (lrvParam == null || lrvParam.WriteCommand == null)
                    return false;
				var param = lrvParam.Clone();
				if(param.SetValue(value) == 0)
				{
					return false;
				}
				var error = HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());
				if(error.IsNoError)
				{
					return true;
				}
			}
			catch
			{ }

			return false;
		}

		/// <summary>
		/// Writes only URV. HartURV is updated later by the "urv" parameter event.
		/// </summary>
		public bool SetHartURV(float value)
		{
			try
			{
				var urvParam = HART.OnlineHartDDDevice.FindParam("URV");
                if (urvParam == null || urvParam.WriteCommand == null)
                    return false;
				var param = urvParam.Clone();
				if (param.SetValue(value) == 0)
				{
					return false;
				}
				var error = HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());
				if (error.IsNoError)
				{
					return true;
				}
			}
			catch
			{ }

			return false;
		}

		/// <summary>
		/// Unlike the range writes, the cached TransferFunction is updated at once after the device
		/// accepts the write.
		/// </summary>
		public bool SetTransferFunction(TransferFunctionType value)
		{
			try
			{
				var tfParam = HART.OnlineHartDDDevice.FindParam("TransferFunction");
                if (tfParam == null || tfParam.WriteCommand == null)
                    return false;
				var param = tfParam.Clone();
				if(param.SetValue((int)value) == 0)
				{
					return false;
				}
				var error = HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());
				if(error.IsNoError)
				{
					TransferFunction = value;
					return true;
				}
			}
			catch
			{ }

			return false;
		}

		/// <summary>
		/// Always returns true and reports PVUnit even when the range is still NaN.
		/// </summary>
		public bool GetHartRange(out float lrv, out float urv, out Unit unit)
		{
			lrv = (float)HartLRV;
			urv = (float)HartURV;
			
			unit = PVUnit;
			return true;
		}

		/// <summary>
		/// Returns false when either the sensor-range or the PV unit code is 0, although the out
		/// values are still filled. When the codes differ, the sensor limits are converted from the
		/// sensor unit to the PV unit; for example, limits kept in one pressure unit are reported
		/// in the PV's unit.
		/// </summary>
		public bool GetHartRange(out float lrv, out float urv, out float lower, out float upper, out Unit unit)
		{
			lrv = (float)HartLRV;
			urv = (float)HartURV;
			lower = (float)HartLowerLimit;
			upper = (float)HartUpperLimit;
			unit = PVUnit;
			if (HartRangUnitID == 0 || HartPVUnitID == 0)
				return false;
			else
			{
				if (HartRangUnitID != HartPVUnitID)
				{
					lower = Units.Convert((float)HartLowerLimit, SensorRangeUnit, PVUnit);
					upper = Units.Convert((float)HartUpperLimit, SensorRangeUnit, PVUnit);
				}
				return true;
			}
		}
		#endregion

		#region 异步获取设备过程值方法	
		/// <summary>
		/// The worker task for process reading. Before initialization it reads device info; after
		/// that it reads the selected variable. It tracks missed replies, and once the count
		/// reaches 6 it reports the device offline, unsubscribes, disconnects and restarts polling.
		/// </summary>
		private void GetHartProcessValue(XAsyncCall call, out XAsyncCallResult callResult)
		{
			var item = ProccessItem.ToString();
			var value = double.NaN;
			callResult = XAsyncCallResult.None;

			if (!_IsHartProcessInfoInitialled)
			{
				callResult = GetHartDeviceInfo();
				if(callResult == XAsyncCallResult.None)
					_HartNoResponseCount++;
				else
					_HartNoResponseCount = 0;
			}
			else
			{
				try
				{
                    // LoopCurrent has no parameter of its own here, so the PV parameter is read
                    // and its value is not stored.
                    if (ProccessItem == HartProcessItem.LoopCurrent)
                    {
                        item = HartProcessItem.PV.ToString();
                    }
					var param = HART.OnlineHartDDDevice.FindParam(item);

					var error = HART.OnlineHartDDDevice.SendCommand(param.ReadCommand, null);
					if (error.IsNoError)
					{
						// The value comes from the parameter's text form; a text that does not
						// parse throws and is not handled by the HartException catch.
						value = double.Parse(param.ToString());
						callResult = XAsyncCallResult.Success;
						_HartNoResponseCount = 0;
                        if (ProccessItem != HartProcessItem.LoopCurrent)
                            SetHartProcessValue(value);
					}

					// Only NoResponse counts as a miss. Any other result, including success,
					// resets the count, so a device that answers with errors is not treated as
					// offline.
					if (error.ErrorCode == HartErrorCode.NoResponse)
					{
						_HartNoResponseCount++;
						// From the third miss on, the cached PV becomes NaN, because value was
						// never set in this cycle.
						if (_HartNoResponseCount >= 3)
						{
                            if (ProccessItem != HartProcessItem.LoopCurrent)
                                SetHartProcessValue(value);
						}
					}
					else
					{
						_HartNoResponseCount = 0;
					}
				}
				catch (HartException)
				{
					callResult = XAsyncCallResult.None;
				}
			}

			// Order matters here. The param event is removed while OnlineHartDDDevice still
			// exists, the disconnect resets cached info, the connected devices are cleared, and
			// then StartToPollDevice clears the worker queue and queues a new scan.
			if(_HartNoResponseCount >= 6)
			{
				TriggerOnNotifyDeviceOfflineEventHandler(HART.OnlineDevice.DeviceType);
				RegisterParamsEvent(false);
				DeviceConnectedPublished(HART.OnlineDevice, false);
				HART.ClearAllConnectedDevices();
				StartToPollDevice();
			}
			else if (!IsHartConnected)
			{
				DeviceConnectedPublished(HART.OnlineDevice, false);
			}
		}

		/// <summary>
		/// Reads only what is not already good: the tag, then the range, then the sensor limits.
		/// For each pair only the first parameter's read command is sent. The first failed read
		/// returns None without setting the initialized flag, so the next cycle retries. On success
		/// the property setter pushes the range to the channel and publishes a connect.
		/// </summary>
		private XAsyncCallResult GetHartDeviceInfo()
		{
			var result = XAsyncCallResult.None;

			try
			{
				var tagParam = HART.OnlineHartDDDevice.FindParam("Tag");
				if (!tagParam.IsGood)
				{
					var error = HART.OnlineHartDDDevice.SendCommand(tagParam.ReadCommand, null);
					if (!error.IsNoError)
					{
						return result;
					}
				}

				var LrvParam = HART.OnlineHartDDDevice.FindParam("LRV");
				var UrvParam = HART.OnlineHartDDDevice.FindParam("URV");
				if (!LrvParam.IsGood || !UrvParam.IsGood)
				{
					var error = HART.OnlineHartDDDevice.SendCommand(LrvParam.ReadCommand, null);
					if (!error.IsNoError)
					{
						return result;
					}
				}

                var LowerLimitParam = HART.OnlineHartDDDevice.FindParam("SensorLowerLimit");
                var UpperLimitParam = HART.OnlineHartDDDevice.FindParam("SensorUpperLimit");
                if (!LowerLimitParam.IsGood || !UpperLimitParam.IsGood)
                {
                    var error = HART.OnlineHartDDDevice.SendCommand(LowerLimitParam.ReadCommand, null);
                    if (!error.IsNoError)
                    {
                        return result;
                    }
                }

				result = XAsyncCallResult.Success;

				// This uses the property, not the field, so the channel range and the connect
				// event follow.
				IsHartProcessInfoInitialled = true;
			}
			catch (HartException)
			{
				result = XAsyncCallResult.None;
			}
			return result;
		}

		/// <summary>
		/// Parameter names are compared in lower case with surrounding spaces removed. Any parse or
		/// cast failure is swallowed, so a bad value leaves the cached field unchanged.
		/// </summary>
		private void Param_OnParamsValueChangedEvent(HartDDDevice device, VALDENOR.FieldBus.HARTDD.Parser.Common.Param param)
		{
			try
			{
				switch (param.Name.ToLower().Trim())
				{
					case "tag":

						Tag = param.ToString();
						break;
					case "transferfunction":

						// An enum parameter gives its numeric value directly; any other parameter
						// type goes through its text as an integer.
						var itaram = param as VALDENOR.FieldBus.HARTDD.Parser.Common.EnumParam;
						if (itaram != null)
						{
							RefreshTransferFuction((TransferFunctionType)itaram.Value);
							break;
						}

						RefreshTransferFuction((TransferFunctionType)int.Parse(param.ToString()));
						break;
					case "lrv":

						RefreshHartLRV(float.Parse(param.ToString()));
						break;
					case "urv":

						RefreshHartURV(float.Parse(param.ToString()));
						break;
					case "sensorlowerlimit":

						RefreshSensorLRV(float.Parse(param.ToString()));
						break;
					case "sensorupperlimit":

						RefreshSensorURV(float.Parse(param.ToString()));
						break;
					case "sensorunit":

						// This casts to EnumParam; a non-enum "sensorunit" parameter throws, and
						// the catch below absorbs it.
						RefreshSensorUnit((ushort)((VALDENOR.FieldBus.HARTDD.Parser.Common.EnumParam)param).Value);
						break;
					case "pvunit":
                    // Both pvunit and rangeunit update the PV unit code, not HartRangUnitID.
                    // Clearing the initialized flag makes the next worker cycle read the range
                    // again in the new unit.
                    case "rangeunit":

						PVUnitParam_OnParamValueChangedEvent(param, HartProcessItem.PV);
                        FreshProccessInfo();
						break;
					case "svunit":
						PVUnitParam_OnParamValueChangedEvent(param, HartProcessItem.SV);
						break;
					case "tvunit":
						PVUnitParam_OnParamValueChangedEvent(param, HartProcessItem.TV);
						break;
					case "fvunit":
						PVUnitParam_OnParamValueChangedEvent(param, HartProcessItem.FV);
						break;
					default:
						break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Stores the new unit code for the given item. Each setter refreshes channel units only if
		/// the code changed and that item is selected. A parameter that is not an EnumParam throws
		/// InvalidCastException here.
		/// </summary>
		private void PVUnitParam_OnParamValueChangedEvent(VALDENOR.FieldBus.HARTDD.Parser.Common.Param param, HartProcessItem item)
		{
			ushort newValue = (ushort)((VALDENOR.FieldBus.HARTDD.Parser.Common.EnumParam)param).Value;
			switch (item)
			{
				case HartProcessItem.PV:
					HartPVUnitID = newValue;
					break;
				case HartProcessItem.SV:
					HartSVUnitID = newValue;
					break;
				case HartProcessItem.TV:
					HartTVUnitID = newValue;
					break;
				case HartProcessItem.FV:
					HartFVUnitID = newValue;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Removing the handler before adding it keeps at most one subscription for this handler
		/// when the method is called repeatedly; delegate removal matches by target and method.
		/// </summary>
		public void RegisterParamsEvent(bool value)
		{
			if (value)
			{
				HART.OnlineHartDDDevice.OnParamChanged -= new OnParamChangedEventHandler(Param_OnParamsValueChangedEvent);
				HART.OnlineHartDDDevice.OnParamChanged += new OnParamChangedEventHandler(Param_OnParamsValueChangedEvent);
			}
			else
			{
				HART.OnlineHartDDDevice.OnParamChanged -= new OnParamChangedEventHandler(Param_OnParamsValueChangedEvent);
			}
		}
		#endregion

		#region SDC相关方法
		public bool IsSDCReady { get; protected set; }
		public bool ISSDCError { get; protected set; }

		/// <summary>
		/// The item to restore after an SDC session; ShowSDCForm passes it to SetProccessItem,
		/// which also restarts reading.
		/// </summary>
		public HartProcessItem PreProcessItem { get; set; }

		/// <summary>
		/// Looks for a device-description file under rootPath\MMMMMM\TTTT, written in hex. For
		/// example, manufacturer 0x1A with type 0x1234 gives "...\00001A\1234". If that directory
		/// is missing or has no match, a type above 0xFF falls back to its low byte, so 0x1234
		/// becomes "0034". The file pattern is the revision in two hex digits followed by "??.sym",
		/// so revision 5 gives "05??.sym". When the full-type directory is missing, the fallback
		/// directory only has to exist.
		/// </summary>
		private bool GetDeviceDescription(string rootPath, ushort mfcId, ushort devType, byte devRev)
		{
			var mfcPath = string.Format("{0}\\{1:X6}", rootPath, mfcId);
			var devTypePath = string.Format("{0}\\{1:X4}", mfcPath, devType);
			var devTypeDirs = new DirectoryInfo(devTypePath);
			if (!devTypeDirs.Exists)
			{
				if (devType > 0xFF)
				{
					devTypePath = string.Format("{0}\\{1:X4}", mfcPath, devType & 0xFF);
					devTypeDirs = new DirectoryInfo(devTypePath);
					if (!devTypeDirs.Exists)
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				var search = string.Format("{0:X2}??.sym", devRev);
				var files = devTypeDirs.GetFiles(search);
				if (files.Length == 0)
				{
					if (devType > 0xFF)
					{
						devTypePath = string.Format("{0}\\{1:X4}", mfcPath, devType & 0xFF);
						devTypeDirs = new DirectoryInfo(devTypePath);
						if (!devTypeDirs.Exists)
						{
							return false;
						}
						files = devTypeDirs.GetFiles(search);
						if (files.Length == 0)
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// When no description is found, the user is asked a yes/no question. No sets exitFlag. Yes
		/// replaces the manufacturer and type with fixed values and clamps the revision to 5..7, so
		/// 3 becomes 5, 9 becomes 7 and 6 stays 6. The identity is returned so that the caller can
		/// store it.
		/// </summary>
		private SDCModule.DeviceIdentity StartDeviceDescriptionOption(string deviceLibPath, SDCModule.DeviceIdentity devID, ref bool exitFlag)
		{
			if (!GetDeviceDescription(deviceLibPath, devID.wManufacturer, devID.wDeviceType, devID.cDeviceRev))
			{
				var isYes = VALDENOR.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("SDC_DD_Generic_Enable_Notice"), StringsManager.GetString("SDC_HART_Setup"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
				if (isYes == System.Windows.Forms.DialogResult.No)
				{
					exitFlag = true;
				}
				else
				{
					exitFlag = false;
					devID.wManufacturer = 0x26;
					devID.wDeviceType = 0x80;
					if (devID.cDeviceRev < 5)
					{
						devID.cDeviceRev = 5;
					}
					else if (devID.cDeviceRev > 7)
					{
						devID.cDeviceRev = 7;
					}
				}
			}
			return devID;
		}

		/// <summary>
		/// 检查SDC所需HART应答数据中LoopCurrent的字节序：命令3中第0-3字节为LoopCurrent，第5-8字节为PV值；命令2中第0-3字节为LoopCurrent，第4-7字节为PercentRange
		/// 若按反向字节序解析的LoopCurrent不在有效范围内，而按原字节序解析在有效范围内，则将这些字节反向后写回数据包
		/// </summary>
		/// <param name="commandNo"></param>
		/// <param name="receivedData"></param>
		/// <param name="receivedDataCount"></param>
		private void HartFrameAnalysis(byte commandNo, IntPtr receivedData, byte receivedDataCount)
		{
			// BitConverter reads in the machine's byte order. The reversed reading is tried first,
			// and bytes are rewritten only when that reading is outside 3.2–25 and the direct
			// reading is inside it, so data that already reads correctly is left unchanged. A
			// reversed reading of NaN fails both comparisons and causes no change.
			try
			{

				// Only the first 9 bytes are examined; byte 4 is never moved.
				if (commandNo == 3 && receivedDataCount >= 9) // 命令3 对应的数据包数据长度是9 
				{
					//:将IntPtr结构中的9个字节复制到2个数组结构中 先复制 这些数据到一个byte数组中 
					var bufferCmd3 = new byte[9];
					Marshal.Copy(receivedData, bufferCmd3, 0, 9);
					var fourBytesLoopCurrent = new byte[4];	// 存放LoopCurrent对应的4个字节 
					var fourBytesPVValue = new byte[4];		// 存放PV值对应的4个字节 
					Buffer.BlockCopy(bufferCmd3, 0, fourBytesLoopCurrent, 0, 4);	// 复制前 4 个字节到 LoopCurrent 对应的4个字节buffer中 
					Buffer.BlockCopy(bufferCmd3, 5, fourBytesPVValue, 0, 4);	// 复制第5-8 个字节到PV值 对应的4个字节buffer中 

					// 检查LoopCurrent是否处于有效范围 不超过25 ，不小于3.2 不是这个范围内就不是一个有效数据 
					var tempNeedToCheckFloat = BitConverter.ToSingle(fourBytesLoopCurrent.Reverse().ToArray(), 0);	// 将所有需要检查的4字节反向

					if (tempNeedToCheckFloat > 25.0f || tempNeedToCheckFloat < 3.2f) // 这个区间处于初级工的Range为4-20MA之间
					{
						tempNeedToCheckFloat = BitConverter.ToSingle(fourBytesLoopCurrent, 0);
						if (tempNeedToCheckFloat <= 25.0f && tempNeedToCheckFloat >= 3.2f)	// 不反向的时候处于有效范围 
						{
							Buffer.BlockCopy(fourBytesLoopCurrent.Reverse().ToArray(), 0, bufferCmd3, 0, 4);	// 反向这4个字节 将其放回数组中 
							Buffer.BlockCopy(fourBytesPVValue.Reverse().ToArray(), 0, bufferCmd3, 5, 4);	// 反向这4个字节 将其放回数组中 
							Marshal.Copy(bufferCmd3, 0, receivedData, 9);									// 最终将这个数据复制回去 

						}
					}
				}
				else if (commandNo == 2 && receivedDataCount == 8) // 命令2读取的数据包为8字节长度用于检查4-20MA电流 
				{
					//:将IntPtr结构中的8个字节复制到2个数组结构中 先复制 这些数据到一个byte数组中 
					var bufferCmd2 = new byte[receivedDataCount];
					Marshal.Copy(receivedData, bufferCmd2, 0, receivedDataCount);
					var fourBytesLoopCurrent = new byte[4];	// 存放LoopCurrent对应的4个字节 
					var fourBytesPercentRange = new byte[4];		// 存放PercentRange值对应的4个字节 
					Buffer.BlockCopy(bufferCmd2, 0, fourBytesLoopCurrent, 0, 4);	// 复制前 4 个字节到 LoopCurrent 对应的4个字节buffer中 
					Buffer.BlockCopy(bufferCmd2, 4, fourBytesPercentRange, 0, 4);	// 复制第4-7 个字节到PercentRange值 对应的4个字节buffer中 

					// 检查LoopCurrent是否处于有效范围 不超过25 ，不小于3.2 不是这个范围内就不是一个有效数据 
					var tempNeedToCheckFloat = BitConverter.ToSingle(fourBytesLoopCurrent.Reverse().ToArray(), 0);	// 将所有需要检查的4字节反向

					if (tempNeedToCheckFloat > 25.0f || tempNeedToCheckFloat < 3.2f) // 这个区间处于初级工的Range为4-20MA之间
					{
						tempNeedToCheckFloat = BitConverter.ToSingle(fourBytesLoopCurrent, 0);
						if (tempNeedToCheckFloat <= 25.0f && tempNeedToCheckFloat >= 3.2f)	// 不反向的时候处于有效范围 
						{
							Buffer.BlockCopy(fourBytesLoopCurrent.Reverse().ToArray(), 0, bufferCmd2, 0, 4);	// 反向这4个字节 将其放回数组中 
							Buffer.BlockCopy(fourBytesPercentRange.Reverse().ToArray(), 0, bufferCmd2, 4, 4);	// 反向这4个字节 将其放回数组中 
							Marshal.Copy(bufferCmd2, 0, receivedData, receivedDataCount);									// 最终将这个数据复制回去 

						}
					}
				}
			}
			catch (Exception)
			{
				// Exceptions are only logged to the console; the received buffer may already have
				// been rewritten if the failure came late.
				Console.WriteLine("==========LoopCurrent error proc execute Exception=======");
			}

		}

		/// <summary>
		/// The first call binds the SDC manager to this channel. The ready and error flags are
		/// cleared on every call, and any counted missed reply stops the setup here, leaving
		/// IsSDCReady false. Then the command callback, logging and language are installed and the
		/// device identity is resolved. A No answer in the description prompt stops before the
		/// module starts.
		/// </summary>
		public void ConnectToSDC()
		{
			if (sdcManager == null)
			{
				sdcManager = SDCManager.Entity;
                VALDENOR.SDC.SDCManager.Entity.HARTChannel = Electricity.Entity.HARTChannel;
			}

			if (sdcManager != null)
			{
				IsSDCReady = false;
                ISSDCError = false;
                if (_HartNoResponseCount > 0)
                {
                    return;
                }
				sdcManager.CommModule.SendCommandSyncEvent = SendCommandForSDC;
				sdcManager.LogModule = new SDCLogSupport();

				var cultureName = new System.Globalization.CultureInfo(VALDENOR.Core.Helper.GetCurrentLanguageName());
				// Japanese maps to English; any other language uses its two-letter code, so German
				// gives "|de zz|".
				if (cultureName.TwoLetterISOLanguageName.Equals("Ja", StringComparison.OrdinalIgnoreCase))
				{
					sdcManager.DeviceLanguage = "|en zz|";
				}
				else
				{
					sdcManager.DeviceLanguage = "|" + cultureName.TwoLetterISOLanguageName + " zz|";
				}
				sdcManager.DeviceID = ConvertT01DeviceIdentity(HART.OnlineHartDDDevice);
				var exitFlag = false;
				sdcManager.DeviceID = StartDeviceDescriptionOption(sdcManager.DeviceLibPath, sdcManager.DeviceID, ref exitFlag);

				if (exitFlag)
					return;

				if (sdcManager.StartUpSDCModule())
				{
					IsSDCReady = true;
				}
				else
				{
					IsSDCReady = false;
				}
			}
		}

		/// <summary>
		/// Runs the SDC main form on a foreground thread. When the form ends, the device at the
		/// same polling address is polled again, whether or not the form failed. A missing device
		/// or a different identity starts a full scan. The same device has its parameter status
		/// cleared, its base info reset, its process info marked for rereading and PreProcessItem
		/// restored. The sync event is raised with false last, even if this recovery throws.
		/// </summary>
		public void ShowSDCForm()
		{
			if (sdcManager != null)
			{
				var thread = new Thread(() =>
				{
					try
					{
						sdcManager.RunSDCMainForm();
					}
                    catch (Exception ex)
					{
                        SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), string.Format("HartChannel ShowSDCForm thread got exception {0}",ex.ToString()));
					}
                    finally
                    {
                        try
                        {
                            var dev = HART.OnlineHartDDDevice;
                            if (dev != null)
                            {
                                //重新Start Polling，因为SDC期间和SDC参数有可能会发生变化
                                var currentDev = HART.StartPolling(dev.PollingAddress);
                                if (currentDev == null || !currentDev.IdentifierInfo.IsEqual(dev.IdentifierInfo))
                                {
                                    StartToPollDevice();
                                }
                                else
                                {
                                    dev.ClearParamStatus();
                                    dev.SetDeviceBaseInfoParam(dev.IdentifierInfo);
                                    FreshProccessInfo();
                                    SetProccessItem(PreProcessItem);
                                }
                            }
                        }
                        finally
                        {
                            sdcManager.TriggerOnSynchronizeXmlHartParamsEvent(false);
                        }
                    }
				});
				// A foreground thread keeps the process alive while the SDC form is open.
				thread.IsBackground = false;
                thread.Start();
                // On multi-CPU systems the new thread is opened with a native handle and its
                // affinity is set through the platform call.
                if (VALDENOR.Core.Settings.SystemSettings.MultiCPU)
                {
                    var id = (uint)thread.ManagedThreadId;
                    IntPtr hdl = SelreFen.OS.Native.OpenThread(0x1F03FF, false, id);
                    SelreFen.OS.Native.CeSetThreadAffinity(hdl, 1);
                }
                Thread.Sleep(10);
            }
		}

		/// <summary>
		/// Copies the device's identity fields into the SDC identity and logs manufacturer, type,
		/// protocol revision, device revision and ID. Fields the device does not supply are set to
		/// 0. A null device gives an identity left at its defaults.
		/// </summary>
		public SDCModule.DeviceIdentity ConvertT01DeviceIdentity(VALDENOR.FieldBus.HART.Device.HartUniversalDevice device)
		{
			var deviceInfo = new SDCModule.DeviceIdentity();

			if (device != null)
			{
                deviceInfo.wManufacturer = device.IdentifierInfo.Manufacture_ID;//厂商ID
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), string.Format("Get Device Manufacture 0x{0:x}", deviceInfo.wManufacturer));
                deviceInfo.wDeviceType = device.IdentifierInfo.Device_Type;//设备类型
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), string.Format("Get Device Type 0x{0:x}", deviceInfo.wDeviceType));
                deviceInfo.cUniversalRev = (byte)device.IdentifierInfo.Universal_Revision;//产品类HART协议版本号
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), string.Format("Get Device Hart Version {0}", deviceInfo.cUniversalRev));
                deviceInfo.cDeviceRev = device.IdentifierInfo.Device_Revision;//该设备类型修订号
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), string.Format("Get Device Version {0}", deviceInfo.cDeviceRev));
                deviceInfo.cSoftwareRev = device.IdentifierInfo.Software_Revision;
                deviceInfo.cHardwareRev = device.IdentifierInfo.Hardware_Revision;
                deviceInfo.cZeroFlags = device.IdentifierInfo.Device_Func_Flags;//功能标志
                deviceInfo.PollAddr = device.IdentifierInfo.Polling_Address;//轮循地址
                deviceInfo.cRespPreambles = device.IdentifierInfo.Preambles;//响应前导符数目
                deviceInfo.dwDeviceId = device.IdentifierInfo.Device_ID; //设备ID
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), string.Format("Get Device ID {0}", deviceInfo.dwDeviceId));
				deviceInfo.cReqPreambles = 0;//请求前导符数目,手持机的可以不用设
				deviceInfo.cMaxDevVars = 0;//最大设备变量数目,因为没有实现这个字段在T01中。可以不用设置
				deviceInfo.wCfgChngCnt = 0;//SDC变量域是从设备获取的,数据集数据  初始为0
				deviceInfo.cExtDevStatus = 0;
				deviceInfo.cInternalFlags = 0;
			}
			return deviceInfo;
		}

		/// <summary>
		/// A synchronous bridge for SDC: the request is queued on the worker, so device I/O is
		/// ordered with polling and process reads. This thread then waits in steps of up to 200 ms
		/// until the call is no longer pending, and copies back the received count and result.
		/// CommResult stays -1 if the task throws before setting it.
		/// </summary>
		private int SendCommandForSDC(byte commandNo, System.IntPtr sendData, byte sendDataCount, System.IntPtr receivedData, ref byte receivedDataCount, System.IntPtr commStatus)
		{
			var cmdInfo = new SDCHartCommInfo(commandNo, sendData, sendDataCount, receivedData, ref receivedDataCount, commStatus);
			var call = new XAsyncCall(cmdInfo, SDCHartCommTask);
			AsyncWorker.Add(call);
			while (call.RequiredToCall)
			{
				_suspendRunningEvent.WaitOne(200, false);
			}

			receivedDataCount = cmdInfo.ReceivedDataCount;

			return cmdInfo.CommResult;
		}

		/// <summary>
		/// A result of 0 from the device means success, and only then is the reply passed through
		/// the loop-current byte-order check. Exceptions are swallowed, so the caller sees whatever
		/// CommResult held.
		/// </summary>
		private void SDCHartCommTask(XAsyncCall call, out XAsyncCallResult callResult)
		{
			callResult = XAsyncCallResult.None;
			try
			{
				SDCHartCommInfo cmdInfo = (SDCHartCommInfo)call.Param;
				cmdInfo.CommResult = HART.OnlineHartDDDevice.SendCommandForSDC(cmdInfo.CommandNo, cmdInfo.SendData, cmdInfo.SendDataCount, cmdInfo.ReceivedData, ref cmdInfo.ReceivedDataCount, cmdInfo.CommStatus);
				if (cmdInfo.CommResult == 0)
				{
					// 拦截LoopCurrent值进行分析
					HartFrameAnalysis(cmdInfo.CommandNo, cmdInfo.ReceivedData, cmdInfo.ReceivedDataCount);

					callResult = XAsyncCallResult.Success;
				}

			}
			catch (Exception)
			{

			}
		}
		#endregion

		#region 轮询工艺值,目前由移动代码段代替此功能
        #region SDC用Hart通讯信息
        /// <summary>
        /// Carries one SDC request between threads. ReceivedDataCount is a field so that it can be
        /// passed by ref to the device call and read back after the wait.
        /// </summary>
        class SDCHartCommInfo
        {
            public SDCHartCommInfo(byte commandNo, IntPtr sendData, byte sendDataCount, IntPtr receivedData, ref byte receivedDataCount, IntPtr commStatus)
            {
                CommandNo = commandNo;
                SendData = sendData;
                SendDataCount = sendDataCount;
                ReceivedData = receivedData;
                ReceivedDataCount = receivedDataCount;
                CommStatus = commStatus;
                CommResult = -1;
            }
            public byte CommandNo;
            public IntPtr SendData;
            public byte SendDataCount;
            public IntPtr ReceivedData;
            public byte ReceivedDataCount;
            public IntPtr CommStatus;
            public int CommResult;
        }
        #endregion

        #region HartMaster 监控轮询地址
        /// <summary>
        /// The next address the scan will poll; ConnectToHartDevice sets it to the connected
        /// device's address.
        /// </summary>
        public int HartPollingAddress
        {
            get
            {
                return hartPollingAddress;
            }
            set
            {
                hartPollingAddress = value;
            }
        }

        public bool PollingDisaEnable
        {
            get
            {
                return _PollingDisaEnable;
            }
            set
            {
                _PollingDisaEnable = value;
            }
        }

        /// <summary>
        /// Resets the scan to address 0 only, with the -1 start marker, publishes a disconnect and
        /// queues a first-connect polling call. It does nothing while polling is disabled, and
        /// unlike the range overload it does not start the worker.
        /// </summary>
        public void StartToPollDevice()
        {
            if (!PollingDisaEnable)
            {
                AsyncWorker.ClearList();
                _StartPollingAddress = 0;
                _EndPollingAddress = 0;
                hartPollingAddress = -1;
                DeviceConnectedPublished(HART.OnlineDevice, false);
                var call = new XAsyncCall(true, PollingHartDevcieCallBack, -1);
                AsyncWorker.Add(call);
            }
        }

        /// <summary>
        /// Polls one address at once on the calling thread and turns polling back on; no worker
        /// call is queued.
        /// </summary>
        public HartUniversalDevice StartToPollDevice(byte pollingAddress)
        {
            if (Entity.HART != null)
            {
                PollingDisaEnable = false;
                return Entity.HART.StartPolling(pollingAddress);
            }
            return null;
        }

        /// <summary>
        /// Scans startAddress..endAddress with first-connect false, so found devices are only
        /// polled and never connected, and reading does not start. The worker is started if it is
        /// not yet running.
        /// </summary>
        public void StartToPollDevice(byte startAddress, byte endAddress)
        {
            if (HART != null)
            {
                _StartPollingAddress = startAddress;
                _EndPollingAddress = endAddress;
                hartPollingAddress = startAddress;
                DeviceConnectedPublished(HART.OnlineDevice, false);
                var call = new XAsyncCall(false, PollingHartDevcieCallBack, -1);
                AsyncWorker.ClearList();
                AsyncWorker.Add(call);
                if (!AsyncWorker.IsStart)
                    AsyncWorker.Start();
            }
        }

        /// <summary>
        /// An already-online device only has its param handler registered again. Otherwise a
        /// successful connect records the device's polling address, and Initial marks process info
        /// as read through the field, skipping the channel-range and connect-event side effects.
        /// </summary>
        public bool ConnectToHartDevice(HartUniversalDevice hartDevice, bool Initial)
        {
            if (Entity.HART != null)
            {
                if (hartDevice == HART.OnlineHartDDDevice)
                {
                    if (hartDevice != null)
                        RegisterParamsEvent(true);
                    return true;
                }

                if (Entity.HART.ConnectToDevice(hartDevice))
                {
                    HartPollingAddress = hartDevice.PollingAddress;
                    if (Initial)
                    {
                        _IsHartProcessInfoInitialled = true;
                    }
                    if (hartDevice != null)
                        RegisterParamsEvent(true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the field directly, so the next read cycle fetches device info again without
        /// publishing a disconnect.
        /// </summary>
        public void FreshProccessInfo()
        {
            _IsHartProcessInfoInitialled = false;
        }

        /// <summary>
        /// Empties the worker queue and publishes a disconnect, which resets the cached device
        /// info.
        /// </summary>
        public void StopToReadHart()
        {
            AsyncWorker.ClearList();
            DeviceConnectedPublished(HART.OnlineHartDDDevice, false);
        }

		public void StartToReadHart()
		{
            StartToReadHart(true);
		}

        /// <summary>
        /// Does nothing without an online device. With Initial the cached info is reset and device
        /// info is read again before process values.
        /// </summary>
        public void StartToReadHart(bool Initial)
        {
            if (HART.OnlineHartDDDevice == null)
                return;

            if (Initial)
            {
                InitialInfo();
                _IsHartProcessInfoInitialled = false;
            }

            StartToReadHartProcessInfo();
        }

        /// <summary>
        /// Clearing the queue first keeps exactly one reading task queued; without a device, a new
        /// scan starts instead.
        /// </summary>
        public void StartToReadHartProcessInfo()
        {
            if (HART.OnlineHartDDDevice != null)
            {
                AsyncWorker.ClearList();
                string item = ProccessItem.ToString();
                var call = new XAsyncCall(item, GetHartProcessValue, -1, null);
                AsyncWorker.Add(call);
            }
            else
            {
                StartToPollDevice();
            }
        }

        public void PauseToReadHart()
        {
            AsyncWorker.PauseThread();
        }

        public void RestartToReadHart()
        {
            AsyncWorker.RestartThread();
        }

        /// <summary>
        /// Address 0 waits 3 s before polling. The result is Success whether or not a device
        /// answered.
        /// </summary>
        private void RemotePollingHartDevcieCallBack(XAsyncCall call, out XAsyncCallResult callResult)
        {
            callResult = XAsyncCallResult.None;
            byte pollingAddress = (byte)call.Param;
            try
            {
                if (pollingAddress == 0)
                    Thread.Sleep(3000);
                HartUniversalDevice hartDev = StartToPollDevice(pollingAddress);
                callResult = XAsyncCallResult.Success;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each call polls one address. On the first run (-1) it waits 3 s and starts at
        /// _StartPollingAddress; an address outside the range wraps back, so range 2..4 polls 2, 3,
        /// 4 and then wraps 5 back to 2. The address-changed event fires before each poll.
        /// </summary>
        public void PollingHartDevcieCallBack(XAsyncCall call, out XAsyncCallResult callResult)
        {
            callResult = XAsyncCallResult.None;
            bool isFirstConnect = (bool)call.Param;

            if (hartPollingAddress == -1)
            {
                Thread.Sleep(3000);
                hartPollingAddress = _StartPollingAddress;
            }
            if (hartPollingAddress < _StartPollingAddress || hartPollingAddress > _EndPollingAddress)
                hartPollingAddress = _StartPollingAddress;

            if (OnHartPollingAddressChanged != null)
                OnHartPollingAddressChanged(hartPollingAddress);

            HartUniversalDevice hartDev = HART.StartPolling((byte)hartPollingAddress);
            if (hartDev != null)
            {
                // Only a first-connect call connects the found device; Initial = false keeps
                // device info unread so the reading task fetches it.
                if (isFirstConnect && ConnectToHartDevice(hartDev, false))
                {
                    callResult = XAsyncCallResult.Success;
                }
            }

            // The address advances even after a successful connect, so a later scan step moves on
            // to the next address.
            hartPollingAddress++;

            // On success, reading starts, and its ClearList replaces this polling call in the
            // worker queue.
            if (callResult == XAsyncCallResult.Success && !PollingDisaEnable)
            {
                StartToReadHart();
            }
        }
        #endregion
		#endregion
	}
}

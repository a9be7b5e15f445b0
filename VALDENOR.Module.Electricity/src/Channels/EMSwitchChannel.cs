/*
 * Exposes a switch-type measurement channel whose open or closed state is read live from
 * ElectricBoard.IsSWClosed, and keeps a history of at most two recorded switch actions. Three
 * ranges stand for the normal, NPN and PNP switch categories, and each maps to one internal
 * channel code. The Load overloads set the board channel, then store the code in ChannelSettings,
 * apply the matching Range (raising OnSwitchTypeChanged) and save the profile.
 * MeasureChannel.SetProcessValues adds an action and raises OnSwitchStatusChanged whenever the
 * live status differs from PreSwitchStatus.
 */
using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALDENOR.Resources;
using VALDENOR.Resources.Strings;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.UI.Components;
using VALDENOR.Resources.Themes;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Functions;

namespace VALDENOR.Module.Electricity.Channels
{
	public class EMSwitchChannel : MeasureChannel
	{
		/// <summary>
		/// Both events are static, so subscribers get notifications from every instance of this
		/// class, and their handlers stay referenced for the life of the class.
		/// </summary>
		public static event OnSwitchTypeChangedEventHandler OnSwitchTypeChanged;
		public static event OnSwitchStatusChangedEventHandler OnSwitchStatusChanged;

		/// <summary>
		/// Holds at most two entries, oldest first, because AddSwitchAction is the only path that
		/// adds and it drops index 0 when the list is full.
		/// </summary>
		private List<SwitchAction> _switchValue = new List<SwitchAction>();

		private TRange _switchNormal;
		/// <summary>
		/// 开关（普通型的）
		/// </summary>
		public TRange SwitchNormal
		{
			get { return _switchNormal; }
			private set { _switchNormal = value; }
		}

		private TRange _switchNPN;
		/// <summary>
		/// 开关（NPN型的）
		/// </summary>
		public TRange SwitchNPN
		{
			get { return _switchNPN; }
			private set { _switchNPN = value; }
		}

		private TRange _switchPNP;
		/// <summary>
		/// 开关（PNP型的）
		/// </summary>
		public TRange SwitchPNP
		{
			get { return _switchPNP; }
			private set { _switchPNP = value; }
		}

		public override bool ZeroEnable
		{
			get { return false; }
		}

		public void TriggerSwitchStatusChanged(ref SwitchAction sw)
		{
			// The null check skips raising the event when nothing is subscribed; passing by ref
			// lets a handler replace the caller's variable.
			if(OnSwitchStatusChanged != null)
				OnSwitchStatusChanged(this, ref sw);
		}

		public SwitchStatus SwitchStatus
		{
			get
			{
				// Queries the board on every read rather than caching, so two reads can differ if
				// the hardware state changes between them.
				var status = ElectricBoard.IsSWClosed ? SwitchStatus.Close : SwitchStatus.Open;
				return status;
			}
		}

		// 获取切换值数量
		public int GetSwitchValueCount()
		{
			return _switchValue.Count;
		}

		// 清除切换值
		public void ClearSwitchAction()
		{
			_switchValue.Clear();
		}

		// 获取第一次切换值
		public SwitchAction GetSwitchActionFirst()
		{
			// On an empty history this returns a default-constructed action instead of throwing.
			if (_switchValue.Count >= 1)
			{
				return _switchValue[0];
			}
			else
				return new SwitchAction();
		}

		// 获取第二次切换值
		public SwitchAction GetSwitchActionSecond()
		{
			// Since the list never exceeds two entries, this is the same as asking for a second
			// entry; with only one stored, it returns an empty action.
			if(_switchValue.Count == 2)
			{
				return _switchValue[1];
			}
			else
				return new SwitchAction();;
		}

		// 获取上一次读取的切换值
		public SwitchAction GetSwitchActionLast()
		{
			// With two entries this returns index 1, and with one entry it returns index 0.
			if (_switchValue.Count > 0)
				return _switchValue[_switchValue.Count - 1];
			else
				return new  SwitchAction();
		}

		public SwitchAction GetSwitchAction(int index)
		{
			// Any index at or beyond the stored count yields an empty action.
			if(_switchValue.Count > index)
			{
				return _switchValue[index];
			}
			else
				return new  SwitchAction();
		}

		public void AddSwitchAction(SwitchStatus status, double value, int decimals, PressureUnit unit)
		{
			AddSwitchAction(new SwitchAction(status, value, decimals, unit));
		}

		public void AddSwitchAction(SwitchAction sw)
		{
			// Example: with [A, B] stored, adding C removes A and leaves [B, C].
			if (_switchValue.Count == 2)
				_switchValue.RemoveAt(0);
			_switchValue.Add(sw);
		}

		public EMSwitchChannel()
			: base("Switch", ChannelFunctionType.Switch, EInternalChannelCode.BV_SWITCH_OUT, ImagesManager.Channel.SW, ImagesManager.Channel.SW_Active)
		{
			// The three ranges share identical parameters and differ only by name, so
			// GetInternalCodeByRange tells them apart by == comparison.
			SwitchNormal = new TRange("Switch", 0, 0, 1, 0, 1, SelreFen.Application.Core.Unit.Empty, "0.5%");
			SwitchNPN = new TRange("Switch NPN", 0, 0, 1, 0, 1, SelreFen.Application.Core.Unit.Empty, "0.5%");
			SwitchPNP = new TRange("Switch PNP", 0, 0, 1, 0, 1, SelreFen.Application.Core.Unit.Empty, "0.5%");

			DisplayRangeText = StringsManager.GetString("Measure_Switch");
			InnerRange = SwitchNormal;

			StatisticSupport = ScaleSupport = TareSupport = StableSupport = FilterSupport = false;

			// Calling this from the constructor already sets Range and raises OnSwitchTypeChanged
			// with the normal category.
			UpdateRangeByInternalItemCode(EInternalChannelCode.BV_SWITCH_OUT);
		}

		/// <summary>
		/// Any code other than the NPN or PNP outputs falls back to the normal range and category;
		/// the event fires before the base update runs.
		/// </summary>
		public override void UpdateRangeByInternalItemCode(EInternalChannelCode itemCode)
		{
			SwitchCategory category = SwitchCategory.Normal;
			
			//- 根据channel code，获取对于的inner range
			switch (itemCode)
			{
				case EInternalChannelCode.BV_SWITCH_OUT:
					Range = SwitchNormal;
					break;

				case EInternalChannelCode.BV_NPN_OUT:
					Range = SwitchNPN;
					category = SwitchCategory.NPN;
					break;

				case EInternalChannelCode.BV_PNP_OUT:
					Range = SwitchPNP;
					category = SwitchCategory.PNP;
					break;

				default:
					Range = SwitchNormal;
					break;
			}

			if (OnSwitchTypeChanged != null)
				OnSwitchTypeChanged(category, Range);

			base.UpdateRangeByInternalItemCode(itemCode);
		}

		public EInternalChannelCode GetInternalCodeBySwitchCategory(SwitchCategory category)
		{
			// An unrecognised category maps to BV_SWITCH_OUT, mirroring the fallback in
			// UpdateRangeByInternalItemCode.
			if (category == SwitchCategory.Normal)
				return EInternalChannelCode.BV_SWITCH_OUT;
			else if (category == SwitchCategory.NPN)
				return EInternalChannelCode.BV_NPN_OUT;
			else if (category == SwitchCategory.PNP)
				return EInternalChannelCode.BV_PNP_OUT;
			else
				return EInternalChannelCode.BV_SWITCH_OUT;
		}

		public SwitchCategory GetSwitchCategory()
		{
			// Derives the category as the numeric offset of the current code from BV_SWITCH_OUT,
			// so it depends on the enum numbering rather than on the explicit mappings used
			// elsewhere in this class.
			return (SwitchCategory)(InternalElectricItemCode - EInternalChannelCode.BV_SWITCH_OUT);
		}

		protected override EInternalChannelCode GetInternalCodeByRange(TRange range)
		{
			if (range == SwitchNormal)
				return EInternalChannelCode.BV_SWITCH_OUT;
			else if (range == SwitchNPN)
				return EInternalChannelCode.BV_NPN_OUT;
			else if (range == SwitchPNP)
				return EInternalChannelCode.BV_PNP_OUT;
			else
				return EInternalChannelCode.BV_SWITCH_OUT;
		}

		public override bool Load()
		{
			// Set Channel Code
			var loadValue = (EInternalChannelCode)ChannelSettings.InternalCode;

			// If the board rejects the code, nothing is changed and false is returned.
			var isChannelSet = ElectricBoard.SetChannel(loadValue);
			if (isChannelSet)
			{
				// Get pre-status for switch channel
				PreSwitchStatus = SwitchStatus;

				// Save Profile
				ChannelSettings.InternalCode = (int)loadValue;

				//- Upate relative properties
				InternalElectricItemCode = loadValue;

				//- Update Range
				UpdateRangeByInternalItemCode(InternalElectricItemCode);

				//- Save to xml
				ElectricChannelSettings.SaveProfile(FunctionType, ChannelSettings);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Works like Load(), except the code comes from the range; an unknown range selects the
		/// normal switch output.
		/// </summary>
		public override bool Load(TRange range)
		{
			var loadValue = GetInternalCodeByRange(range);
			var isChannelSet = ElectricBoard.SetChannel(loadValue);
			if (isChannelSet)
			{
				// Get pre-status for switch channel
				PreSwitchStatus = SwitchStatus;

				// Save Profile
				ChannelSettings.InternalCode = (int)loadValue;

				//- Upate relative properties
				InternalElectricItemCode = loadValue;

				//- Update Range
				UpdateRangeByInternalItemCode(InternalElectricItemCode);

				//- Save to xml
				ElectricChannelSettings.SaveProfile(FunctionType, ChannelSettings);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Unlike the other overloads, this one does not refresh PreSwitchStatus, so if the live
		/// status differs from the old snapshot, the next processed sample records a switch action.
		/// </summary>
		public bool Load(EInternalChannelCode itemCode)
		{
			//- 设置通道
			var value = ElectricBoard.SetChannel(itemCode);
			if (value)
			{
				//- 保存到ChannelSetting
				ChannelSettings.InternalCode = (int)itemCode;

				//- 更新InternalChannelCode
				InternalElectricItemCode = itemCode;

				//- Update Range
				UpdateRangeByInternalItemCode(InternalElectricItemCode);

				//- Save to xml
				ElectricChannelSettings.SaveProfile(FunctionType, ChannelSettings);

				return true;
			}
			else
				return false;
		}

		public override bool IsSameChannel(EInternalChannelCode channelCode)
		{
			// Compares against the currently loaded code only.
			return channelCode == InternalElectricItemCode;
		}
	}
}

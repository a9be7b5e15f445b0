/*
 * Describes the reference standard behind a reading, with every item held as a string. The
 * calibrator part is the host's model, serial number and application version. The module part is
 * the channel's model, serial number, range, accuracy and hardware version. GetStandard chooses
 * which channel fields fill the module part based on the channel's type. The DI constructor copies
 * the same eight fields from the serialized form.
 */
using System;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Module.Base;

namespace VALDENOR.Documenting.Base
{
	/// <summary>
	/// 记录校准器的信息
	/// </summary>
	public class TStandardInfo
	{
		/// <summary>
		/// GetStandard leaves the module serial number and version as empty strings for every
		/// channel except the pressure module.
		/// </summary>
		private string _calibratorModel;
		private string _calibratorSN;
		private string _calibratorVersion;
		private string _moduleModel;
		private string _moduleSN;
		private string _moduleRange;
		private string _moduleAccuracy;
		private string _moduleVersion;

		/// <summary>
		/// 校准器名称型号
		/// </summary>
		public string CalibratorModel
		{
			get { return _calibratorModel; }
			set { _calibratorModel = value; }
		}

		/// <summary>
		/// 校准器序列号
		/// </summary>
		public string CalibratorSN
		{
			get { return _calibratorSN; }
			set { _calibratorSN = value; }
		}

		/// <summary>
		/// 校准器PC-PGC版本
		/// </summary>
		public string CalibratorVersion
		{
			get { return _calibratorVersion; }
			set { _calibratorVersion = value; }
		}

		/// <summary>
		///校准器控制模块型号
		/// </summary>
		public string ModuleModel
		{
			get { return _moduleModel; }
			set { _moduleModel = value; }
		}

		/// <summary>
		/// 校准器控制模块序列号
		/// </summary>
		public string ModuleSN
		{
			get { return _moduleSN; }
			set { _moduleSN = value; }
		}

		/// <summary>
		/// 校准器控制模块量程
		/// </summary>
		public string ModuleRange
		{
			get { return _moduleRange; }
			set { _moduleRange = value; }
		}

		/// <summary>
		/// 校准器控制模块精度
		/// </summary>
		public string ModuleAccuracy
		{
			get { return _moduleAccuracy; }
			set { _moduleAccuracy = value; }
		}

		/// <summary>
		/// 校准器控制模块HW版本
		/// </summary>
		public string ModuleVersion
		{
			get { return _moduleVersion; }
			set { _moduleVersion = value; }
		}

		/// <summary>
		/// The parameters follow the order of the properties, calibrator fields first and then
		/// module fields.
		/// </summary>
		public TStandardInfo(string calibratorModel, string calibratorSN, string calibratorVersion, string moduleModel, 
					string moduleSN, string moduleRange, string moduleAccuracy, string moduleVersion)
		{
			this.CalibratorModel = calibratorModel;
			this.CalibratorSN = calibratorSN;
			this.CalibratorVersion = calibratorVersion;
			this.ModuleModel = moduleModel;
			this.ModuleSN = moduleSN;
			this.ModuleRange = moduleRange;
			this.ModuleAccuracy = moduleAccuracy;
			this.ModuleVersion = moduleVersion;
		}

		/// <summary>
		/// 获取通道对应的校准器信息
		/// </summary>
        public static TStandardInfo GetStandard(IChannel channel)
		{
			// A null channel gives a null result.
			TStandardInfo result = null;

            if (channel != null)
            {
                // The type tests run in order, so a channel that matches the pressure type never
                // reaches the electric or generic branch.
                if (channel is VALDENOR.Module.Channels.PressureModule)
                {
                    VALDENOR.Module.Channels.PressureModule pressure = channel as VALDENOR.Module.Channels.PressureModule;

                    // In every branch the calibrator fields come from the host settings. Here the
                    // model, range and accuracy are read through a cast to PressureChannel, while
                    // the serial number and hardware version come from PressureModule itself.
                    result = new TStandardInfo(
                        VALDENOR.Core.Settings.VALDENORHost.Model,
                        VALDENOR.Core.Settings.VALDENORHost.SerialNumber,
                        VALDENOR.Core.Settings.VALDENORHost.AppVersion.ToString(),
                        ((VALDENOR.Module.Channels.PressureChannel)pressure).Model.ToString(),
                        pressure.SN,
                        ((VALDENOR.Module.Channels.PressureChannel)pressure).RangeText,
                        ((VALDENOR.Module.Channels.PressureChannel)pressure).Accuracy.ToString(),
                        pressure.HWVersion.ToString()
                    );

                }
                else if (channel is VALDENOR.Module.Channels.ElectricChannel)
                {
                    VALDENOR.Module.Channels.ElectricChannel electric = channel as VALDENOR.Module.Channels.ElectricChannel;

                    // For electric channels the channel name fills the module model, and the
                    // serial number and hardware version are empty strings.
                    result = new TStandardInfo(
                        VALDENOR.Core.Settings.VALDENORHost.Model,
                        VALDENOR.Core.Settings.VALDENORHost.SerialNumber,
                        VALDENOR.Core.Settings.VALDENORHost.AppVersion.ToString(),
                        electric.Name,
                        "",
                        electric.RangeText,
                        electric.Accuracy.ToString(),
                        ""
                    );

                }
                else
                {

                    // For any other channel type, the name fills the model field and the range
                    // text is read from the channel's Range object.
                    result = new TStandardInfo(
                        VALDENOR.Core.Settings.VALDENORHost.Model,
                        VALDENOR.Core.Settings.VALDENORHost.SerialNumber,
                        VALDENOR.Core.Settings.VALDENORHost.AppVersion.ToString(),
                        channel.Name,
                        "",
                        channel.Range.RangeText,
                        channel.Accuracy,
                        ""
                    );

                }
            }
			return result;
		}

		#region DI
		/// <summary>
		/// Copies each field one to one from the serialized info.
		/// </summary>
		public TStandardInfo(DITStandardInfo diInfo)
		{
			this.CalibratorModel = diInfo.CalibratorModel;
			this.CalibratorSN = diInfo.CalibratorSN;
			this.CalibratorVersion = diInfo.CalibratorVersion;
			this.ModuleModel = diInfo.ModuleModel;
			this.ModuleSN = diInfo.ModuleSN;
			this.ModuleRange = diInfo.ModuleRange;
			this.ModuleAccuracy = diInfo.ModuleAccuracy;
			this.ModuleVersion = diInfo.ModuleVersion;
		}
		#endregion
	}
}

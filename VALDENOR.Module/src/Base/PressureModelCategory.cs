using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions.CustomAlarm;
using VALDENOR.Resources.Themes;
using SelreFen.Application.Core;

namespace VALDENOR.Module.Base
{
	/// <summary>
	/// 压力模块类型
	/// </summary>
	public enum PressureModelCategory
	{
		/// <summary>
		/// Zero means the model is not recognized; the other values number the series from 1.
		/// </summary>
		Unkown = 0x00,

		/// <summary>
		/// CDP系列
		/// </summary>
		CDP = 0x01,

		/// <summary>
		/// DPS290,292(DPS800、DPI801)
		/// </summary>
		DPS = 0x02,

		/// <summary>
		/// PMK
		/// </summary>
		PMK = 0x03,

		/// <summary>
		/// DPG1000,1000B(DPI601)
		/// </summary>
		DPG = 0x04,

		/// <summary>
		/// DPS220/291(NPM3151)
		/// </summary>
		DPS_EX = 0x05,
	}
}

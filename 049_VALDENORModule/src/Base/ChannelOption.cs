using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;

namespace VALDENOR.Module.Base
{
	/// <summary>
	/// 通道功能项
	/// </summary>
	public enum ChFuncItem
	{
		/// <summary>
		/// 滤波
		/// </summary>
		DataFiltering = 0,

		/// <summary>
		/// 稳定性监测
		/// </summary>
		Stabilize = 1,

		/// <summary>
		/// 置零
		/// </summary>
		Tare = 2,

		/// <summary>
		/// 数据统计
		/// </summary>
		Statistic = 3,

		/// <summary>
		/// 缩放
		/// </summary>
		Scale = 4,

		/// <summary>
		/// 自定义报警
		/// </summary>
		CustomAlarm = 5,
	}
}

namespace VALDENOR.Module.ChannelSettings
{
	/// <summary>
	/// 通道功能项配置更改事件
	/// </summary>
	public delegate void OnChFuncItemConfigChangedEventHandler(ChFuncItem item);
}

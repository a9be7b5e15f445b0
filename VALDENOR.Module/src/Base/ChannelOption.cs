using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;

namespace VALDENOR.Module.Base
{
	/// <summary>
	/// 通道功能项
	/// </summary>
	public enum ChFuncItem
	{
		// 电测部分用的名称；别名写在原名之前或之后，使按值查名（ToString）仍得到原名
		Filter = DataFiltering,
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

		Statistics = Statistic,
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

		Stable = Stabilize,
		Offset = Tare,
	}
}

namespace VALDENOR.Module.ChannelSettings
{
	/// <summary>
	/// 通道功能项配置更改事件
	/// </summary>
	public delegate void OnChFuncItemConfigChangedEventHandler(ChFuncItem item);
}

using SelreFen.Application.Core;

namespace VALDENOR.Module.Channels
{
	/// <summary>
	/// 获取大气压
	/// </summary>
	public delegate float GetAtmosphereHandler();

	/// <summary>
	/// 压力类型改变事件
	/// </summary>
	public delegate void OnPressureTypeChangedEventHandler(PressureChannel sender, PressureType value);

	/// <summary>
	/// 压力单位改变事件
	/// </summary>
	public delegate void OnPressureUnitChangedEventHnadler(PressureChannel sender, PressureUnit unit);

	/// <summary>
	/// 压力模块数据上传模式
	/// </summary>
	public enum PMBurstMode
	{
		/// <summary>
		/// Zero stops the upload, so a default-initialized value means no burst data.
		/// </summary>
		Stop = 0x00,

		Pressure = 0x01,

		MRMD = 0x02,

		KEYVALUE = 0x03,
	}
}

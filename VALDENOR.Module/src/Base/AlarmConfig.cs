using System;

namespace VALDENOR.Module.Base
{	
	/// <summary>
	/// 超压状态改变事件
	/// </summary>
	public delegate void OnOverrangeChangedEventHandler(IChannel sender, Boolean isOverrange);

	/// <summary>
	///  超压临界状态改变事件
	/// </summary>
	public delegate void OnOverrangeWarningChangedEventHandler(IChannel sender, Boolean isOverrangeWarning);

	/// <summary>
	///  自定义报警状态改变事件
	/// </summary>
	public delegate void OnOverAlarmStatusChangedEventHandler(IChannel sender, Boolean isOverAlarm);
}

using VALDENOR.Module.Base;
using VALDENOR.Module.UI.Common;
using SelreFen.Application.Core;

namespace VALDENOR.Module.Functions
{
	/// <summary>
	/// 滤波类型
	/// </summary>
	public enum FilterType
	{
		/// <summary>
		/// 一阶滤波
		/// </summary>
		[EnumDescription("Filter_Type_FirstOrder")]
		FirstOrder = 0x00,

		/// <summary>
		/// 平均滤波
		/// </summary>
		[EnumDescription("Filter_Type_Average")]
		Average = 0x01,
	}
}

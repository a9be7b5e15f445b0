/*
 * Lists the two filter kinds, FirstOrder 0 and Average 1, with the other names that other parts
 * use for each.
 */
using VALDENOR.Module.Base;
using SelreFen.Application.Core;

namespace VALDENOR.Module.Functions
{
	/// <summary>
	/// 滤波类型
	/// </summary>
	public enum FilterType
	{
		// 其他部分用的名称；别名写在原名之前或之后，使按值查名（ToString）仍得到原名
		FIRST_ORDER_FILTER = FirstOrder,
		FirstOrderFilter = FirstOrder,
		Filter = FirstOrder,

		/// <summary>
		/// 一阶滤波
		/// </summary>
		[EnumDescription("Filter_Type_FirstOrder")]
		FirstOrder = 0x00,

		SLIDING_AVERAGE_FILTER = Average,
		/// <summary>
		/// 平均滤波
		/// </summary>
		[EnumDescription("Filter_Type_Average")]
		Average = 0x01,

		/// <summary>
		/// MaxMinFilter is not a third filter; it equals Average, 1.
		/// </summary>
		MaxMinFilter = Average,
	}
}

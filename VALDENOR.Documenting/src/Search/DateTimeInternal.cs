/*
 * Time ranges offered for search filtering, from one day up to all time. Each member carries an
 * EnumDescription key naming its range.
 */
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Search
{
    public enum DateTimeInternal
    {
        [EnumDescription("DateTimeInternal_OneDay")]
        aDay,

        [EnumDescription("DateTimeInternal_OneWeek")]
        aWeek,

        [EnumDescription("DateTimeInternal_OneMonth")]
        aMonth,

        [EnumDescription("DateTimeInternal_ThreeMonths")]
        threeMonths,

        [EnumDescription("DateTimeInternal_SixMonths")]
        sixMonths,

        [EnumDescription("DateTimeInternal_OneYear")]
        aYear,

        /// <summary>
        /// allTime is the unbounded choice and is listed last.
        /// </summary>
        [EnumDescription("DateTimeInternal_AllTime")]
        allTime
    }
}

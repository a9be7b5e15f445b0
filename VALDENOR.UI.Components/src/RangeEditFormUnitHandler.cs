/*
 * Delegate type taking a RangeEditForm and a Unit and returning nothing.
 */
using SelreFen.Application.Core;

namespace VALDENOR.UI.Components
{
    public delegate void RangeEditFormUnitHandler(RangeEditForm rangeBox, Unit unit);
}

/*
 * Enum with three values, Horizontal, Horizontal_1 and Vertical, numbered 0 to 2.
 */
using System.Windows.Forms;

using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
namespace VALDENOR.UI.Components
{
    public enum BatteryIndicatorStyle
    {
        Horizontal, 
        Horizontal_1,
        Vertical, 
    }
}

/*
 * Enumerates eight trim kinds (low, high, single-point and zero), numbered 0 to 7 in declaration
 * order.
 */
namespace VALDENOR.UI.HART.Service
{
    public enum TrimType
    {
        Low_Trim,
        High_Trim,
        Single_Trim,
        Low_Sensor02Trim,
        High_Sensor02Trim,
        SinglePoint_Sensor01,
        SinglePoint_Sensor02,
        Zero_Trim
    }
}

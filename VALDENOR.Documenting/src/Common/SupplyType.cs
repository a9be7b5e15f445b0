/*
 * Kind of supply provided: None (0), current, voltage or power.
 */
namespace VALDENOR.Documenting.Common
{
    public enum SupplyType
    {
        None = 0,

        Current,

        Voltage,

        Power

    }
}

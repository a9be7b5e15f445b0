/*
 * Units in which a maintenance period is counted: years, months or days.
 */
namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public enum PeriodType
    {
        Year, Month, Day
    }
}

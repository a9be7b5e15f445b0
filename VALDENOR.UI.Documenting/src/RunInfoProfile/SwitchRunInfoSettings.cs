/*
 * Run settings for pressure switches: the base gets the PressureSwitch category and a repeat
 * count, and a shared static instance uses one repeat.
 */
using VALDENOR.Documenting.Common;
using static VALDENOR.Documenting.Common.InstrumentCategory;

namespace VALDENOR.UI.Documenting.RunInfoProfile
{
    public class SwitchRunInfoSettings : RunInfoSettings
    {
        public SwitchRunInfoSettings(ushort repeat) : base(PressureSwitch, repeat)
        {

        }

        public static SwitchRunInfoSettings SwitchRunInfo = new SwitchRunInfoSettings(1);
    }
}

using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// The axis of a graph, waveform or chart source: its range, unit and scale as the engine
    /// holds them for the native axis item.
    /// </summary>
    public class SDCAxis
    {
        private IntPtr hCaxisPtr;

        public double MinValue { get; protected set; }
        public double MaxValue { get; protected set; }
        public string UnitString { get; protected set; }
        public bool IsLogarithmic { get; protected set; }

        public SDCAxis(IntPtr axisPtr)
        {
            hCaxisPtr = axisPtr;
            UnitString = string.Empty;
        }

        /// <summary>
        /// Reads the range, unit and scale again from the native axis. A zero axis handle, or a
        /// range the engine cannot give, returns FAILURE.
        /// </summary>
        public RETURNCODE InitialOrRefreshAxis()
        {
            double minValue = 0;
            double maxValue = 0;
            string unit;

            if (hCaxisPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            if (SDChCaxisInterface.SDChCaxisGetMinValueInDouble(hCaxisPtr, ref minValue) != RETURNCODE.SUCCESS
                || SDChCaxisInterface.SDChCaxisGetMaxValueInDouble(hCaxisPtr, ref maxValue) != RETURNCODE.SUCCESS)
            {
                return RETURNCODE.FAILURE;
            }
            MinValue = minValue;
            MaxValue = maxValue;
            SDChCaxisInterface.hCaxisGetUnitString(hCaxisPtr, out unit);
            UnitString = unit;
            IsLogarithmic = SDChCaxisInterface.SDChCaxisIsLogarithmic(hCaxisPtr);
            return RETURNCODE.SUCCESS;
        }
    }
}

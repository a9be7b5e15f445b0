/*
 * Maps an instrument category to its small icon and to its localized display name. Each method
 * runs a switch that leaves its result null when no case matches. The two methods keep no state
 * and are independent, so callers may use either one alone.
 */
using System.Drawing;
using System.Text;

using VALDENOR.Documenting.Common;
using VALDENOR.Resources;

namespace VALDENOR.UI.Documenting.Helper
{
    /// <summary>
    /// Holds only static lookups, so no instance is ever needed.
    /// </summary>
    public class DocumentHelper
    {
        /// <summary>
        /// Returns null for any category without a case here, so callers must handle a null image.
        /// </summary>
        public static Image GetInstrumentSmallImageByCategory(InstrumentCategory category)
        {
            Image ret = null;

            switch (category)
            {
                case InstrumentCategory.PressureDialGauge:
                    ret = ImagesManager.Instruments.DialGaugeSmall;
                    break;
                case InstrumentCategory.PressureDigitalGauge:
                    ret = ImagesManager.Instruments.DigitalGaugeSmall;
                    break;
                case InstrumentCategory.PressureTransmitter:
                    ret = ImagesManager.Instruments.TransmitterSmall;
                    break;
                case InstrumentCategory.PressureSwitch:
                    ret = ImagesManager.Instruments.PressureSwitchSmall;
                    break;
                // Group is the only case that takes its image from the general set rather than the
                // instrument set, which gives a folder icon for groups.
                case InstrumentCategory.Group:
                    ret = ImagesManager.General.FolderSmall;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Unlike the image lookup, Group has no case here, so Group and any other unlisted
        /// category return null.
        /// </summary>
        public static string GetCategoryName(InstrumentCategory category)
        {
            string ret = null;

            switch (category)
            {
                // Each text key here is the enum member's name written as a string, so a new case
                // follows the same pattern.
                case InstrumentCategory.PressureDialGauge:
                    ret = StringsManager.GetString("PressureDialGauge");
                    break;
                case InstrumentCategory.PressureDigitalGauge:
                    ret = StringsManager.GetString("PressureDigitalGauge");
                    break;
                case InstrumentCategory.PressureTransmitter:
                    ret = StringsManager.GetString("PressureTransmitter");
                    break;
                case InstrumentCategory.PressureSwitch:
                    ret = StringsManager.GetString("PressureSwitch");
                    break;
            }

            return ret;
        }
    }
}

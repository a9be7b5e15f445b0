/*
 * Splits an Alignment value into vertical and horizontal parts by numeric tests on its underlying
 * bits.
 */
using System.Windows.Forms;

namespace VALDENOR.Windows.Helper
{
    public static class AlignmentHelper
    {
        #region 帮助方法

        public static VerticalAlignment VerticalAlign(Alignment align)
        {
            uint a = (uint)align;

            // Below 0x0F is Top, below 0xFF Middle, anything else Bottom; 0x22 gives Middle.
            if (a < 0x0F) return VerticalAlignment.Top;
            else if (a < 0xFF) return VerticalAlignment.Middle;
            return VerticalAlignment.Bottom;
        }

        public static HorizontalAlignment HorizonAlign(Alignment align)
        {
            uint a = (uint)align;

            // Right is tested first, so a value with bits in both masks, such as 0x60, gives
            // Right.
            if ((a & 0x00000444) != 0) return HorizontalAlignment.Right;
            else if ((a & 0x00000222) != 0) return HorizontalAlignment.Center;
            return HorizontalAlignment.Left;
        }

        #endregion
    }
}

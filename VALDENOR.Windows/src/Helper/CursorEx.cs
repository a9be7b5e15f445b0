/*
 * Calls Native.ShowCursor repeatedly until the returned count reaches zero or more to show, or
 * drops below zero to hide.
 */
using SelreFen.OS;

namespace VALDENOR.Windows.Helper
{
    public sealed class CursorEx
    {
        public static void Show()
        {
            while (Native.ShowCursor(true) < 0)
            {
            }
        }


        public static void Hide()
        {
            while (Native.ShowCursor(false) >= 0)
            {
            }
        }
    }
}

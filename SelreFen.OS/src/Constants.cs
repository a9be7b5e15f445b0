/*
 * Fixed values that the Native wrappers hand to system calls: boolean integers, window show
 * commands, background modes for text and stock GDI object indexes.
 */
namespace SelreFen.OS
{
    /// <summary>
    /// System constants that the Native wrappers pass on.
    /// </summary>
    public static class Constants
    {
        public const int FALSE = 0;
        public const int TRUE = 1;

        public const int SW_HIDE = 0;
        public const int SW_SHOW = 5;

        public enum BkMode : int
        {
            TRANSPARENT = 1,
            OPAQUE = 2
        }

        /// <summary>
        /// Indexes for GetStockObjectCE; the objects they select belong to the system and are not
        /// deleted by the caller.
        /// </summary>
        public enum StockObjects : int
        {
            WHITE_BRUSH = 0,
            BLACK_BRUSH = 4,
            NULL_BRUSH = 5,
            WHITE_PEN = 6,
            BLACK_PEN = 7,
            NULL_PEN = 8
        }
    }
}

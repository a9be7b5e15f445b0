/*
 * How text is encoded: raw binary, ASCII, UTF-16 or UTF-8.
 */
namespace SelreFen.Protocols.Universal
{
    public enum iUniversalTextStyle
    {
        Binary=0,
        Ascii=1,
        Utf_16 = 2,
        Utf_8=3
    }
}

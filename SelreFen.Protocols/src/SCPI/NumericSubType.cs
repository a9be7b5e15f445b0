/*
 * Whether a numeric parameter is an integer or a real value.
 */
namespace SelreFen.Protocols.SCPI
{
    public enum NumericSubType
    {
        None = 0,
        Integer = 1,
        Real = 2
    }
}

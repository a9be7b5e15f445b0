/*
 * Kinds of SCPI parameter; NDIG and STRL are aliases for Numeric and UnquoStr.
 */
namespace SelreFen.Protocols.SCPI
{
    public enum ParameterType
    {
        None = 0,
        Numeric = 1,
        Boolean = 2,
        Character = 3,
        QuoteStr = 4,
        UnquoStr = 5,
        NumericList = 6,
        BlockData = 7,
        NDIG = Numeric,
        STRL = UnquoStr
    }
}

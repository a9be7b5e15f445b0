/*
 * SCPI query error numbers in the -400 range, spaced by tens.
 */
namespace SelreFen.Protocols.SCPI
{
    public enum QueryError
    {
        Query_error = -400,

        Query_Interrupted = -410,

        Query_unterminated = -420,

        Query_deadlocked = -430,

        Query_unterminated_after_indefinite_response = -440
    }
}

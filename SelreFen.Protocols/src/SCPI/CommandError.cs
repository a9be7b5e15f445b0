/*
 * SCPI command error numbers, mostly negative, plus a positive 120; NoError and Invalid_Parameters
 * are aliases for No_error and Command_parameter_error.
 */
namespace SelreFen.Protocols.SCPI
{
    public enum CommandError
    {
        No_error = 0,
        Command_parameter_error = 120,

        Parameter_not_allowed = -108,
        Missing_parameter = -109,

        Command_header_error = -110,
        Header_suffix_out_of_range = -114,

        Numeric_overflow=-123,

        Invalid_string_data = -151,

        Invalid_block_data = -161,

        Invalid_expression=-171,
        NoError = No_error,
        Invalid_Parameters = Command_parameter_error
    }
}

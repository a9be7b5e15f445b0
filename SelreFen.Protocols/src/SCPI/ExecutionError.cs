/*
 * Lists execution-error numbers from -200 to -294, grouped in blocks of ten that start at -200,
 * -210 and so on up to -290. The members after Incompatible_type are aliases that reuse these
 * numbers. Comparing values treats an alias and its target as equal, and converting a number back
 * to text may return any of the names that share it.
 */
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// These are SCPI execution-error numbers in the -200 range.
    /// </summary>
    public enum ExecutionError
    {
        Execution_error = -200,
        
        Invalid_while_in_local = -201,
        Settings_lost_due_to_rtl = -202,
        Command_protected = -203,

        Trigger_error = -210,
        Trigger_ignored = -211,
        Arm_ignored = -212,
        Init_ignored = -213,
        Trigger_deadlock = -214,
        Arm_deadlock = -215,

        /// <summary>
        /// Parameter_Error and PARAMETER_TYPE_INCORRECT alias this -220. Most parameter aliases
        /// below point at Illegal_parameter_value (-224) instead, so check the number when mapping
        /// a device error.
        /// </summary>
        Parameter_error = -220,
        Settings_conflict = -221,
        Data_out_of_range = -222,
        Too_much_data = -223,
        Illegal_parameter_value = -224,
        Lists_not_same_length = -226,

        Data_corrupt_or_stale = -230,
        Data_questionable = -231,

        Invalid_format = -232,
        Invalid_version = -233,

        Hardware_error = -240,
        Hardware_missing = -241,

        Mass_storage_error = -250,
        Missing_mass_storage = -251,
        Missing_media = -252,
        Corrupt_media = -253,
        Media_full = -254,
        Directory_full = -255,
        File_name_not_found = -256,
        File_name_error = -257,
        Media_protected = -258,

        Expression_error = -260,
        Math_error_in_expression = -261,

        Macro_error = -270,
        Macro_syntax_error = -271,
        Macro_execution_error = -272,
        Illegal_macro_label = -273,
        Macro_parameter_error = -274,
        Macro_definition_too_long = -275,
        Macro_recursion_error = -276,
        Macro_redefinition_not_allowed = -277,
        Macro_header_not_found = -278,

        Program_error = -280,
        Cannot_create_program = -281,
        Illegal_program_name = -282,
        Illegal_variable_name = -283,
        Program_currently_running = -284,
        Program_syntax_error = -285,
        Program_runtime_error = -286,

        Memory_use_error = -290,
        Out_of_memory = -291,
        Referenced_name_does_not_exist = -292,
        Referenced_name_already_exists = -293,
        Incompatible_type = -294,
        // Names the instrument's own commands use for the errors above
        Cannot_execute_command = Execution_error,
        ExecutionError = Execution_error,
        Execution_Error = Execution_error,
        Command_Parameter_Not_Allowed = Illegal_parameter_value,
        /// <summary>
        /// This Parameter_not_allowed is -224, while CommandError has a member with the same name
        /// at -108. The same name gives a different number depending on which enum it is read from.
        /// </summary>
        Parameter_not_allowed = Illegal_parameter_value,
        Invalid_parameters = Illegal_parameter_value,
        PARAMETER_INVALID = Illegal_parameter_value,
        Wrong_Parameter = Illegal_parameter_value,
        PARAMETER_TYPE_INCORRECT = Parameter_error,
        Parameter_Error = Parameter_error,
        Settings_Conflict = Settings_conflict,
        Data_Out_Of_Range = Data_out_of_range,
        InvalidParameterRange = Data_out_of_range,
        String_data_corrupt_or_stale = Data_corrupt_or_stale,
        InvalidFormat = Invalid_format,
        HardwareInvalid = Hardware_error,
        RequestDeviceNotRunning = Hardware_missing,
        DataNotSaved = Mass_storage_error,
        File_Name_Not_Found = File_name_not_found,
        File_Not_Found = File_name_not_found,
        Program_Error = Program_error,
        /// <summary>
        /// Wrong_Parameter_Name gives -292, in the -290 block, not -224 as the other
        /// wrong-parameter names do.
        /// </summary>
        Wrong_Parameter_Name = Referenced_name_does_not_exist
    }
}

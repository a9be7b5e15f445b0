namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The instrument's own SCPI error numbers. Each takes the number of the nearest SCPI error
    /// class: -2xx go to the error queue as execution errors, -3xx as device-specific errors.
    /// The name, with '_' read as a space, is the error text.
    /// </summary>
    public enum CustomError
    {
        Execution_Error = -200,
        Function_Not_Support = -241,
        Directory_not_exist = -250,
        USBMemory_not_found = -251,
        SDMemory_is_not_found = -252,
        File_not_found = -256,
        Data_CRC_Error = -230,
        Setion_name_not_found = -292,
        Key_name_not_found = -295,

        HART_Initialize_error = -310,
        HART_NoInitialize = -311,
        Communication_port_to_WIFI_module_is_not_open = -360
    }
}

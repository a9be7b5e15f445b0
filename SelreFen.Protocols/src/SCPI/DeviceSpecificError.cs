/*
 * SCPI device-specific error numbers in the -300 range, grouped by tens: -310 system and memory,
 * -320 storage, -330 self-test, -340 calibration, -350 queue, and -360 communication with parity,
 * framing, overrun and timeout subcodes.
 */
namespace SelreFen.Protocols.SCPI
{
    public enum DeviceSpecificError
    {
        Device_specific_error = -300,

        System_error =-310,
        Memory_error = -311,
        PUD_memory_lost = -312,
        Calibration_memory_lost = -313,
        Save_recall_memory_lost = -314,
        Configuration_memory_lost = -315,
        
        Storage_fault = -320,
        Out_of_memory = -321,

        Selftest_failed = -330,
        Calibration_failed = -340,
        Queue_overflow = -350,
        Communication_error = -360,
        Parity_error_in_program_message = -361,
        Framing_error_in_program_message = -362,

        Input_buffer_overrun = -363,
        Time_out_error=-365
    }
}

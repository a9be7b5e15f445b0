namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// This says which SCPI error family an error belongs to.
    /// </summary>
    public enum ErrorType
    {
        //The error in these table might be resulted from command error, execution error, device specific error, query error.
        CommandError=0, 
        ExecutionError=1,
        DeviceSpecificError=2,
        QueryError=3,
        QueueError = ExecutionError,
        命令错误 = CommandError,
        执行错误 = ExecutionError,
        设备错误 = DeviceSpecificError
    }
}

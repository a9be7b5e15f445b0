namespace VALDENOR.FieldBus.HART.Common
{
    public enum HValueStatus
    {
        /// <summary>
        /// The numbers match ParamStatus, so casting between the two keeps the meaning.
        /// </summary>
        Unkown = 0, 
        Initial = 1,
        Good = 2, 
        Bad = 3,
        // Other names the device descriptions use: the same states, or one in progress.
        Unknown = Unkown, Undefined = Unkown, UnInit = Initial,
        Valid = Good, VALUE_OK = Good, eStatusGood = Good,
        Invalid = Bad, VALUE_INVALID = Bad, eStatusInvalid = Bad,
        Pending = 4, Busy = 5, Sending = 6, Reading = 7, Updating = 8, Processing = 9, IsWriting = 10,
        Revalidating = 11, NotReady = 12, Changed = 13, NotEqual = 14, EqualButUncertain = 15, UnCertain = 16, Poor = 17
    }
}

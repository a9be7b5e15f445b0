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
        Bad = 3
    }
}

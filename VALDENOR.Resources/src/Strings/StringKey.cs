/*
 * Groups the resource names used for HART connection, change and failure prompts. As const fields,
 * their values are copied into callers when those are compiled, so a changed value reaches another
 * assembly only after it is rebuilt.
 */
namespace VALDENOR.Resources.Strings
{
    /// <summary>
    /// Names of string resources, for StringsManager.GetString; each constant is the name itself.
    /// </summary>
    public static class StringKey
    {
        public const string AskToChangeHART = "AskToChangeHART";
        public const string AskToConnectHART = "AskToConnectHART";
        public const string ChangeHARTRangeFailed = "ChangeHARTRangeFailed";
        public const string ChangeHARTUnitFailed = "ChangeHARTUnitFailed";
        public const string ChangeHARTXFuncFailed = "ChangeHARTXFuncFailed";
        public const string ExecutionInfo = "ExecutionInfo";
        public const string HARTConnectting = "HARTConnectting";
        public const string HARTInfoChanging = "HARTInfoChanging";
        public const string NoSuitableRef = "NoSuitableRef";
        public const string Task_Title = "Task_Title";
    }
}

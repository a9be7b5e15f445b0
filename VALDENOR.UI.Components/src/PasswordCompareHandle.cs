/*
 * Delegate type returning a bool from inputText, passwordInMD5 and a passwords array.
 */
namespace VALDENOR.UI.Components
{
    public delegate bool PasswordCompareHandle(string inputText, string passwordInMD5, string[] passwords);
}

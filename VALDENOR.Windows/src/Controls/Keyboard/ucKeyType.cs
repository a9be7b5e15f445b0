namespace VALDENOR.Windows.Controls.Keyboard
{
    /// <summary>
    /// Kind of an on-screen key. ucKeyPanel packs it with the key's char into the keycode that
    /// ucKeypad.OnBtnClick unpacks: a single char is typed, multi chars ("www.", ".com") are typed
    /// as a string, function keys switch pages, delete, enter and so on.
    /// </summary>
    public enum ucKeyType : short
    {
        SignleChar = 1,
        MultiChars = 2,
        Function = 3,
        SpecialFunction = 4,
    }

    /// <summary>
    /// The key being handled by the full keyboard.
    /// </summary>
    public class KeyData
    {
    }
}

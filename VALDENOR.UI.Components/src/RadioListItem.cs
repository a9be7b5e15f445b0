/*
 * A plain value that pairs an option's display text and optional localization key with the integer
 * it stands for.
 */
namespace VALDENOR.UI.Components
{
    /// <summary>
    /// 单选列表中的一个选项。
    /// </summary>
    public struct RadioListItem
    {
        public string OptionText;
        public string OptionTextLocalizableTextKeyWord;
        public int Value;

        public RadioListItem(string text, string textLocalizeableKeyWord, int value)
        {
            OptionText = text;
            OptionTextLocalizableTextKeyWord = textLocalizeableKeyWord;
            Value = value;
        }

        public RadioListItem(string text, int value)
        {
            OptionText = text;
            // The two-argument constructor leaves the key empty rather than null.
            OptionTextLocalizableTextKeyWord = string.Empty;
            Value = value;
        }
    }
}

using System;
using System.Windows.Forms;

namespace VALDENOR.Windows.Controls
{
    // Events of the on-screen keyboards (ucKeypad, ucNumericKeyPad, ucCondidate) and of the
    // switch controls.
    public delegate void OnFullKeyboardClickEventHander(char keyChar);
    public delegate void OnFullboardMultiCharsClickEventHander(string keyChars);
    public delegate void OnKeyboardEnterEventHander();
    public delegate void OnKeyboardLanguageChangedEventHandler(bool isChinese);
    public delegate void OnCandidateClickEventHandler(string selectedCandidate);
    public delegate void OnPadEnterEventHandler(object sender, EventArgs e);
    public delegate void OnKeyboardClickEventHander(string value, Keys key);
    public delegate void OnSwitchOptionsStateChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Layout of ucNumericKeyPad: Normal has sign, point and Exp keys; AllNum only digits.
    /// </summary>
    public enum NumericPadMode
    {
        Normal,
        AllNum,
    }
}

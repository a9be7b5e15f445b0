/*
 * Builds the fixed key layout of the second symbol page: four rows of ucKeyButton kept in
 * KeyButtons under row numbers 1 to 4. Each key's rectangle is worked out from the width, height
 * and margin fields inherited from ucKeyPanel. The bottom row gets a language key only when
 * IsSupportLanguageChange. Changing the input language only records the new mode and leaves the
 * keys as they are.
 */
using System.Drawing;
using System.Collections.Generic;

namespace VALDENOR.Windows.Controls.Keyboard
{
    /// <summary>
    /// Second page of symbols, reached with the '\v' key of ucSymbolKeyPanel; its '\n' key goes
    /// back to the first page. Row two holds the multi-char keys "www.", ".com" and "..." that
    /// ucKeypad types as strings. The bottom row is the same as on the first page.
    /// </summary>
    public class ucSymbolKeyPanelPage2 : ucKeyPanel
    {
        public ucSymbolKeyPanelPage2(bool isSupportCH, bool isChinese, Image normal, Image active, Image disable)
            : base(isSupportCH, isChinese, normal, active, disable)
        {
            // InitialPanelKeys reads IsSupportLanguageChange and the inherited size fields, so it
            // runs here, once the base constructor is done.
            InitialPanelKeys();
        }

        protected override void InitialPanelKeys()
        {
            // Rows are keyed 1 to 4, not from 0; the bottom-row code below looks the last row up
            // as KeyButtons[4].
            Dictionary<int, List<ucKeyButton>> keyBtns = new Dictionary<int, List<ucKeyButton>>();
            // In each row, key k (counting from 0) starts after the first key's width plus k
            // margins and k - 1 standard widths. For example, the '&' key (k = 2) sits at RF_WIDTH
            // + 2 * H_MARGIN[0] + BTN_WIDTH[0]. The first and last keys use the wider RF_WIDTH.
            // The trailing true argument is set only on the first and last key of each row.
            keyBtns.Add(1, new List<ucKeyButton>() { 
                new ucKeyButton(ucKeyType.SignleChar, '`', new Rectangle(0, 0, RF_WIDTH, BTN_HEIGHT), true),
                new ucKeyButton(ucKeyType.SignleChar, '^', new Rectangle(RF_WIDTH + H_MARGIN[0], 0, BTN_WIDTH[0], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '&', new Rectangle(RF_WIDTH + 2 * H_MARGIN[0] + BTN_WIDTH[0], 0, BTN_WIDTH[0], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '{', new Rectangle(RF_WIDTH + 3 * H_MARGIN[0] + 2 * BTN_WIDTH[0], 0, BTN_WIDTH[0], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '}', new Rectangle(RF_WIDTH + 4 * H_MARGIN[0] + 3 * BTN_WIDTH[0], 0, BTN_WIDTH[0], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '|', new Rectangle(RF_WIDTH + 5 * H_MARGIN[0] + 4 * BTN_WIDTH[0], 0, BTN_WIDTH[0], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u20AC', new Rectangle(RF_WIDTH + 6 * H_MARGIN[0] + 5 * BTN_WIDTH[0], 0, BTN_WIDTH[0], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00A3', new Rectangle(RF_WIDTH + 7 * H_MARGIN[0] + 6 * BTN_WIDTH[0], 0, BTN_WIDTH[0], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00A5', new Rectangle(RF_WIDTH + 8 * H_MARGIN[0] + 7 * BTN_WIDTH[0], 0, BTN_WIDTH[0], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00A7', new Rectangle(RF_WIDTH + 9 * H_MARGIN[0] + 8 * BTN_WIDTH[0] + 1, 0, RF_WIDTH, BTN_HEIGHT), true) 
            });
            // Rows are stacked 83 pixels apart, at y = 0, 83, 166 and 249. Only the first three
            // keys of this row are MultiChars. The others type their own char.
            keyBtns.Add(2, new List<ucKeyButton>()
            {
                new ucKeyButton(ucKeyType.MultiChars, '!', new Rectangle(0, 83, RS_WIDTH, BTN_HEIGHT), true),
                new ucKeyButton(ucKeyType.MultiChars, '"', new Rectangle(H_MARGIN[1] + RS_WIDTH, 83, BTN_WIDTH[1], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.MultiChars, '#', new Rectangle(H_MARGIN[1] + RS_WIDTH + (H_MARGIN[1] + BTN_WIDTH[1]), 83, BTN_WIDTH[1], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00B0', new Rectangle(H_MARGIN[1] + RS_WIDTH + 2 * (H_MARGIN[1] + BTN_WIDTH[1]), 83, BTN_WIDTH[1], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00B1', new Rectangle(H_MARGIN[1] + RS_WIDTH + 3 * (H_MARGIN[1] + BTN_WIDTH[1]), 83, BTN_WIDTH[1], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00D7', new Rectangle(H_MARGIN[1] + RS_WIDTH + 4 * (H_MARGIN[1] + BTN_WIDTH[1]), 83, BTN_WIDTH[1], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00F7', new Rectangle(H_MARGIN[1] + RS_WIDTH + 5 * (H_MARGIN[1] + BTN_WIDTH[1]), 83, BTN_WIDTH[1], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00B5', new Rectangle(H_MARGIN[1] + RS_WIDTH + 6 * (H_MARGIN[1] + BTN_WIDTH[1]), 83, BTN_WIDTH[1], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00A9', new Rectangle(H_MARGIN[1] + RS_WIDTH + 7 * (H_MARGIN[1] + BTN_WIDTH[1]), 83, RS_WIDTH, BTN_HEIGHT), true)
            });
            // The last key of this row is a Function key, not a char to type. It is as wide as the
            // row's first key.
            keyBtns.Add(3, new List<ucKeyButton>()
            {
                new ucKeyButton(ucKeyType.SignleChar, '\u00AB', new Rectangle(0, 166, RT_WIDTH, BTN_HEIGHT), true),
                new ucKeyButton(ucKeyType.SignleChar, '\u00BB', new Rectangle(H_MARGIN[2] + RT_WIDTH, 166, BTN_WIDTH[2], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00BF', new Rectangle(H_MARGIN[2] + RT_WIDTH + (BTN_WIDTH[2] + H_MARGIN[2]), 166, BTN_WIDTH[2], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00A1', new Rectangle(H_MARGIN[2] + RT_WIDTH + 2 * (BTN_WIDTH[2] + H_MARGIN[2]), 166, BTN_WIDTH[2], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00B2', new Rectangle(H_MARGIN[2] + RT_WIDTH + 3 * (BTN_WIDTH[2] + H_MARGIN[2]), 166, BTN_WIDTH[2], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00B3', new Rectangle(H_MARGIN[2] + RT_WIDTH + 4 * (BTN_WIDTH[2] + H_MARGIN[2]), 166, BTN_WIDTH[2], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, '\u00B6', new Rectangle(H_MARGIN[2] + RT_WIDTH + 5 * (BTN_WIDTH[2] + H_MARGIN[2]), 166, BTN_WIDTH[2], BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.Function, '\n', new Rectangle(H_MARGIN[2] + RT_WIDTH + 6 * (BTN_WIDTH[2] + H_MARGIN[2]), 166, RT_WIDTH, BTN_HEIGHT), true)
            });
            // The bottom row is taller (BTN_HEIGHT_BIG). Its first three keys are the same whether
            // or not the language can be changed.
            keyBtns.Add(4, new List<ucKeyButton>()
            {
                new ucKeyButton(ucKeyType.Function, '\x13', new Rectangle(0, 249, RFOUR_WIDTH, BTN_HEIGHT_BIG), true),
                new ucKeyButton(ucKeyType.Function, '\x12', new Rectangle(H_MARGIN[3] + RFOUR_WIDTH, 249, BTN_WIDTH[3], BTN_HEIGHT_BIG)),
                new ucKeyButton(ucKeyType.SignleChar, ' ', new Rectangle(H_MARGIN[3] * 2 + RFOUR_WIDTH + BTN_WIDTH[3], 249, SPACE_WIDTH, BTN_HEIGHT_BIG))
            });

            // KeyButtons is assigned before the branch below, which appends to this same
            // dictionary's row 4 list.
            this.KeyButtons = keyBtns;
            if (IsSupportLanguageChange)
            {
                // The language key takes the slot right after the space bar, one margin further
                // on.
                this.KeyButtons[4].Add(new ucKeyButton(ucKeyType.Function, '\x11', new Rectangle(H_MARGIN[3] * 3 + RFOUR_WIDTH + BTN_WIDTH[3] + SPACE_WIDTH, 249, BTN_WIDTH[3], BTN_HEIGHT_BIG)));
                // Backspace then follows the language key and takes the width of the row's first
                // key.
                this.KeyButtons[4].Add(new ucKeyButton(ucKeyType.Function, '\b', new Rectangle(H_MARGIN[3] * 4 + RFOUR_WIDTH + BTN_WIDTH[3] * 2 + SPACE_WIDTH, 249, RFOUR_WIDTH, BTN_HEIGHT_BIG), true));
            }
            else
            {
                // Without a language key, backspace is a SpecialFunction key given two rectangles.
                // The second one starts where the language key would be and is 315 pixels wide.
                this.KeyButtons[4].Add(new ucKeyButton(ucKeyType.SpecialFunction, '\b', new Rectangle(156, 0, 315, 92),
                    new Rectangle(H_MARGIN[3] * 3 + RFOUR_WIDTH + BTN_WIDTH[3] + SPACE_WIDTH, 249, 315, BTN_HEIGHT_BIG), true));
            }
        }

        #region 刷新鍵盤 ----------------------------------------
        public override void RefreshPanelKey(bool isChineseInput)
        {
            // Only the flag is stored. No key on this page depends on it, so the layout stays as
            // built.
            this.IsChineseInput = isChineseInput;
        }
        #endregion
    }
}

/*
 * A numeric keypad panel with five columns of digit keys, a space key and function keys that carry
 * control characters, all laid out once in the constructor. The first and last keys of row 2 are
 * tall and reach down through rows 3 and 4. The base per-row hit test cannot find those two keys
 * below row 2, so press handling and GetKeycode test them first and use the base row scan for
 * every other key. Release handling and painting come unchanged from the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VALDENOR.Windows.Controls.Keyboard
{
    public class ucNumericKeyPanel : ucKeyPanel
    {
        protected const int BTN_WIDTH_GAP = 8;
        protected const int BTN_HEIGHT_GAP = 8;

        //没有右方向键盘前前按键的宽度
        protected int[] NUM_BTN_WIDTH = new int[] { 167, 145, 144, 145, 167 };
        protected const int NUM_BTN_HEIGHT = 75;
        protected const int NUM_BTN_HEIGHT_BIG = 92;
        /// <summary>
        /// Three rows and two gaps: 75 + 8 + 75 + 8 + 92 = 258. The tall keys therefore start at y
        /// = 83 and end at 341, matching FULLKEYBOARD_HEIGHT.
        /// </summary>
        protected const int NUM_BIGBTN_HEIGHT = 258;

        public ucNumericKeyPanel(bool isSupportCH, bool isChinese, Image normal, Image active, Image disable)
            : base(isSupportCH, isChinese, normal, active, disable)
        {
            // Keys are built here because the base constructor does not build them; KeyButtons is
            // assigned at the end of InitialPanelKeys.
            InitialPanelKeys();
        }

        protected override void InitialPanelKeys()
        {
            // Each key's x is the sum of the widths and 8-pixel gaps before it, so columns start
            // at 0, 175, 328, 480 and 633, and the last column ends at 800. Rows start at y = 0,
            // 83, 166 and 249, the same 83-pixel pitch the base row formula assumes.
            Dictionary<int, List<ucKeyButton>> buttons = new Dictionary<int, List<ucKeyButton>>();
            //第一行
            buttons.Add(1, new List<ucKeyButton>());
            // Function keys use a control character as KeyChar and digit keys use their own
            // character. The trailing true argument is passed to the function keys only.
            buttons[1].Add(new ucKeyButton(ucKeyType.Function, '\u0012', new Rectangle(0, 0, NUM_BTN_WIDTH[0], NUM_BTN_HEIGHT), true));
            buttons[1].Add(new ucKeyButton(ucKeyType.SignleChar, '1', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP, 0, NUM_BTN_WIDTH[1], NUM_BTN_HEIGHT)));
            buttons[1].Add(new ucKeyButton(ucKeyType.SignleChar, '2', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP, 0, NUM_BTN_WIDTH[2], NUM_BTN_HEIGHT)));
            buttons[1].Add(new ucKeyButton(ucKeyType.SignleChar, '3', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[2] + BTN_WIDTH_GAP, 0, NUM_BTN_WIDTH[3], NUM_BTN_HEIGHT)));
            buttons[1].Add(new ucKeyButton(ucKeyType.Function, '\x0008', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[2] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[3] + BTN_WIDTH_GAP, 0, NUM_BTN_WIDTH[4], NUM_BTN_HEIGHT), true));

            //第二行
            buttons.Add(2, new List<ucKeyButton>());
            // Row 2's keys at indexes 0 and 4 are NUM_BIGBTN_HEIGHT tall. Rows 3 and 4 hold keys
            // only in columns 1 to 3, so their list indexes do not match column numbers.
            buttons[2].Add(new ucKeyButton(ucKeyType.Function, '\x0014', new Rectangle(0, NUM_BTN_HEIGHT + BTN_HEIGHT_GAP, NUM_BTN_WIDTH[0], NUM_BIGBTN_HEIGHT), true));
            buttons[2].Add(new ucKeyButton(ucKeyType.SignleChar, '4', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT + BTN_HEIGHT_GAP, NUM_BTN_WIDTH[1], NUM_BTN_HEIGHT)));
            buttons[2].Add(new ucKeyButton(ucKeyType.SignleChar, '5', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT + BTN_HEIGHT_GAP, NUM_BTN_WIDTH[2], NUM_BTN_HEIGHT)));
            buttons[2].Add(new ucKeyButton(ucKeyType.SignleChar, '6', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[2] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT + BTN_HEIGHT_GAP, NUM_BTN_WIDTH[3], NUM_BTN_HEIGHT)));
            buttons[2].Add(new ucKeyButton(ucKeyType.Function, '\x000D', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[2] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[3] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT + BTN_HEIGHT_GAP, NUM_BTN_WIDTH[4], NUM_BIGBTN_HEIGHT), true));

            //第三行
            buttons.Add(3, new List<ucKeyButton>());
            buttons[3].Add(new ucKeyButton(ucKeyType.SignleChar, '7', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT * 2 + BTN_HEIGHT_GAP * 2, NUM_BTN_WIDTH[1], NUM_BTN_HEIGHT)));
            buttons[3].Add(new ucKeyButton(ucKeyType.SignleChar, '8', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT * 2 + BTN_HEIGHT_GAP * 2, NUM_BTN_WIDTH[2], NUM_BTN_HEIGHT)));
            buttons[3].Add(new ucKeyButton(ucKeyType.SignleChar, '9', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[2] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT * 2 + BTN_HEIGHT_GAP * 2, NUM_BTN_WIDTH[3], NUM_BTN_HEIGHT)));

            //第四行
            buttons.Add(4, new List<ucKeyButton>());
            // Row 4's keys are 92 pixels tall and end at 249 + 92 = 341.
            buttons[4].Add(new ucKeyButton(ucKeyType.SignleChar, '0', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT * 3 + BTN_HEIGHT_GAP * 3, NUM_BTN_WIDTH[1], NUM_BTN_HEIGHT_BIG)));
            // The space key spans columns 2 and 3 plus the gap between them, 144 + 8 + 145 = 297
            // pixels wide starting at x = 328.
            buttons[4].Add(new ucKeyButton(ucKeyType.SignleChar, ' ', new Rectangle(NUM_BTN_WIDTH[0] + BTN_WIDTH_GAP + NUM_BTN_WIDTH[1] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT * 3 + BTN_HEIGHT_GAP * 3, NUM_BTN_WIDTH[2] + NUM_BTN_WIDTH[3] + BTN_WIDTH_GAP, NUM_BTN_HEIGHT_BIG)));

            KeyButtons = buttons;
        }
        /// <summary>
        /// Records the flag only; the key layout is not rebuilt.
        /// </summary>
        public override void RefreshPanelKey(bool isChineseInput)
        {
            IsChineseInput = isChineseInput;
        }

        public override void OnMouseDown(Graphics g, int x, int y)
        {
            // Without the tall-key checks, a touch at y = 200 in column 0 would map to row (200 -
            // 4) / 83 + 1 = 3. Row 3 has no key with x below 175, so that touch would select
            // nothing.
            if (y >= 0 && y <= FULLKEYBOARD_HEIGHT)
            {
                if (x >= KeyButtons[2][0].DestinateRec.Left &&
                    x <= (KeyButtons[2][0].DestinateRec.Left + KeyButtons[2][0].DestinateRec.Width) &&
                    y >= KeyButtons[2][0].DestinateRec.Top &&
                    y <= (KeyButtons[2][0].DestinateRec.Top + KeyButtons[2][0].DestinateRec.Height))
                {
                    SetActiveButton(g, 2, 0);
                }
                else if (x >= KeyButtons[2][4].DestinateRec.Left &&
                    x <= (KeyButtons[2][4].DestinateRec.Left + KeyButtons[2][4].DestinateRec.Width) &&
                    y >= KeyButtons[2][4].DestinateRec.Top &&
                    y <= (KeyButtons[2][4].DestinateRec.Top + KeyButtons[2][4].DestinateRec.Height))
                {
                    SetActiveButton(g, 2, 4);
                }
                else
                {
                    int lineIndex = (y - V_MARGIN / 2) / (BTN_HEIGHT + V_MARGIN) + 1 > 4 ? 4 : (y - V_MARGIN / 2) / (BTN_HEIGHT + V_MARGIN) + 1;
                    for (int j = 0; j < KeyButtons[lineIndex].Count; j++)
                    {
                        if (x >= KeyButtons[lineIndex][j].DestinateRec.Left &&
                            x <= (KeyButtons[lineIndex][j].DestinateRec.Left + KeyButtons[lineIndex][j].DestinateRec.Width) &&
                            y >= KeyButtons[lineIndex][j].DestinateRec.Top &&
                            y <= (KeyButtons[lineIndex][j].DestinateRec.Top + KeyButtons[lineIndex][j].DestinateRec.Height))
                        {
                            // This call goes to the ucKeyPanel implementation directly, while the
                            // two tall-key branches call SetActiveButton virtually.
                            base.SetActiveButton(g, lineIndex, j);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs no tall-key case, because the base release test checks the held key's own
        /// rectangle rather than a row.
        /// </summary>
        public override int OnMouseUp(Graphics g, int x, int y)
        {
            return base.OnMouseUp(g, x, y);
        }


        public override int GetKeycode(int x, int y)
        {
            int keycode = 0;
            // Follows the same order as OnMouseDown: the two tall keys first, then the row scan.
            // The byte packing matches the base, so codes agree with those from OnMouseUp.
            if (y >= 0 && y <= FULLKEYBOARD_HEIGHT)
            {
                if (x >= KeyButtons[2][0].DestinateRec.Left &&
                    x <= (KeyButtons[2][0].DestinateRec.Left + KeyButtons[2][0].DestinateRec.Width) &&
                    y >= KeyButtons[2][0].DestinateRec.Top &&
                    y <= (KeyButtons[2][0].DestinateRec.Top + KeyButtons[2][0].DestinateRec.Height))
                {
                    ucKeyButton activeButton = KeyButtons[2][0];
                    byte[] type = BitConverter.GetBytes((short)activeButton.Type);
                    byte[] kc = BitConverter.GetBytes(activeButton.KeyChar);
                    keycode = BitConverter.ToInt32(new byte[] { type[1], type[0], kc[1], kc[0] }, 0);
                }
                else if (x >= KeyButtons[2][4].DestinateRec.Left &&
                    x <= (KeyButtons[2][4].DestinateRec.Left + KeyButtons[2][4].DestinateRec.Width) &&
                    y >= KeyButtons[2][4].DestinateRec.Top &&
                    y <= (KeyButtons[2][4].DestinateRec.Top + KeyButtons[2][4].DestinateRec.Height))
                {
                    ucKeyButton activeButton = KeyButtons[2][4];
                    byte[] type = BitConverter.GetBytes((short)activeButton.Type);
                    byte[] kc = BitConverter.GetBytes(activeButton.KeyChar);
                    keycode = BitConverter.ToInt32(new byte[] { type[1], type[0], kc[1], kc[0] }, 0);
                }
                else
                {
                    int lineIndex = (y - V_MARGIN / 2) / (BTN_HEIGHT + V_MARGIN) + 1 > 4 ? 4 : (y - V_MARGIN / 2) / (BTN_HEIGHT + V_MARGIN) + 1;

                    for (int j = 0; j < KeyButtons[lineIndex].Count; j++)
                    {
                        if (x >= KeyButtons[lineIndex][j].DestinateRec.Left &&
                            x <= (KeyButtons[lineIndex][j].DestinateRec.Left + KeyButtons[lineIndex][j].DestinateRec.Width) &&
                            y >= KeyButtons[lineIndex][j].DestinateRec.Top &&
                            y <= (KeyButtons[lineIndex][j].DestinateRec.Top + KeyButtons[lineIndex][j].DestinateRec.Height))
                        {
                            ucKeyButton activeButton = KeyButtons[lineIndex][j];
                            byte[] type = BitConverter.GetBytes((short)activeButton.Type);
                            byte[] kc = BitConverter.GetBytes(activeButton.KeyChar);
                            keycode = BitConverter.ToInt32(new byte[] { type[1], type[0], kc[1], kc[0] }, 0);
                            break;
                        }
                    }
                }
            }
            return keycode;
        }


    }

}

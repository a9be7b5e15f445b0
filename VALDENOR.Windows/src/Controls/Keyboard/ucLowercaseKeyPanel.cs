/*
 * Builds the lowercase letter layout of an on-screen keyboard as four rows of key buttons, each
 * with a fixed rectangle, and hands them to the base panel through KeyButtons. The constructor
 * runs InitialPanelKeys, which lays out the letter rows and the bottom row and then calls
 * SetSpecialKey to add the keys that depend on IsSupportLanguageChange and IsChineseInput.
 * RefreshPanelKey removes exactly what SetSpecialKey added and adds it again for the new input
 * mode, so the two methods must agree on how many keys go where.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SelreFen.OS;

namespace VALDENOR.Windows.Controls.Keyboard
{
    /// <summary>
    /// 小写模式键盘界面
    /// </summary>
    public class ucLowercaseKeyPanel : ucKeyPanel
    {
        /// <summary>
        /// 小写模式键盘界面
        /// </summary>
        /// <param name="isSupportCH">是否支持中文输入切换</param>
        /// <param name="isChinese">是否为中文输入模式</param>
        /// <param name="normal">大写转小写按钮正常状态图片</param>
        /// <param name="active">大写转小写按钮点击状态图片</param>
        /// <param name="disable">大写转小写按钮禁用状态图片</param>
        public ucLowercaseKeyPanel(bool isSupportCH, bool isChinese, Image normal, Image active, Image disable)
            : base(isSupportCH, isChinese, normal, active, disable)
        {
            // Builds the full key set; once this returns every row exists, including the
            // mode-dependent keys.
            InitialPanelKeys();
        }

        /// <summary>
        /// 初始化界面按键属性
        /// </summary>
        protected override void InitialPanelKeys()
        {
            // Rows are keyed 1 to 4 from top to bottom, not from 0, and each row sits at its own y
            // (0, 83, 166, 249); SetSpecialKey and RefreshPanelKey reach rows 3 and 4 by these
            // keys.
            Dictionary<int, List<ucKeyButton>> buttons = new Dictionary<int, List<ucKeyButton>>();

            #region line 0
            // Outer keys 'q' and 'p' are RF_WIDTH wide and the inner keys BTN_WIDTH[0]. Inner key
            // k, counting 'w' as 1, starts at RF_WIDTH + k*H_MARGIN[0] + (k-1)*BTN_WIDTH[0]; for
            // 'e', k is 2, giving RF_WIDTH + 2*H_MARGIN[0] + BTN_WIDTH[0]. 'p' follows the same
            // pattern with k = 9 plus one pixel. Once SetSpecialKey has run, the trailing true is
            // on the first and last key of each row.
            buttons.Add(1, new List<ucKeyButton>
                {
                    new ucKeyButton(ucKeyType.SignleChar, 'q', new Rectangle(0,0,RF_WIDTH,BTN_HEIGHT),true),
                    new ucKeyButton(ucKeyType.SignleChar, 'w', new Rectangle(RF_WIDTH+H_MARGIN[0],0,BTN_WIDTH[0],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'e', new Rectangle(RF_WIDTH+2*H_MARGIN[0]+BTN_WIDTH[0],0,BTN_WIDTH[0],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'r', new Rectangle(RF_WIDTH+3*H_MARGIN[0]+2*BTN_WIDTH[0],0,BTN_WIDTH[0],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 't', new Rectangle(RF_WIDTH+4*H_MARGIN[0]+3*BTN_WIDTH[0],0,BTN_WIDTH[0],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'y', new Rectangle(RF_WIDTH+5*H_MARGIN[0]+4*BTN_WIDTH[0],0,BTN_WIDTH[0],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'u', new Rectangle(RF_WIDTH+6*H_MARGIN[0]+5*BTN_WIDTH[0],0,BTN_WIDTH[0],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'i', new Rectangle(RF_WIDTH+7*H_MARGIN[0]+6*BTN_WIDTH[0],0,BTN_WIDTH[0],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'o', new Rectangle(RF_WIDTH+8*H_MARGIN[0]+7*BTN_WIDTH[0],0,BTN_WIDTH[0],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'p', new Rectangle(RF_WIDTH+9*H_MARGIN[0]+8*BTN_WIDTH[0]+1,0,RF_WIDTH,BTN_HEIGHT),true),
                });
            #endregion

            #region line 1
            // 'a' and 'l' are RS_WIDTH wide; inner key n, counting 's' as 0, starts at H_MARGIN[1]
            // + RS_WIDTH + n*(H_MARGIN[1] + BTN_WIDTH[1]), so 'd' (n = 1) sits one key width plus
            // one margin right of 's'.
            buttons.Add(2, new List<ucKeyButton>
                {
                    new ucKeyButton(ucKeyType.SignleChar, 'a', new Rectangle(0,83,RS_WIDTH,BTN_HEIGHT),true),
                    new ucKeyButton(ucKeyType.SignleChar, 's', new Rectangle(H_MARGIN[1]+RS_WIDTH,83,BTN_WIDTH[1],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'd', new Rectangle(H_MARGIN[1]+RS_WIDTH+(H_MARGIN[1]+BTN_WIDTH[1]),83,BTN_WIDTH[1],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'f', new Rectangle(H_MARGIN[1]+RS_WIDTH+2*(H_MARGIN[1]+BTN_WIDTH[1]),83,BTN_WIDTH[1],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'g', new Rectangle(H_MARGIN[1]+RS_WIDTH+3*(H_MARGIN[1]+BTN_WIDTH[1]),83,BTN_WIDTH[1],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'h', new Rectangle(H_MARGIN[1]+RS_WIDTH+4*(H_MARGIN[1]+BTN_WIDTH[1]),83,BTN_WIDTH[1],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'j', new Rectangle(H_MARGIN[1]+RS_WIDTH+5*(H_MARGIN[1]+BTN_WIDTH[1]),83,BTN_WIDTH[1],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'k', new Rectangle(H_MARGIN[1]+RS_WIDTH+6*(H_MARGIN[1]+BTN_WIDTH[1]),83,BTN_WIDTH[1],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'l', new Rectangle(H_MARGIN[1]+RS_WIDTH+7*(H_MARGIN[1]+BTN_WIDTH[1]),83,RS_WIDTH,BTN_HEIGHT),true),
                });
            #endregion

            #region line 2
            // This row starts at H_MARGIN[2] + RT_WIDTH rather than 0, leaving the RT_WIDTH slot
            // at x = 0 for the key SetSpecialKey inserts at the front; 'm' is RT_WIDTH wide to
            // match it on the right.
            buttons.Add(3, new List<ucKeyButton>
                {
                    new ucKeyButton(ucKeyType.SignleChar, 'z', new Rectangle(H_MARGIN[2]+RT_WIDTH,166,BTN_WIDTH[2],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'x', new Rectangle(H_MARGIN[2]+RT_WIDTH+(BTN_WIDTH[2]+H_MARGIN[2]),166,BTN_WIDTH[2],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'c', new Rectangle(H_MARGIN[2]+RT_WIDTH+2*(BTN_WIDTH[2]+H_MARGIN[2]),166,BTN_WIDTH[2],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'v', new Rectangle(H_MARGIN[2]+RT_WIDTH+3*(BTN_WIDTH[2]+H_MARGIN[2]),166,BTN_WIDTH[2],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'b', new Rectangle(H_MARGIN[2]+RT_WIDTH+4*(BTN_WIDTH[2]+H_MARGIN[2]),166,BTN_WIDTH[2],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'n', new Rectangle(H_MARGIN[2]+RT_WIDTH+5*(BTN_WIDTH[2]+H_MARGIN[2]),166,BTN_WIDTH[2],BTN_HEIGHT)),
                    new ucKeyButton(ucKeyType.SignleChar, 'm', new Rectangle(H_MARGIN[2]+RT_WIDTH+6*(BTN_WIDTH[2]+H_MARGIN[2]),166,RT_WIDTH,BTN_HEIGHT),true),
                });
            #endregion

            #region line 3
            // The bottom row uses BTN_HEIGHT_BIG; its keys step right by one H_MARGIN[3] each, and
            // SetSpecialKey appends its keys after the space bar with the same step.
            buttons.Add(4, new List<ucKeyButton>
                {
                    new ucKeyButton(ucKeyType.Function, (char)19,new Rectangle(0,249,RFOUR_WIDTH,BTN_HEIGHT_BIG),true),
                    new ucKeyButton(ucKeyType.Function, (char)20,new Rectangle(H_MARGIN[3]+RFOUR_WIDTH,249,BTN_WIDTH[3],BTN_HEIGHT_BIG)),
                    new ucKeyButton(ucKeyType.SignleChar, ' ', new Rectangle(H_MARGIN[3]*2+RFOUR_WIDTH+BTN_WIDTH[3],249,SPACE_WIDTH,BTN_HEIGHT_BIG)),
                });
            #endregion

            // Must be set before SetSpecialKey, which edits the rows through KeyButtons.
            KeyButtons = buttons;
            SetSpecialKey();
        }

        /// <summary>
        /// 设置界面的右shift键与退格键
        /// </summary>
        public void SetSpecialKey()
        {
            // With language switching, row 3 gets one front key chosen by IsChineseInput and row 4
            // gets two appended keys; without it, row 3 gets one front key and row 4 one wider
            // key. RefreshPanelKey removes these same counts, so a change here needs the matching
            // change there.
            if (IsSupportLanguageChange)
            {
                // The Chinese-mode key is SpecialFunction and takes an extra rectangle ahead of
                // its layout rectangle; both choices occupy the same slot at x = 0, y = 166.
                if (IsChineseInput)
                    KeyButtons[3].Insert(0, new ucKeyButton(ucKeyType.SpecialFunction, (char)7, new Rectangle(0, 0, 156, 75), new Rectangle(0, 166, RT_WIDTH, BTN_HEIGHT), true));
                else
                    KeyButtons[3].Insert(0, new ucKeyButton(ucKeyType.Function, (char)15, new Rectangle(0, 166, RT_WIDTH, BTN_HEIGHT), true));

                // Placed one H_MARGIN[3] after the space bar; the next key goes one BTN_WIDTH[3]
                // and one margin further and is RFOUR_WIDTH wide, matching the leftmost key of the
                // row.
                KeyButtons[4].Add(new ucKeyButton(ucKeyType.Function, (char)17, new Rectangle(H_MARGIN[3] * 3 + RFOUR_WIDTH + BTN_WIDTH[3] + SPACE_WIDTH, 249, BTN_WIDTH[3], BTN_HEIGHT_BIG)));
                KeyButtons[4].Add(new ucKeyButton(ucKeyType.Function, (char)8, new Rectangle(H_MARGIN[3] * 4 + RFOUR_WIDTH + BTN_WIDTH[3] * 2 + SPACE_WIDTH, 249, RFOUR_WIDTH, BTN_HEIGHT_BIG), true));
            }
            else
            {
                KeyButtons[3].Insert(0, new ucKeyButton(ucKeyType.Function, (char)15, new Rectangle(0, 166, RT_WIDTH, BTN_HEIGHT), true));
                // This single key starts at the same x as the first key the other branch appends
                // and is 315 wide in place of that branch's two keys.
                KeyButtons[4].Add(new ucKeyButton(ucKeyType.SpecialFunction, (char)8, new Rectangle(156, 0, 315, 92), new Rectangle(H_MARGIN[3] * 3 + RFOUR_WIDTH + BTN_WIDTH[3] + SPACE_WIDTH, 249, 315, BTN_HEIGHT_BIG), true));
            }

        }

        /// <summary>
        /// 刷新界面按键属性
        /// </summary>
        /// <param name="isChineseInput"></param>
        public override void RefreshPanelKey(bool isChineseInput)
        {
            // Removes the keys SetSpecialKey added. Which count it removes follows
            // IsSupportLanguageChange, as SetSpecialKey does.
            KeyButtons[3].RemoveAt(0);
            // Row 4 starts with three keys, so the added ones sit at indices 3 and 4; index 4 is
            // removed first so index 3 still points at the other added key. This assumes
            // SetSpecialKey ran once under the same IsSupportLanguageChange value; otherwise wrong
            // keys are removed or RemoveAt throws ArgumentOutOfRangeException.
            if (IsSupportLanguageChange)
            {
                KeyButtons[4].RemoveAt(4);
                KeyButtons[4].RemoveAt(3);
            }
            else
            {
                KeyButtons[4].RemoveAt(3);
            }
            // SetSpecialKey reads IsChineseInput, so the new value must be stored before the keys
            // are added back.
            IsChineseInput = isChineseInput;
            SetSpecialKey();
        }
    }
}

/*
 * Builds the uppercase layout of an on-screen keyboard as four rows of ucKeyButton, stored in a
 * dictionary keyed 1 to 4 and handed to the base panel through KeyButtons. The constructor passes
 * the images and language flags to ucKeyPanel and then lays out the keys. The last keys of row 4
 * are chosen from IsSupportLanguageChange. A later change of input language only records the flag
 * and leaves the layout as built.
 */
using System.Collections.Generic;
using System.Drawing;

namespace VALDENOR.Windows.Controls.Keyboard
{
    public class ucUppercaseKeyPanel : ucKeyPanel
    {
        public ucUppercaseKeyPanel(bool isSupportCH, bool isChinese, Image normal, Image active, Image disable)
            : base(isSupportCH, isChinese, normal, active, disable)
        {
            // Layout runs last in construction, and the row 4 tail keys are picked from
            // IsSupportLanguageChange only here, so that value must already be final.
            InitialPanelKeys();
        }

        protected override void InitialPanelKeys()
        {
            Dictionary<int, List<ucKeyButton>> dic = new Dictionary<int, List<ucKeyButton>>(); ;
            // Row 1 is at y 0, with RF_WIDTH end keys and BTN_WIDTH[0] inner keys. Inner key k
            // (counting 'W' as 1) starts at RF_WIDTH + k*H_MARGIN[0] + (k-1)*BTN_WIDTH[0]. For
            // 'E', k is 2, giving RF_WIDTH + 2*H_MARGIN[0] + BTN_WIDTH[0]. The trailing true marks
            // the row ends with IsOnArc.
            dic.Add(1, new List<ucKeyButton>(new ucKeyButton[]{
                new ucKeyButton(ucKeyType.SignleChar,'Q',new Rectangle(0,0,RF_WIDTH,BTN_HEIGHT),true),
                new ucKeyButton(ucKeyType.SignleChar,'W',new Rectangle((RF_WIDTH+H_MARGIN[0]),0,BTN_WIDTH[0],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar,'E',new Rectangle((RF_WIDTH+2*H_MARGIN[0]+BTN_WIDTH[0]),0,BTN_WIDTH[0],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar,'R',new Rectangle((RF_WIDTH+3*H_MARGIN[0]+2*BTN_WIDTH[0]),0,BTN_WIDTH[0],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar,'T',new Rectangle((RF_WIDTH+4*H_MARGIN[0]+3*BTN_WIDTH[0]),0,BTN_WIDTH[0],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar,'Y',new Rectangle((RF_WIDTH+5*H_MARGIN[0]+4*BTN_WIDTH[0]),0,BTN_WIDTH[0],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar,'U',new Rectangle((RF_WIDTH+6*H_MARGIN[0]+5*BTN_WIDTH[0]),0,BTN_WIDTH[0],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar,'I',new Rectangle((RF_WIDTH+7*H_MARGIN[0]+6*BTN_WIDTH[0]),0,BTN_WIDTH[0],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar,'O',new Rectangle((RF_WIDTH+8*H_MARGIN[0]+7*BTN_WIDTH[0]),0,BTN_WIDTH[0],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar,'P',new Rectangle((RF_WIDTH+9*H_MARGIN[0]+8*BTN_WIDTH[0]+1),4,RF_WIDTH,BTN_HEIGHT),true)
            }));
            // Row 2 sits 83 below row 1 and has RS_WIDTH end keys. Inner key k (counting 'S' as 0)
            // starts at H_MARGIN[1] + RS_WIDTH + k*(H_MARGIN[1] + BTN_WIDTH[1]), so 'D' starts one
            // key pitch after 'S'.
            dic.Add(2, new List<ucKeyButton>(new ucKeyButton[]{
                new ucKeyButton(ucKeyType.SignleChar,'A',new Rectangle(0,83, RS_WIDTH,BTN_HEIGHT),true),
                new ucKeyButton(ucKeyType.SignleChar,'S', new Rectangle(H_MARGIN[1]+RS_WIDTH,83, BTN_WIDTH[1],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'D', new Rectangle(H_MARGIN[1]+RS_WIDTH+(H_MARGIN[1]+BTN_WIDTH[1]),83, BTN_WIDTH[1],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'F', new Rectangle(H_MARGIN[1]+RS_WIDTH+2*(H_MARGIN[1]+BTN_WIDTH[1]),83, BTN_WIDTH[1],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'G', new Rectangle(H_MARGIN[1]+RS_WIDTH+3*(H_MARGIN[1]+BTN_WIDTH[1]),83, BTN_WIDTH[1],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'H', new Rectangle(H_MARGIN[1]+RS_WIDTH+4*(H_MARGIN[1]+BTN_WIDTH[1]),83, BTN_WIDTH[1],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'J', new Rectangle(H_MARGIN[1]+RS_WIDTH+5*(H_MARGIN[1]+BTN_WIDTH[1]),83, BTN_WIDTH[1],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'K', new Rectangle(H_MARGIN[1]+RS_WIDTH+6*(H_MARGIN[1]+BTN_WIDTH[1]),83, BTN_WIDTH[1],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'L', new Rectangle(H_MARGIN[1]+RS_WIDTH+7*(H_MARGIN[1]+BTN_WIDTH[1]),83, RS_WIDTH,BTN_HEIGHT),true)

            }));
            // Row 3 starts at y 166. The first key is a Function key identified by its char
            // code, and the end keys are 156 wide.
            dic.Add(3, new List<ucKeyButton>(new ucKeyButton[]{
                new ucKeyButton(ucKeyType.Function,(char)15,new Rectangle(0, 166, RT_WIDTH,BTN_HEIGHT),true),
                new ucKeyButton(ucKeyType.SignleChar,'Z',new Rectangle(H_MARGIN[2]+RT_WIDTH,166, BTN_WIDTH[2],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'X', new Rectangle(H_MARGIN[2]+RT_WIDTH+(BTN_WIDTH[2]+H_MARGIN[2]),166, BTN_WIDTH[2],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'C', new Rectangle(H_MARGIN[2]+RT_WIDTH+2*(BTN_WIDTH[2]+H_MARGIN[2]),166, BTN_WIDTH[2],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'V', new Rectangle(H_MARGIN[2]+RT_WIDTH+3*(BTN_WIDTH[2]+H_MARGIN[2]),166, BTN_WIDTH[2],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'B', new Rectangle(H_MARGIN[2]+RT_WIDTH+4*(BTN_WIDTH[2]+H_MARGIN[2]),166, BTN_WIDTH[2],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'N', new Rectangle(H_MARGIN[2]+RT_WIDTH+5*(BTN_WIDTH[2]+H_MARGIN[2]),166, BTN_WIDTH[2],BTN_HEIGHT)),
                new ucKeyButton(ucKeyType.SignleChar, 'M', new Rectangle(H_MARGIN[2]+RT_WIDTH+6*(BTN_WIDTH[2]+H_MARGIN[2]),166, RT_WIDTH,BTN_HEIGHT),true)
            }));
            // Row 4, at y 249, uses the taller BTN_HEIGHT_BIG. It starts with two Function keys
            // and the space bar, and the branch below appends its remaining keys.
            dic.Add(4, new List<ucKeyButton>(new ucKeyButton[]{
                new ucKeyButton(ucKeyType.Function,(char)19,new Rectangle(0, 249, RFOUR_WIDTH,BTN_HEIGHT_BIG),true),
                new ucKeyButton(ucKeyType.Function,(char)20,new Rectangle(H_MARGIN[3]+RFOUR_WIDTH,249, BTN_WIDTH[3],BTN_HEIGHT_BIG)),
                new ucKeyButton(ucKeyType.SignleChar,' ',new Rectangle(H_MARGIN[3]*2+RFOUR_WIDTH+BTN_WIDTH[3],249, SPACE_WIDTH,BTN_HEIGHT_BIG))
            }));

            // Must be assigned before the branch below, which appends to KeyButtons[4] through
            // this property.
            KeyButtons = dic;

            if (IsSupportLanguageChange)
            {
                // With language switching, two keys follow the space bar. The (char)17 key sits
                // one margin after it, and the (char)8 key sits one BTN_WIDTH[3] plus a margin
                // further on, with RFOUR_WIDTH width and IsOnArc set.
                KeyButtons[4].Add(new ucKeyButton(ucKeyType.Function, (char)17, new Rectangle(H_MARGIN[3] * 3 + RFOUR_WIDTH + BTN_WIDTH[3] + SPACE_WIDTH,
                        249,
                        BTN_WIDTH[3], BTN_HEIGHT_BIG)));

                KeyButtons[4].Add(new ucKeyButton(ucKeyType.Function, (char)8, new Rectangle(H_MARGIN[3] * 4 + RFOUR_WIDTH + BTN_WIDTH[3] * 2 + SPACE_WIDTH,
                    249, RFOUR_WIDTH, BTN_HEIGHT_BIG), true));
            }
            else
            {
                // Without language switching, one SpecialFunction key takes the slot the (char)17
                // key would use. It is 315 wide, and unlike the other keys its source rectangle
                // (156, 0, 315, 92) is separate from its on-panel rectangle.
                KeyButtons[4].Add(new ucKeyButton(ucKeyType.SpecialFunction, (char)8, new Rectangle(156, 0, 315, 92), new Rectangle((H_MARGIN[3] * 3 + RFOUR_WIDTH + BTN_WIDTH[3] + SPACE_WIDTH), 249, 315, BTN_HEIGHT_BIG), true));
            }
        }


        /// <summary>
        /// Only the flag is stored; this layout is the same for either input mode, so no key is
        /// rebuilt.
        /// </summary>
        public override void RefreshPanelKey(bool isChineseInput)
        {
            this.IsChineseInput = isChineseInput;
        }
    }
}

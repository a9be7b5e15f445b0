/*
 * Base logic for an on-screen keyboard panel: it paints keys from shared background images, turns
 * touch coordinates into key presses, and packs the pressed key into an integer code. Subclasses
 * fill KeyButtons with rows keyed 1 to 4. Each key carries a screen rectangle (DestinateRec) and a
 * source rectangle (SourceRec), and SourceRec is cut from whichever image is drawn for that key.
 * OnPaint draws the whole panel. OnMouseDown hit-tests a point, stores the key in ActiveKeyButton
 * and draws its pressed look. OnMouseUp redraws that key in its idle look, clears ActiveKeyButton
 * and returns the key's code only if the release is still inside it; GetKeycode computes the same
 * code from one point without drawing or changing state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;

namespace VALDENOR.Windows.Controls.Keyboard
{
    /// <summary>
    /// KeyButtons must hold rows 1, 2, 3 and 4 before OnPaint, OnMouseDown or GetKeycode run,
    /// because those methods index the rows directly. The base constructor stores only flags and
    /// images; it never calls InitialPanelKeys.
    /// </summary>
    public abstract class ucKeyPanel
    {
        //用于显示的图片
        private bool _isSupportLanguageChange;
        private bool _isChineseInput;
        private Image _normalBackground;
        private Image _activeBackground;
        private Image _disableBackground;
        /// <summary>
        /// Within a row, list order is the order the hit tests scan. Edges count as inside on both
        /// sides, so a point on an edge shared by two keys goes to the earlier key in the list.
        /// </summary>
        private Dictionary<int, List<ucKeyButton>> _keyButtons;
        /// <summary>
        /// Set by a press and cleared by the following release, which is what ties OnMouseDown to
        /// OnMouseUp; null means no key is held.
        /// </summary>
        private ucKeyButton _activeKeyButton;


        //面板中一些按键的宽度
        protected int[] BTN_WIDTH = new int[] { 67, 72, 72, 95 };
        protected int[] H_MARGIN = new int[] { 7, 7, 8, 8 };

        //键盘高度
        protected const int FULLKEYBOARD_HEIGHT = 341;
        //常用的键高度
        protected const int BTN_HEIGHT = 75;
        //回车键的高度
        protected const int BTN_HEIGHT_BIG = 92;
        //键与键的垂直间距
        protected const int V_MARGIN = 8;
        //右侧按键宽度
        protected const int RF_WIDTH = 100;
        protected const int RS_WIDTH = 120;
        protected const int RT_WIDTH = 156;
        protected const int RFOUR_WIDTH = 212;
        //空格键宽度
        protected const int SPACE_WIDTH = 153;

        //功能键统一的背景图像
        protected Image NormalFunctionBackground = ImagesManager.Keyboard.FullKeyboard_Function;
        /// <summary>
        /// ActiveFunctionBackground gives the pressed look of SpecialFunction keys that lack their
        /// own image; NormalFunctionBackground gives their idle and disabled look.
        /// </summary>
        protected Image ActiveFunctionBackground = ImagesManager.Keyboard.FullKeyboard_FunctionActive;


        #region Properties

        /// <summary>
        /// 是否支持语言切换
        /// </summary>
        public bool IsSupportLanguageChange
        {
            get { return _isSupportLanguageChange; }
            set { _isSupportLanguageChange = value; }
        }
        /// <summary>
        /// 是否是中文输入法
        /// </summary>
        public bool IsChineseInput
        {
            get { return _isChineseInput; }
            set { _isChineseInput = value; }
        }

        /// <summary>
        /// 正常输入状态的面板背景图像
        /// </summary>
        public Image NormalBackground
        {
            get { return _normalBackground; }
            set { _normalBackground = value; }
        }
        /// <summary>
        /// 按键按下状态的面板背景图像
        /// </summary>
        public Image ActiveBackground
        {
            get { return _activeBackground; }
            set { _activeBackground = value; }
        }
        /// <summary>
        /// 输入无效状态下的面板背景图像
        /// </summary>
        public Image DisableBackground
        {
            get { return _disableBackground; }
            set { _disableBackground = value; }
        }
        /// <summary>
        /// 面板中的键值
        /// </summary>
        public Dictionary<int, List<ucKeyButton>> KeyButtons
        {
            get { return _keyButtons; }
            set { _keyButtons = value; }
        }
        /// <summary>
        /// KeyButton被激活时使用
        /// </summary>
        public ucKeyButton ActiveKeyButton
        {
            get { return _activeKeyButton; }
            set { _activeKeyButton = value; }
        }
        #endregion


        /// <summary>
        /// 构造函数
        /// </summary>
        public ucKeyPanel(bool isSupportLangChange, bool isChineseInput, Image normal, Image active, Image disable)
        {
            IsSupportLanguageChange = isSupportLangChange;
            IsChineseInput = isChineseInput;
            NormalBackground = normal;
            ActiveBackground = active;
            DisableBackground = disable;
        }

        /// <summary>
        /// 初始化面板上的按键
        /// </summary>
        protected virtual void InitialPanelKeys()
        {

        }

        /// <summary>
        /// 切换语言时重置面板
        /// </summary>
        public virtual void RefreshPanelKey(bool isChineseInput)
        {

        }

        /// <summary>
        /// 鼠标按下时执行
        /// </summary>
        public virtual void OnMouseDown(Graphics g, int x, int y)
        {
            // Points above 0 or below FULLKEYBOARD_HEIGHT are ignored, so nothing becomes active
            // for them.
            if (y >= 0 && y <= FULLKEYBOARD_HEIGHT)
            {
                // Row comes from a fixed pitch of BTN_HEIGHT + V_MARGIN = 83 pixels shifted by
                // half a margin. Integer division truncates toward zero, so y = 0 gives -4 / 83 +
                // 1 = 1 and y = 90 gives 86 / 83 + 1 = 2. For y = 340 the formula gives 336 / 83 +
                // 1 = 5, which the cap turns into row 4.
                int lineIndex = (y - V_MARGIN / 2) / (BTN_HEIGHT + V_MARGIN) + 1 > 4 ? 4 : (y - V_MARGIN / 2) / (BTN_HEIGHT + V_MARGIN) + 1;
                // A point in a gap between keys matches nothing, and ActiveKeyButton keeps
                // whatever value it had.
                for (int j = 0; j < KeyButtons[lineIndex].Count; j++)
                {
                    if (x >= KeyButtons[lineIndex][j].DestinateRec.Left &&
                        x <= (KeyButtons[lineIndex][j].DestinateRec.Left + KeyButtons[lineIndex][j].DestinateRec.Width) &&
                        y >= KeyButtons[lineIndex][j].DestinateRec.Top &&
                        y <= (KeyButtons[lineIndex][j].DestinateRec.Top + KeyButtons[lineIndex][j].DestinateRec.Height))
                    {
                        SetActiveButton(g, lineIndex, j);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 设置激活的按键
        /// </summary>
        protected virtual void SetActiveButton(Graphics g, int lineIndex, int columnIndex)
        {
            // The pressed look is rendered into an offscreen bitmap the size of the key. It is cut
            // at SourceRec from the key's own ActiveImage when IsCover is set and that image
            // exists. Otherwise it comes from the shared pressed background:
            // ActiveFunctionBackground for SpecialFunction keys, ActiveBackground for the rest. A
            // disabled key still becomes ActiveKeyButton, but its bitmap is left unpainted.
            ActiveKeyButton = KeyButtons[lineIndex][columnIndex];
            //设置按钮按下状态的背景图像
            Image image = new Bitmap(ActiveKeyButton.DestinateRec.Width, ActiveKeyButton.DestinateRec.Height);
            Graphics gp = Graphics.FromImage(image);
            if (KeyButtons[lineIndex][columnIndex].Type == ucKeyType.SpecialFunction)
            {
                if (KeyButtons[lineIndex][columnIndex].Enable)
                {
                    if (KeyButtons[lineIndex][columnIndex].IsCover && KeyButtons[lineIndex][columnIndex].ActiveImage != null)
                        gp.DrawImage(KeyButtons[lineIndex][columnIndex].ActiveImage,
                            new Rectangle(0, 0, image.Width, image.Height),
                            KeyButtons[lineIndex][columnIndex].SourceRec, GraphicsUnit.Pixel);
                    else
                        gp.DrawImage(ActiveFunctionBackground,
                            new Rectangle(0, 0, image.Width, image.Height),
                            KeyButtons[lineIndex][columnIndex].SourceRec, GraphicsUnit.Pixel);
                }
            }
            else
            {
                if (KeyButtons[lineIndex][columnIndex].Enable)
                {
                    if (KeyButtons[lineIndex][columnIndex].IsCover && KeyButtons[lineIndex][columnIndex].ActiveImage != null)
                        gp.DrawImage(KeyButtons[lineIndex][columnIndex].ActiveImage,
                            new Rectangle(0, 0, image.Width, image.Height),
                            KeyButtons[lineIndex][columnIndex].SourceRec, GraphicsUnit.Pixel);
                    else
                        gp.DrawImage(ActiveBackground,
                            new Rectangle(0, 0, image.Width, image.Height),
                            KeyButtons[lineIndex][columnIndex].SourceRec, GraphicsUnit.Pixel);
                }
            }
            //在获得焦点的键盘上绘制按钮按下状态的背景图像和文字
            GraphicsHelper.DrawImageWithDefaultColorKey(g, image,
            new Rectangle(ActiveKeyButton.DestinateRec.X, ActiveKeyButton.DestinateRec.Y, image.Width, image.Height),
            new Rectangle(0, 0, image.Width, image.Height),
            ThemesManager.Theme.BackColor);

            image.Dispose();
            gp.Dispose();

        }

        /// <summary>
        /// 鼠标抬起时执行
        /// </summary>
        public virtual int OnMouseUp(Graphics g, int x, int y)
        {
            // The result stays 0 when no key is held or when the release lands outside the held
            // key, which cancels the press.
            int keycode = 0;
            if (ActiveKeyButton != null)
            {
                //计算keycode
                if (x >= ActiveKeyButton.DestinateRec.Left &&
                    x <= (ActiveKeyButton.DestinateRec.Left + ActiveKeyButton.DestinateRec.Width) &&
                    y >= ActiveKeyButton.DestinateRec.Top &&
                    y <= (ActiveKeyButton.DestinateRec.Top + ActiveKeyButton.DestinateRec.Height))
                {
                    // Packs the key into four bytes in the order type high, type low, char high,
                    // char low. On a little-endian machine, a type value of 2 with KeyChar '1'
                    // (0x31) gives bytes 00 02 00 31, which read back as the int 0x31000200.
                    byte[] type = BitConverter.GetBytes((short)ActiveKeyButton.Type);
                    byte[] kc = BitConverter.GetBytes(ActiveKeyButton.KeyChar);
                    keycode = BitConverter.ToInt32(new byte[] { type[1], type[0], kc[1], kc[0] }, 0);
                }

                //设置按钮默认状态的背景图像
                Image image = new Bitmap(ActiveKeyButton.DestinateRec.Width, ActiveKeyButton.DestinateRec.Height);
                Graphics gp = Graphics.FromImage(image);
                if (ActiveKeyButton.Enable)
                {
                    if (ActiveKeyButton.Type == ucKeyType.SpecialFunction)
                    {

                        if (ActiveKeyButton.IsCover && ActiveKeyButton.NormalImage != null)
                            gp.DrawImage(ActiveKeyButton.NormalImage,
                                new Rectangle(0, 0, image.Width, image.Height),
                                ActiveKeyButton.SourceRec, GraphicsUnit.Pixel);
                        else
                            gp.DrawImage(NormalFunctionBackground,
                                new Rectangle(0, 0, image.Width, image.Height),
                                ActiveKeyButton.SourceRec, GraphicsUnit.Pixel);
                    }
                    else
                    {
                        if (ActiveKeyButton.IsCover && ActiveKeyButton.NormalImage != null)
                            gp.DrawImage(ActiveKeyButton.NormalImage,
                                new Rectangle(0, 0, image.Width, image.Height),
                                ActiveKeyButton.SourceRec, GraphicsUnit.Pixel);
                        else
                            gp.DrawImage(NormalBackground,
                                new Rectangle(0, 0, image.Width, image.Height),
                                ActiveKeyButton.SourceRec, GraphicsUnit.Pixel);
                    }
                }
                //在获得焦点的键盘上绘制按钮默认状态的背景图像和文字
                GraphicsHelper.DrawImageWithDefaultColorKey(g, image,
                new Rectangle(ActiveKeyButton.DestinateRec.X, ActiveKeyButton.DestinateRec.Y, image.Width, image.Height),
                new Rectangle(0, 0, image.Width, image.Height),
                ThemesManager.Theme.BackColor);

                image.Dispose();
                gp.Dispose();
            }
            // Cleared on every release, even when nothing was held, so the next press starts
            // fresh.
            ActiveKeyButton = null;
            return keycode;
        }

        /// <summary>
        /// 获取用于发送的Keycode
        /// </summary>
        public virtual int GetKeycode(int x, int y)
        {
            // Uses the same row and rectangle test as OnMouseDown and the same byte packing as
            // OnMouseUp, so both report equal codes for the same key. It draws nothing and leaves
            // ActiveKeyButton untouched; 0 means no key covers the point.
            int keycode = 0;
            if (y >= 0 && y <= FULLKEYBOARD_HEIGHT)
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
            return keycode;
        }

        /// <summary>
        /// 在面板上绘制按键
        /// </summary>
        public virtual void OnPaint(Graphics g)
        {
            // The full idle background goes down first, so plain keys without their own images
            // need no further drawing. Only covered keys with a matching image, and all
            // SpecialFunction keys, are painted over it.
            g.DrawImage(NormalBackground, 0, 0);

            // Rows 1 to 4 are read by key, so a dictionary missing any of them throws
            // KeyNotFoundException here.
            for (int i = 1; i < 5; i++)
            {
                for (int j = 0; j < KeyButtons[i].Count; j++)
                {
                    // SpecialFunction keys fall back to NormalFunctionBackground whether enabled
                    // or disabled, so without a DisableImage a disabled one looks the same as an
                    // enabled one.
                    if (KeyButtons[i][j].Type == ucKeyType.SpecialFunction)
                    {
                        if (KeyButtons[i][j].Enable)
                        {
                            if (KeyButtons[i][j].IsCover && KeyButtons[i][j].NormalImage != null)
                                g.DrawImage(KeyButtons[i][j].NormalImage, KeyButtons[i][j].DestinateRec,
                                    KeyButtons[i][j].SourceRec, GraphicsUnit.Pixel);
                            else
                                g.DrawImage(NormalFunctionBackground, KeyButtons[i][j].DestinateRec,
                                        KeyButtons[i][j].SourceRec, GraphicsUnit.Pixel);
                        }
                        else
                        {
                            if (KeyButtons[i][j].IsCover && KeyButtons[i][j].DisableImage != null)
                                g.DrawImage(KeyButtons[i][j].DisableImage, KeyButtons[i][j].DestinateRec,
                                    KeyButtons[i][j].SourceRec, GraphicsUnit.Pixel);
                            else
                                g.DrawImage(NormalFunctionBackground, KeyButtons[i][j].DestinateRec,
                                        KeyButtons[i][j].SourceRec, GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        if (KeyButtons[i][j].Enable)
                        {
                            if (KeyButtons[i][j].IsCover && KeyButtons[i][j].NormalImage != null)
                                g.DrawImage(KeyButtons[i][j].NormalImage, KeyButtons[i][j].DestinateRec,
                                    KeyButtons[i][j].SourceRec, GraphicsUnit.Pixel);
                        }
                        else
                        {
                            if (KeyButtons[i][j].IsCover && KeyButtons[i][j].DisableImage != null)
                                g.DrawImage(KeyButtons[i][j].DisableImage, KeyButtons[i][j].DestinateRec,
                                    KeyButtons[i][j].SourceRec, GraphicsUnit.Pixel);
                        }
                    }
                }
            }
        }
    }
}

/*
 * Describes one on-screen keyboard key: its kind, the character it produces, the rectangles it
 * uses, the enable, cover and arc flags, and up to three images. Every shorter constructor
 * forwards to the full one, filling Enable with true, IsCover with false and all three images with
 * null. Disposal follows the Dispose(bool) pattern with a finalizer, and a flag makes repeated
 * calls harmless.
 */
using System;
using System.Drawing;
namespace VALDENOR.Windows.Controls.Keyboard
{
    public class ucKeyButton : IDisposable
    {
        private ucKeyType _type = ucKeyType.SignleChar;
        private char _keyChar = 'A';
        private bool _enable = true;
        /// <summary>
        /// The two rectangles can differ: the panel's SpecialFunction key gets a separate source
        /// rectangle and on-panel rectangle, while most keys share one value for both.
        /// </summary>
        private Rectangle _sourceRec = Rectangle.Empty;
        private Rectangle _destinateRec = Rectangle.Empty;
        private bool _isCover = false;
        private Image _normalImage = null;
        private Image _activeImage = null;
        private Image _disableImage = null;


        /// <summary>
        /// 判断按键类型
        /// </summary>
        public ucKeyType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// 输出字符
        /// </summary>
        public char KeyChar
        {
            get { return _keyChar; }
            set { _keyChar = value; }
        }

        /// <summary>
        /// 是否激活 (当sourceRec为空白的时候改参数设置为true)
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }


        /// <summary>
        /// 点击后显示区域
        /// </summary>
        public Rectangle SourceRec
        {
            get { return _sourceRec; }
            set { _sourceRec = value; }
        }

        /// <summary>
        /// 按键区域
        /// </summary>
        public Rectangle DestinateRec
        {
            get { return _destinateRec; }
            set { _destinateRec = value; }
        }

        /// <summary>
        /// 是否显示遮盖层
        /// </summary>
        public bool IsCover
        {
            get { return _isCover; }
            set { _isCover = value; }
        }

        /// <summary>
        /// 默认图
        /// </summary>
        public Image NormalImage
        {
            get { return _normalImage; }
            set { _normalImage = value; }
        }

        /// <summary>
        /// 动作图
        /// </summary>
        public Image ActiveImage
        {
            get { return _activeImage; }
            set { _activeImage = value; }
        }

        /// <summary>
        /// 禁用图
        /// </summary>
        public Image DisableImage
        {
            get { return _disableImage; }
            set { _disableImage = value; }
        }

        /// <summary>
        /// The keyboard panel sets this to true for the first and last key of each row.
        /// </summary>
        private bool isOnArc = false;
        public bool IsOnArc
        {
            get { return isOnArc; }
            set { isOnArc = value; }
        }

        #region IDisposable 成员和实现

        /// <summary>
        /// Checked first in Dispose(bool), so a second Dispose call does nothing.
        /// </summary>
        private bool disposed = false;
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer has no work left, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Uses sourceRec as both source and destination rectangle, as does the overload that takes
        /// only isonarc.
        /// </summary>
        public ucKeyButton(ucKeyType type, char keyChar, Rectangle sourceRec)
            : this(type, true, keyChar, sourceRec, sourceRec, false, null, null, null, false)
        {
        }

        public ucKeyButton(ucKeyType type, char keyChar, Rectangle sourceRec, Rectangle destinateRec)
            : this(type, true, keyChar, sourceRec, destinateRec, false, null, null, null, false)
        {
        }

        public ucKeyButton(ucKeyType type, char keyChar, Rectangle sourceRec, bool isonarc)
            : this(type, true, keyChar, sourceRec, sourceRec, false, null, null, null, isonarc)
        {
        }

        public ucKeyButton(ucKeyType type, char keyChar, Rectangle sourceRec, Rectangle destinateRec, bool isonarc)
            : this(type, true, keyChar, sourceRec, destinateRec, false, null, null, null, isonarc)
        {
        }

        /// <summary>
        /// Every other constructor ends here; values pass through the property setters, which only
        /// store them.
        /// </summary>
        public ucKeyButton(ucKeyType type, bool enable, char keyChar, Rectangle sourceRec,
            Rectangle destinateRec, bool isCover, Image normal, Image active, Image disable, bool isOnarc)
        {
            Type = type;
            Enable = enable;
            KeyChar = keyChar;
            SourceRec = sourceRec;
            DestinateRec = destinateRec;
            IsCover = isCover;
            NormalImage = normal;
            ActiveImage = active;
            DisableImage = disable;
            IsOnArc = isOnarc;
        }

        /// <summary>
        /// Runs only when Dispose was never called, and passes false, so the image fields are left
        /// as they are.
        /// </summary>
        ~ucKeyButton() { Dispose(false); }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed == true) return;
            if (disposing)
            {
                // Only the references are dropped; the Image objects are not disposed here, so
                // whoever created them must release them.
                if (_normalImage != null) { _normalImage = null; }
                if (_activeImage != null) { _activeImage = null; }
                if (_disableImage != null) { _disableImage = null; }
            }
            disposed = true;
        }
    }
}

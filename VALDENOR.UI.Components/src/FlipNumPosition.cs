/*
 * Keeps a vertical scroll position in a SCROLLINFO and moves it either by a direct delta or
 * through a WinForms timer that slows a velocity on each tick. Every move goes through
 * SetScrollPos, which clamps the target and, when a parent handle is set, passes it to OnScroll.
 * The position is stored in nPos only if that callback returns true. The default callback scrolls
 * the parent window by the gap between the old and new position, so it has to run before nPos
 * changes. Command sets the direction, and inertial scrolling ends by snapping to a multiple of
 * ItemHeight.
 */
using System;
using System.Windows.Forms;
using SelreFen.OS;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Components
{
    /// <summary>
    /// FlipNumber 컨트롤의 스크롤 위치(ScrollInfo)와 관성 스크롤 타이머를 관리
    /// </summary>
    public class FlipNumPosition : IDisposable
    {
        #region Private Members

        private int _velocity = 0;
        private float _decelerationFactor = 0;

        /// <summary>
        /// Read as position units per second: each tick moves Interval/1000 times this value.
        /// </summary>
        protected int Velocity { get { return _velocity; } set { _velocity = value; } }
        protected float DecelerationFactor { get { return _decelerationFactor; } set { _decelerationFactor = value; } }

        /// <summary>
        /// NewPos moves the position only for LineDown/PageDown (forward) and LineUp/PageUp
        /// (backward).
        /// </summary>
        private SBCommand _Command = SBCommand.LineDown;
        private IntPtr _ParentHandle = IntPtr.Zero;
        protected SCROLLINFO _ScrollInfo;        
        public SBCommand Command
        {
            get { return _Command; }
            private set { _Command = value; }
        }
        public IntPtr ParentHandle { get { return _ParentHandle; } set { _ParentHandle = value; } }
        public int Pos
        {
            get { return ScrollInfo.nPos; }
            set
            {
                // Clamps to the range [nMin, nMax] and writes nPos directly, with no Scrollable
                // check and no callback. SetScrollPos instead caps at nMax - nPage.
                if (value < _ScrollInfo.nMin) value = _ScrollInfo.nMin;
                else if (value > _ScrollInfo.nMax) value = _ScrollInfo.nMax;
                _ScrollInfo.nPos = value;
            }
        }
        public bool Scrollable
        {
            get
            {
                // Example: three items of 50 give nPage 150; with nMin 0 and nMax 150 the test is
                // 150 < 150, so the control is not scrollable.
                if ((ScrollInfo.nPage < ScrollInfo.nMax - ScrollInfo.nMin)) return true;
                else return false;
            }
        }
        #endregion

        #region Whell Position
        protected Timer AnimatorTimer
        {
            get
            {
                // Created on first use with a 50 ms interval and the velocity handler attached;
                // each Start swaps in the handler it needs.
                if (_AnimatorTimer == null)
                {
                    _AnimatorTimer = new Timer();
                    _AnimatorTimer.Interval = 50;
                    _AnimatorTimer.Tick += VelocityAnimatorTimer_Tick;
                }
                return _AnimatorTimer;
            }
        }
        private Timer _AnimatorTimer = null;

        #endregion
        
        public SCROLLINFO ScrollInfo { get { return _ScrollInfo; } }

        public int ItemHeight
        {
            get { return itemheight; }
            set { itemheight = value; }
        }

        private int itemheight = 50;
        private Func<FlipNumPosition, int, bool, bool> _ScrollingFunc = null;

        private int _PositonAnimationDestPos = -1;

        public FlipNumPosition(IntPtr parentHandle, int pageItem, int itemHeight, int nMin, int nMax)
        {
            int pageSize = pageItem * itemHeight;
            DecelerationFactor = 0.9f;
            ParentHandle = parentHandle;
            ItemHeight = itemHeight;
            // nMax is raised to at least the page size. For example, pageItem 3 and itemHeight 50
            // with nMax 100 give nMax 150.
            _ScrollInfo = new SCROLLINFO(pageSize, nMin, nMax < pageSize ? pageSize : nMax);
            _ScrollingFunc = Scrolling;
        }

        public FlipNumPosition(IntPtr parentHandle, int pageItem, int ItemHeight, int nMin, int nMax, Func<FlipNumPosition, int, bool, bool> onScrollFunc)
            : this(parentHandle, pageItem, ItemHeight, nMin, nMax)
        {
            // Replaces the default Scrolling, so ScrollWindowEx runs only if the supplied function
            // calls it. Its return value decides whether nPos is updated.
            _ScrollingFunc = onScrollFunc;
        }
        
        public void SetScrollInfo(int nPos, int pageSize, int nMin, int nMax)
        {
            // Sets nPos as given, with no clamping and no scroll callback.
            _ScrollInfo = new SCROLLINFO(nPos, pageSize, nMin, nMax);
        }

        public void SetScrollInfo(int pageSize, int nMin, int nMax)
        {
            // Keeps the current nPos without re-clamping it, and does not raise nMax to the page
            // size the way the constructor does.
            _ScrollInfo.nPage = pageSize;
            _ScrollInfo.nMin = nMin;
            _ScrollInfo.nMax = nMax;
        }

        /// <summary>
        /// 휠 스크롤 시작
        /// </summary>
        public void Start(SBCommand cmd, int velocity)
        {
            Command = cmd;
            Velocity = velocity;

            // Removing both handlers first leaves exactly one attached. Removing a handler that
            // isn't attached does nothing.
            AnimatorTimer.Tick -= VelocityAnimatorTimer_Tick;
            AnimatorTimer.Tick -= PositonAnimatorTimer_Tick;
            AnimatorTimer.Tick += VelocityAnimatorTimer_Tick;

            AnimatorTimer.Enabled = true;
        }

        public void Start(int newPos)
        {
            if (newPos >= ScrollInfo.nMin && newPos <= ScrollInfo.nMax)
            {
                _PositonAnimationDestPos = newPos;

                AnimatorTimer.Tick -= VelocityAnimatorTimer_Tick;
                AnimatorTimer.Tick -= PositonAnimatorTimer_Tick;
                AnimatorTimer.Tick += PositonAnimatorTimer_Tick;

                AnimatorTimer.Enabled = true;
            }
        }

        /// <summary>
        /// 휠 스크롤 중지
        /// </summary>
        public void Stop()
        {
            AnimatorTimer.Enabled = false;
        }

        /// <summary>
        /// Holds the tick count of the last accepted Scroll call, used to drop calls that arrive
        /// less than 100 ms apart.
        /// </summary>
        private int _LastTick = 0;
        /// <summary>
        /// 스크롤이 보이기 위해 일정시간 차이가 없으면 무시 ('Timejudge = true')
        /// </summary>
        /// <param name="delta"></param>
        public bool Scroll(int delta)
        {
            return Scroll(delta, true);
        }

        public bool Scroll(int delta, bool Timejudge)
        {
            // Any running inertial animation is cancelled, even when the call is then dropped by
            // the time check.
            Stop();

            int tick = Native.GetTickCount();
            int temp_Interval = tick - _LastTick;
            if (temp_Interval >= 100 || !Timejudge)
            {
                int newPos = _ScrollInfo.nPos + delta;
                SetScrollPos(newPos, false);
                // Storing tick + 1 makes the next call need 101 ms of real time to pass the 100 ms
                // check.
                _LastTick = tick + 1;
                return true;
            }
            return false;
        }
        public bool Scroll(int delta, bool Timejudge, bool isSmooth)
        {
            Stop();

            int tick = Native.GetTickCount();
            int temp_Interval = tick - _LastTick;
            if (temp_Interval >= 100 || !Timejudge)
            {
                int newPos = _ScrollInfo.nPos + delta;
                if (isSmooth)
                {
                    int tempPos = newPos;
                    // Gets the distance up to the next multiple of ItemHeight and rounds to the
                    // nearer one. With ItemHeight 50, 130 gives 20, which is under 25, so the
                    // result is 150. 110 gives 40, so 40 - 50 is added and the result is 100.
                    tempPos = (ItemHeight - (tempPos % ItemHeight)) % ItemHeight;
                    if (tempPos < ItemHeight / 2)
                    {
                        newPos += tempPos;
                    }
                    else
                    {
                        newPos += tempPos - ItemHeight;
                    }
                }
                SetScrollPos(newPos, isSmooth);
                _LastTick = tick + 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 서서히 스크롤을 멈추기 위한 처리
        /// </summary>
        private void VelocityAnimatorTimer_Tick(object sender, EventArgs e)
        {
            // Example: Velocity 1000 becomes 900 and the delta is 45, then 810 and 40. Integer
            // truncation drives Velocity to 0 in the end.
            Velocity = (int)(Velocity * DecelerationFactor);   // 속도 감속
            float timeInterval = (float)(_AnimatorTimer.Interval / 1000.0);  // 타이머 주기
            int delta = (int)(timeInterval * Velocity);        // 스크롤값
            int newPos = NewPos(delta);
            SetScrollPos(newPos, false);

            int stop = 0;
            // Once the step is 5 or less, which happens below a velocity of about 120 or at any
            // negative velocity, the position is snapped to a multiple of ItemHeight.
            if (delta <= 5)
            {
                stop = _ScrollInfo.nPos;
                // Distance up to the next multiple: nPos 137 with ItemHeight 50 gives 13.
                stop = (ItemHeight - (stop % ItemHeight)) % ItemHeight;

                switch (Command)
                {
                    case SBCommand.LineDown:
                    case SBCommand.PageDown:
                        break;

                    case SBCommand.LineUp:
                    case SBCommand.PageUp:
                        // When moving backward, the distance down to the lower multiple is used
                        // instead: 13 becomes 37, so 137 snaps to 100.
                        stop = (ItemHeight - stop) % ItemHeight;
                        break;
                }

                int delta_temp = (stop % 5);
                // Moves in 5-unit steps with a 30 ms sleep after each. The timer ticks on the UI
                // thread, so that thread is blocked during the snap.
                for (int i = 0; i < (stop / 5); i++)
                {
                    newPos = NewPos(5);
                    SetScrollPos(newPos, false);
                    System.Threading.Thread.Sleep(30);
                }
                newPos = NewPos(delta_temp);
                // The remaining under-5 distance is the only step sent with isSmooth set to true.
                SetScrollPos(newPos, true);
            }
            // Either condition ends the animation; a snap has just run if delta is 5 or less.
            if (Velocity == 0 || delta <= 5)
            {
                Stop();
            }
        }

        int NewPos(int delta)
        {
            int newPos = _ScrollInfo.nPos;
            // For any other command the current position is returned unchanged, so the move is
            // zero.
            switch (Command)
            {
                case SBCommand.LineDown:
                case SBCommand.PageDown:
                    newPos =  _ScrollInfo.nPos + delta;
                    break;
                case SBCommand.LineUp:
                case SBCommand.PageUp:
                    newPos =_ScrollInfo.nPos - delta;
                    break;
            }
            return newPos;
        }
        
        private void PositonAnimatorTimer_Tick(object sender, EventArgs e)
        {

        }

        private void SetScrollPos(int newPos, bool isSmooth)
        {
            if (!Scrollable)
                return;

            bool stop = false;
            // The highest allowed position is nMax - nPage, so the last page fills the view.
            // Hitting either bound also stops the timer.
            if (newPos > _ScrollInfo.nMax - _ScrollInfo.nPage)
            {
                newPos = _ScrollInfo.nMax - _ScrollInfo.nPage;
                stop = true;
            }
            else if (newPos < _ScrollInfo.nMin)
            {
                newPos = _ScrollInfo.nMin;
                stop = true;
            }
            bool isSetNewPos = true;
            if (ParentHandle != IntPtr.Zero)
            {
                // Without a parent handle the callback is skipped and the new position is always
                // stored.
                isSetNewPos = OnScroll(newPos, isSmooth);
            }

            if (isSetNewPos)
                _ScrollInfo.nPos = newPos;
            if (stop) Stop();
        }

        #region Scoll Manager
        protected virtual bool OnScroll(int newPos, bool isSmooth)
        {
            if (_ScrollingFunc != null)
                return _ScrollingFunc(this, newPos, isSmooth);
            return true;
        }

        private const uint SW_SCROLLCHILDREN = 0x0001;
        private const uint SW_INVALIDATE = 0x0002;

        private bool Scrolling(FlipNumPosition sender, int newPos, bool isSmooth)
        {
            int deltaX = 0, dleatY = 0;            
            // Computed from the nPos that is still unchanged. Moving forward gives a negative dy,
            // which shifts the contents up.
            dleatY = _ScrollInfo.nPos - newPos;

            Native.ScrollWindowEx(ParentHandle, deltaX, dleatY, SW_SCROLLCHILDREN | SW_INVALIDATE);
            return true;
        }
        #endregion

        #region IDisposable 멤버

        /// <summary>
        /// 소멸자: 객체가 Finalizer Queue에 들어갈 때 불림
        /// </summary>
        ~FlipNumPosition()
        {
            Dispose(false);  // false가 인수로 전달되는 시점은 Finalizer Thread가에 의해 호출될 경우임
        }

        /// <summary>
        /// 리소스 해제를 처리하는 메서드
        /// </summary>
        /// <param name="disposing">명시적으로 호출되었는지 -
        /// Dispose()에서 호출된 것과 소멸자에서 호출된 것을 구분하기 위한 플래그 </param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs on both the finalizer and the explicit path. The timer, a managed object, is
            // released only when disposing is true.
            ParentHandle = IntPtr.Zero;
            _ScrollingFunc = null;
            if (disposing)   // Dispose()에서 호출된 것이라면 관리 리소스(타이머)를 해제한다.
            {
                if (_AnimatorTimer != null)
                {
                    _AnimatorTimer.Enabled = false;
                    _AnimatorTimer.Dispose();
                    _AnimatorTimer = null;
                }
            }
        }

        /// <summary>
        ///  외부에서 리소스 해제를 요청하는 메서드
        /// </summary>
        public void Dispose()
        {
            Dispose(true);  // true를 인수로 전달
            // The finalizer has nothing left to do once the timer has been released here.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

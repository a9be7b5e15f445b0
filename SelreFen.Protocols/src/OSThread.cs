using System;
using System.Threading;
using System.Windows.Forms;

namespace SelreFen.Protocols
{
    class OSThread
    {
        /// <summary>
        /// On a foreground thread, the wait pumps Windows Forms messages every 10 ms so the UI
        /// stays responsive; the delay can run over by one slice plus the time spent in DoEvents.
        /// </summary>
        public static void Sleep(int milliSeconds)
        {
            if (Thread.CurrentThread.IsBackground) Thread.Sleep(milliSeconds);
            else
            {
                // MFC 어플에서는 슬립을 할 경우 프로그램 전부가 멈추기 때문에 내 자신의 스레드만 멈추도록 컨트롤해줌.
                int millisecond = Environment.TickCount;
                while (true)
                {
                    Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                    // Tick subtraction stays correct across Environment.TickCount wraparound,
                    // because the int difference wraps as well.
                    int subtick = Environment.TickCount - millisecond;
                    if (subtick >= milliSeconds) break;
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Components.PopupForms
{
    /// <summary>
    /// Shows the message, splashing and exception popups on a thread of their own (WorkingThread,
    /// with its own message loop), so a popup answers taps even while the caller's thread waits for
    /// it. Every popup has a Guid; the blocking ShowMessagePopup waits until the popup has a Result,
    /// the others stay until they are answered, time out or are closed by their Guid.
    /// </summary>
    public static class GlobalPopupManager
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<Guid, ucForm> _popups = new Dictionary<Guid, ucForm>();
        /// <summary>Popups whose Result a ShowMessagePopup caller is waiting for.</summary>
        private static readonly List<Guid> _awaited = new List<Guid>();
        private static Control _invoker;
        private static System.Windows.Forms.Timer _resultTimer;

        /// <summary>
        /// Set once the working thread runs its message loop.
        /// </summary>
        public static readonly ManualResetEvent InitializedEvent = new ManualResetEvent(false);

        /// <summary>
        /// The thread the popups live on; null before Start.
        /// </summary>
        public static Thread WorkingThread { get; private set; }

        /// <summary>
        /// True while no popup is open.
        /// </summary>
        public static bool NoPopup
        {
            get
            {
                lock (_lock) return _popups.Count == 0;
            }
        }

        /// <summary>
        /// Starts the working thread; a second call does nothing.
        /// </summary>
        public static void Start()
        {
            lock (_lock)
            {
                if (WorkingThread != null && WorkingThread.IsAlive)
                    return;
                InitializedEvent.Reset();
                WorkingThread = new Thread(Run);
                WorkingThread.Name = "GlobalPopupManager";
                WorkingThread.IsBackground = true;
                WorkingThread.SetApartmentState(ApartmentState.STA);
                WorkingThread.Start();
            }
        }

        /// <summary>
        /// Closes every popup and ends the working thread.
        /// </summary>
        public static void Stop()
        {
            Thread thread = WorkingThread;
            if (thread == null || !thread.IsAlive)
                return;
            Invoke(delegate
            {
                _resultTimer.Enabled = false;
                List<ucForm> open;
                lock (_lock) open = new List<ucForm>(_popups.Values);
                foreach (ucForm form in open)
                    form.Close();
                Application.ExitThread();
            });
            thread.Join(2000);
        }

        private static void Run()
        {
            _invoker = new Control();
            _invoker.CreateControl();
            IntPtr handle = _invoker.Handle;
            _resultTimer = new System.Windows.Forms.Timer();
            _resultTimer.Interval = 100;
            _resultTimer.Tick += new EventHandler(resultTimer_Tick);
            _resultTimer.Enabled = true;
            InitializedEvent.Set();
            // Mono's X11 driver adds an expose of any thread's window on whichever GUI thread reads the
            // X events, unlocked: one read here while the window's own thread paints can throw out of the
            // loop (Hwnd.AddInvalidArea). A popup's own exceptions never leave it, so the loop goes on.
            while (true)
            {
                try { Application.Run(); break; }
                catch (Exception) { }
            }
            _resultTimer.Dispose();
            _invoker.Dispose();
            _invoker = null;
            lock (_lock)
            {
                _popups.Clear();
                _awaited.Clear();
            }
        }

        private static void EnsureStarted()
        {
            Start();
            InitializedEvent.WaitOne(5000, false);
        }

        private static void Invoke(ThreadStart code)
        {
            EnsureStarted();
            if (_invoker.InvokeRequired)
                _invoker.Invoke(code);
            else
                code();
        }

        /// <summary>
        /// Closes the answered popups that nobody waits for (splashing and updated messages).
        /// </summary>
        private static void resultTimer_Tick(object sender, EventArgs e)
        {
            List<KeyValuePair<Guid, ucForm>> answered = new List<KeyValuePair<Guid, ucForm>>();
            lock (_lock)
            {
                foreach (KeyValuePair<Guid, ucForm> pair in _popups)
                {
                    IMessagePopup box = pair.Value as IMessagePopup;
                    if (box != null && box.Result != DialogResult.None && !_awaited.Contains(pair.Key))
                        answered.Add(pair);
                }
            }
            foreach (KeyValuePair<Guid, ucForm> pair in answered)
                CloseOnWorker(pair.Key, pair.Value);
        }

        /// <summary>
        /// Runs on the working thread: closes the popup if it still stands under its Guid.
        /// </summary>
        private static void CloseOnWorker(Guid id, ucForm form)
        {
            lock (_lock)
            {
                ucForm current;
                if (_popups.TryGetValue(id, out current) && current == form)
                    _popups.Remove(id);
            }
            if (!form.IsDisposed)
            {
                form.Close();
                form.Dispose();
            }
        }

        /// <summary>
        /// Runs on the working thread: shows form under id, closing what stood there before.
        /// </summary>
        private static void ShowOnWorker(Guid id, ucForm form)
        {
            ucForm old;
            lock (_lock)
            {
                _popups.TryGetValue(id, out old);
                _popups[id] = form;
            }
            if (old != null && !old.IsDisposed)
            {
                old.Close();
                old.Dispose();
            }
            form.FormClosed += delegate
            {
                lock (_lock)
                {
                    ucForm current;
                    if (_popups.TryGetValue(id, out current) && current == form)
                        _popups.Remove(id);
                }
            };
            form.TopMost = true;
            form.Show();
        }

        private static void ShowMessage(Guid id, string text, string title, MessageBoxButtons buttons,
            MessageBoxIcon icon, int timeout, bool timeLabelVisible)
        {
            Invoke(delegate
            {
                ShowOnWorker(id, new IMessagePopup(text, title, buttons, icon, timeout, timeLabelVisible));
            });
        }

        public static DialogResult ShowMessagePopup(string text, string title)
        {
            return ShowMessagePopup(Guid.NewGuid(), text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowMessagePopup(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessagePopup(Guid.NewGuid(), text, title, buttons, icon);
        }

        /// <summary>
        /// timeout in ms; when it elapses the popup answers Cancel (No for YesNo, OK for OK).
        /// </summary>
        public static DialogResult ShowMessagePopup(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon, int timeout)
        {
            return WaitForResult(Guid.NewGuid(), text, title, buttons, icon, timeout);
        }

        /// <summary>
        /// Shows the popup under id and waits for its answer. Closing it by id meanwhile
        /// (CreateOrUpdateMessagePopup with show false) returns DialogResult.None.
        /// </summary>
        public static DialogResult ShowMessagePopup(Guid id, string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return WaitForResult(id, text, title, buttons, icon, 0);
        }

        private static DialogResult WaitForResult(Guid id, string text, string title, MessageBoxButtons buttons,
            MessageBoxIcon icon, int timeout)
        {
            IMessagePopup box = null;
            lock (_lock)
                if (!_awaited.Contains(id)) _awaited.Add(id);
            try
            {
                Invoke(delegate
                {
                    box = new IMessagePopup(text, title, buttons, icon, timeout, false);
                    ShowOnWorker(id, box);
                });
                bool onWorker = Thread.CurrentThread == WorkingThread;
                while (box.Result == DialogResult.None)
                {
                    lock (_lock)
                    {
                        ucForm current;
                        if (!_popups.TryGetValue(id, out current) || current != box)
                            break;
                    }
                    if (onWorker)
                        Application.DoEvents();
                    Thread.Sleep(20);
                }
                Invoke(delegate { CloseOnWorker(id, box); });
                return box.Result;
            }
            finally
            {
                lock (_lock)
                    _awaited.Remove(id);
            }
        }

        /// <summary>
        /// Shows a popup that stays until CloseSplashingPopup with the returned Guid.
        /// </summary>
        public static Guid ShowSplashingPopup(string text, string title)
        {
            return ShowSplashingPopup(Guid.NewGuid(), text, title);
        }

        public static Guid ShowSplashingPopup(Guid id, string text, string title)
        {
            ShowMessage(id, text, title, MessageBoxButtons.OK, MessageBoxIcon.Information, 0, false);
            return id;
        }

        public static void CloseSplashingPopup(Guid id)
        {
            ClosePopup(id);
        }

        /// <summary>
        /// show: opens the popup under id, or updates its text and title when it is open already.
        /// Not show: closes it. timeout in ms, 0 or less for none.
        /// </summary>
        public static void CreateOrUpdateMessagePopup(Guid id, bool show, string text, string title,
            MessageBoxButtons buttons, MessageBoxIcon icon, int timeout, bool timeLabelVisible)
        {
            if (!show)
            {
                ClosePopup(id);
                return;
            }
            Invoke(delegate
            {
                ucForm current;
                lock (_lock) _popups.TryGetValue(id, out current);
                IMessagePopup box = current as IMessagePopup;
                if (box != null && !box.IsDisposed)
                    IMessagePopup.Update(box, text, title);
                else
                    ShowOnWorker(id, new IMessagePopup(text, title, buttons, icon, timeout, timeLabelVisible));
            });
        }

        /// <summary>
        /// Shows an error popup; it closes on OK or when it loses activation.
        /// </summary>
        public static void ShowExceptionPopup(string message, string title)
        {
            Invoke(delegate
            {
                ShowOnWorker(Guid.NewGuid(), new IExceptionPopup(message, string.Empty, title, 0));
            });
        }

        private static void ClosePopup(Guid id)
        {
            if (WorkingThread == null || !WorkingThread.IsAlive)
                return;
            ucForm closed;
            lock (_lock) _popups.TryGetValue(id, out closed);
            if (closed == null)
                return;
            // On CE the popup's show and close hand the activation over at once, and the caller's forms have
            // theirs before the close returns. Through the window manager (an X display's) it comes later: a
            // form that the caller shows next would be taken for closed by the late activation of the form
            // beneath (ucModalessForm.OnActivated). So with a window manager (a form is active), a UI thread
            // closes an active popup, waits until another form is active and handles that activation first.
            bool takesActivation = Thread.CurrentThread != WorkingThread && Application.MessageLoop && Form.ActiveForm != null;
            for (int i = 0; takesActivation && i < 50 && Form.ActiveForm != closed; i++)
                Thread.Sleep(10);
            Invoke(delegate { CloseOnWorker(id, closed); });
            for (int i = 0; takesActivation && i < 50 && Form.ActiveForm == null; i++)
                Thread.Sleep(10);
            for (int i = 0; takesActivation && i < 3; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// How taps and activation pass between the forms and their threads, on the test run's X display
    /// with the window manager stand-in, as on the device.
    /// </summary>
    public class FormActivationTests
    {
        static void Xdotool(string arguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
                xdotool.WaitForExit();
        }

        internal static void Pump(int ms, Func<bool> done)
        {
            for (int i = 0; i < ms / 20 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        internal static Process StartWindowManager()
        {
            string standIns = Path.Combine(Path.GetDirectoryName(typeof(FormActivationTests).Assembly.Location), "../../out/DeviceStandIns.exe");
            Process manager = Process.Start(new ProcessStartInfo("mono", "\"" + standIns + "\" WindowManager") { UseShellExecute = false });
            Thread.Sleep(1000);
            return manager;
        }

        [Fact]
        public void QuestionAskedFromATapTakesTheNextTap()
        {
            GlobalPopupManager.Start();
            Assert.True(GlobalPopupManager.InitializedEvent.WaitOne(5000, false));
            ucButton button = new ucButton();
            button.Size = new Size(200, 60);
            DialogResult answer = DialogResult.None;
            // Unanswered, the question says No after 10 s.
            button.Tapped += (s, e) => answer = GlobalPopupManager.ShowMessagePopup("Install?", "Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question, 10000);
            Thread user = new Thread(() =>
            {
                IMessagePopup popup = null;
                for (int i = 0; i < 250 && popup == null; i++)
                {
                    Thread.Sleep(20);
                    lock (Application.OpenForms)
                        foreach (Form form in Application.OpenForms)
                            if (form is IMessagePopup) popup = (IMessagePopup)form;
                }
                if (popup == null) return;
                Thread.Sleep(500);
                Point yes = (Point)popup.Invoke((Func<Point>)delegate
                {
                    Control ok = (Control)typeof(IMessagePopup).GetField("btnOK", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup);
                    return ok.PointToScreen(new Point(ok.Width / 2, ok.Height / 2));
                });
                Xdotool(string.Format("mousemove {0} {1} click 1", yes.X, yes.Y));
            });
            user.IsBackground = true;
            using (Form form = new Form())
            {
                form.ClientSize = new Size(800, 800);
                form.Controls.Add(button);
                form.Show();
                Pump(500, () => false);
                user.Start();
                Point at = button.PointToScreen(new Point(20, 20));
                Xdotool(string.Format("mousemove {0} {1} click 1", at.X, at.Y));
                Pump(15000, () => answer != DialogResult.None);
            }
            Assert.Equal(DialogResult.Yes, answer);
        }

        /// <summary>
        /// Runs body in a full-screen dialog's own loop (the dialog is handed in), with the window manager
        /// stand-in, then closes the dialog.
        /// </summary>
        internal static void OnScreenWithWindowManager(Action<ucForm> body)
        {
            Process manager = StartWindowManager();
            try
            {
                ucForm screen = new ucForm();
                screen.Shown += delegate { screen.BeginInvoke((MethodInvoker)delegate
                {
                    Pump(1000, () => false);
                    body(screen);
                    screen.DialogResult = DialogResult.Cancel;
                }); };
                screen.ShowDialog();
            }
            finally
            {
                manager.Kill();
            }
        }

        [Fact]
        public void MenuShownOnADialogAfterItsOwnDialogClosedStaysOpen()
        {
            bool open = false;
            // Once the task form's own loop runs: a run's dialog, closed once shown, then the task form's menu.
            OnScreenWithWindowManager(task =>
            {
                ucForm run = new ucForm();
                run.Shown += delegate { run.BeginInvoke((MethodInvoker)delegate { run.DialogResult = DialogResult.OK; }); };
                run.ShowDialog();
                ucModalessForm menu = new ucModalessForm();
                menu.ClientSize = new Size(350, 300);
                menu.Show();
                Pump(1500, () => false);
                open = !menu.IsDisposed && menu.Visible;
                if (open) menu.Close();
            });
            Assert.True(open);
        }

        [Fact]
        public void ClosedSubFormHandsActivationToTheMenuBeneath()
        {
            bool menuActive = false;
            // A menu over a screen, and a sub-form the menu opened.
            OnScreenWithWindowManager(screen =>
            {
                ucModalessForm menu = new ucModalessForm();
                menu.ClientSize = new Size(800, 264);
                menu.Show();
                Pump(1000, () => false);
                ucModalessForm unit = new ucModalessForm();
                unit.ClientSize = new Size(800, 400);
                unit.Show();
                Pump(1000, () => false);
                unit.Close();
                Pump(1000, () => false);
                menuActive = Form.ActiveForm == menu;
                menu.Close();
            });
            Assert.True(menuActive);
        }

        [Fact]
        public void FormActivatedAgainClosesTheTwoFormsOpenedAfterIt()
        {
            Exception error = null;
            ThreadExceptionEventHandler onError = (s, e) => error = e.Exception;
            Application.ThreadException += onError;
            bool closed = false;
            // Three full-screen sub-forms, then the first one taken back to the front.
            try
            {
                OnScreenWithWindowManager(screen =>
                {
                    ucModalessForm[] forms = new ucModalessForm[3];
                    for (int i = 0; i < forms.Length; i++)
                    {
                        forms[i] = new ucModalessForm();
                        forms[i].Show();
                        Pump(1000, () => false);
                    }
                    forms[0].Activate();
                    Pump(1500, () => false);
                    closed = forms[1].IsDisposed && forms[2].IsDisposed && ucModalessFormManager.GetFormCount() == 1;
                    if (!forms[0].IsDisposed) forms[0].Close();
                });
            }
            finally
            {
                Application.ThreadException -= onError;
            }
            Assert.Null(error);
            Assert.True(closed);
        }
    }

    /// <summary>
    /// A splash's activation with the window manager stand-in, in a process of its own: Mono keeps the
    /// window it last took for the active one after the window manager has gone.
    /// </summary>
    public class SplashActivationTests
    {
        [Fact]
        public void FormShownAfterASplashClosesStaysOpen()
        {
            // Started before any form, as the program does.
            GlobalPopupManager.Start();
            Assert.True(GlobalPopupManager.InitializedEvent.WaitOne(5000, false));
            bool open = false;
            // A full-screen sub-form (the re-range choice), then a tap on it: a splash while the device is
            // read, closed, and the number entry shown.
            FormActivationTests.OnScreenWithWindowManager(screen =>
            {
                ucModalessForm select = new ucModalessForm();
                select.ClientSize = new Size(800, 800);
                select.Show();
                FormActivationTests.Pump(1000, () => false);
                GlobalPopupManager.CloseSplashingPopup(GlobalPopupManager.ShowSplashingPopup("Reading", "HART"));
                ucModalessForm entry = new ucModalessForm();
                entry.ClientSize = new Size(800, 800);
                entry.Show();
                FormActivationTests.Pump(1500, () => false);
                open = !entry.IsDisposed && entry.Visible;
                if (open) entry.Close();
                select.Close();
            });
            Assert.True(open);
        }
    }
}

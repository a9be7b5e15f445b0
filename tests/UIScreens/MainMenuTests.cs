/*
 * Taps the main menu's buttons by invoking OnTap through reflection, then steers the modal screens
 * they open. Drive starts a Windows Forms timer on this thread before the tap. While the tap's
 * modal loops run, each tick offers the topmost visible modal form to the current step. It
 * advances only when that step returns true, and after 60 s it cancels whatever is on top. Do runs
 * an action and counts as taken, Later posts work to a form so it runs after the step returns, and
 * Close cancels a form of the expected type and records its name. Each test compares the recorded
 * names with the expected order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.UI.Base;
using VALDENOR.UI.Base.SettingForms;
using VALDENOR.UI.DataLogger;
using VALDENOR.UI.Documenting;
using VALDENOR.UI.QuickTest;
using VALDENOR.UI.Setup;
using VALDENOR.UI.Snapshot;
using VALDENOR.Module.Electricity;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The main menu's own entries (task, data logger, data manager), each driven through the
    /// screens' handlers; the screens a tap opens are modal, so each step acts on the top one.
    /// </summary>
    public class MainMenuTests : IClassFixture<HartModemPort>, IClassFixture<PressureModuleOnCom3>
    {
        /// <summary>
        /// Switches to English strings and enables the data logger before each test.
        /// </summary>
        public MainMenuTests()
        {
            VALDENOR.Resources.StringsManager.SetCurrentLanguage("en-US");
            VALDENORHost.DLEnable = true;
        }

        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
        }

        static void Tap(ucBaseControl control)
        {
            // OnTap is taken from ucBaseControl, so Tap works on any derived control.
            typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new GestureEventArgs(20, 20) });
        }

        static void Later(Form form, Action action)
        {
            // BeginInvoke queues the action on the form's thread, so a step whose action opens
            // another modal screen returns first and the timer tick completes.
            form.BeginInvoke(action);
        }

        /// <summary>
        /// Runs tap; while it runs, each step in turn is handed the top modal screen until it takes
        /// it (returns true). Returns how many steps ran; past 60 s every screen is closed.
        /// </summary>
        static int Drive(Action tap, params Func<Form, bool>[] steps)
        {
            int next = 0;
            DateTime deadline = DateTime.Now.AddSeconds(60);
            // A Windows Forms Timer ticks on this thread, inside the modal message loops that the
            // tap starts.
            Timer driver = new Timer();
            driver.Interval = 100;
            driver.Tick += delegate
            {
                // The last visible modal form in OpenForms is taken as the top screen.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (top == null) return;
                // Past the deadline, each tick cancels the top screen, unwinding the modal stack
                // one screen per tick.
                if (DateTime.Now > deadline) top.DialogResult = DialogResult.Cancel;
                else if (next < steps.Length && steps[next](top)) next++;
            };
            driver.Start();
            try { tap(); }
            finally { driver.Stop(); }
            // Returns the number of steps taken, so a test that expects 5 knows all five steps
            // ran.
            return next;
        }

        static bool Close<T>(Form top, List<string> seen)
        {
            // A form of another type is left alone, so the same step is offered the next top
            // screen on a later tick.
            if (!(top is T)) return false;
            seen.Add(top.GetType().Name);
            top.DialogResult = DialogResult.Cancel;
            return true;
        }

        static ucButton ViewButton<T>(Form manager)
        {
            // The Data Manager's view buttons carry a data manager in Tag; exactly one must be a
            // T, or Single throws.
            return Field<ucButton[]>(manager, "btnViews").Single(b => b.Tag is T);
        }

        [Fact]
        public void EachEntryOpensItsScreen()
        {
            List<string> seen = new List<string>();
            try
            {
                using (MainMenuForm menu = new MainMenuForm())
                {
                    menu.Show();
                    // Each button's screen is closed as soon as it appears, whatever its type, so
                    // seen holds the screen names in tap order.
                    foreach (string button in new[] { "btnTask", "btnDatalog", "btnFiles" })
                        Drive(() => Tap(Field<ucButton>(menu, button)), top => Close<Form>(top, seen));
                }
                // With tasks disabled, the same button opens CategoryForm instead of TaskMgrForm,
                // the fourth expected name.
                VALDENORHost.TASKEnable = false;
                using (MainMenuForm menu = new MainMenuForm())
                {
                    menu.Show();
                    Drive(() => Tap(Field<ucButton>(menu, "btnTask")), top => Close<Form>(top, seen));
                }
            }
            finally
            {
                // Restored in finally so that other tests see tasks enabled.
                VALDENORHost.TASKEnable = true;
            }
            Assert.Equal(new[] { "TaskMgrForm", "LoggerResultsMgrForm", "DataManagerForm", "CategoryForm" }, seen.ToArray());
        }

        [Fact]
        public void RecordingStartedFromTheDataLoggerIsListedAndOpensInTheDataManager()
        {
            Electricity.Entity.Start();
            List<string> seen = new List<string>();
            string saved = null;
            using (MainMenuForm menu = new MainMenuForm())
            {
                menu.Show();
                // The steps run from the results list, set a 1 s run at 500 ms intervals and start
                // it, then tap the menu button while it runs. Once the state is Finished they keep
                // the saved Guid and tap the button again, then close the results list.
                int steps = Drive(() => Tap(Field<ucButton>(menu, "btnDatalog")),
                    top => top is LoggerResultsMgrForm && Do(() => Later(top, () => Call(top, "Execute"))),
                    top => top is LoggerConfigForm && Do(() =>
                    {
                        LoggerConfig config = Field<LoggerConfig>(top, "_config");
                        // 500 ms over 1 s gives about two samples, so the run finishes well within
                        // Drive's 60 s.
                        config.IntervalMilliSeconds = 500;
                        config.TotalSeconds = 1;
                        Later(top, () => Tap(Field<ucButton>(top, "btnStart")));
                    }),
                    top => top is LoggerRunningForm && Do(() => Tap(Field<ucIconButton>(top, "btnMenu"))),
                    top => top is LoggerRunningForm && ((LoggerRunningForm)top).RunningState == VALDENOR.Module.Electricity.Scopes.RunningState.Finished
                        && Do(() => { saved = Field<LoggerHeader>(top, "_header").Guid.ToString(); Tap(Field<ucIconButton>(top, "btnMenu")); }),
                    top => top is LoggerResultsMgrForm && Close<LoggerResultsMgrForm>(top, seen));
                Assert.Equal(5, steps);
                Assert.NotNull(saved);
                try
                {
                    steps = Drive(() => Tap(Field<ucButton>(menu, "btnFiles")),
                        top => top is DataManagerForm && Do(() => Later(top, () => Tap(ViewButton<DataLoggerDataMgr>(top)))),
                        top => top is LoggerResultsMgrForm && Do(() =>
                        {
                            // The saved file is found by a name starting with the header's Guid;
                            // Single fails unless it is listed exactly once.
                            FileInfo listed = Field<List<FileInfo>>(top, "_fileInfos").Single(f => f.Name.StartsWith(saved));
                            Later(top, () => Call(top, "item_Click", listed));
                        }),
                        top => Close<ResultInfoForm>(top, seen),
                        top => Close<LoggerResultsMgrForm>(top, seen),
                        top => Close<DataManagerForm>(top, seen));
                    // All five steps must have run, down to closing the Data Manager.
                    Assert.Equal(5, steps);
                }
                finally
                {
                    // Deletes the recording even when browsing it fails.
                    new DataLoggerDataMgr().DeleteResult(saved);
                }
            }
            Assert.Equal(new[] { "LoggerResultsMgrForm", "ResultInfoForm", "LoggerResultsMgrForm", "DataManagerForm" }, seen.ToArray());
        }

        [Fact]
        public void SnapshotTakenFromTheControlCentreIsListedAndOpensInTheDataManager()
        {
            Directory.CreateDirectory(FilePath.Snapshots);
            // The files already present are kept so the snapshot taken now can be told apart from
            // them.
            string[] before = Directory.GetFiles(FilePath.Snapshots);
            List<string> seen = new List<string>();
            using (MainMenuForm menu = new MainMenuForm())
            {
                menu.Show();
                using (ControlCenterForm center = new ControlCenterForm(menu))
                {
                    center.Show();
                    // The control centre is shown without a modal loop, so its button is tapped
                    // directly rather than through Drive.
                    Tap(Field<ucButton>(center, "btnSnapshot"));
                }
                // Single requires exactly one new file in the snapshot folder.
                string taken = Directory.GetFiles(FilePath.Snapshots).Except(before).Single();
                try
                {
                    int steps = Drive(() => Tap(Field<ucButton>(menu, "btnFiles")),
                        top => top is DataManagerForm && Do(() => Later(top, () => Tap(ViewButton<SnapshotDataManager>(top)))),
                        top => top is SnapshotMgrForm && Do(() =>
                        {
                            // The listed file is matched by FullName, so both sides are compared
                            // as full paths.
                            FileInfo listed = Field<List<FileInfo>>(top, "_fileInfos").Single(f => f.FullName == new FileInfo(taken).FullName);
                            Later(top, () => Call(top, "item_Click", listed));
                        }),
                        top => Close<SnapshotDetailForm>(top, seen),
                        top => Close<SnapshotMgrForm>(top, seen),
                        top => Close<DataManagerForm>(top, seen));
                    Assert.Equal(5, steps);
                }
                finally
                {
                    File.Delete(taken);
                }
            }
            Assert.Equal(new[] { "SnapshotDetailForm", "SnapshotMgrForm", "DataManagerForm" }, seen.ToArray());
        }

        /// <summary>
        /// Lets a step run an action inside an &amp;&amp; chain and still return true, so Drive
        /// counts the step as taken.
        /// </summary>
        static bool Do(Action action)
        {
            action();
            return true;
        }
    }
}

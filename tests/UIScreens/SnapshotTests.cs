/*
 * Tests snapshots without their usual hosts. The first test builds a MainForm without running its
 * constructor and calls its private timer handler by reflection. Each hold runs a number of
 * pressed polls and then one released poll. The test compares the snapshot folder before and
 * after. The second test takes a snapshot while the manager form is open, checks the private list
 * and SnapshotDataManager, and catches UI-thread exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.UI;
using VALDENOR.UI.Snapshot;
using Xunit;

namespace VALDENOR.Tests
{
    public class SnapshotTests
    {
        [Fact]
        public void ShortPressAfterAHeldPowerButtonTakesASnapshot()
        {
            // The main form's power button poll, every 200 ms as its timer runs it (it uses no other form state).
            object main = FormatterServices.GetUninitializedObject(typeof(MainForm));
            // Called with a null sender and EventArgs.Empty, as the timer's event would pass.
            MethodInfo tick = typeof(MainForm).GetMethod("shotTimer_Tick", BindingFlags.Instance | BindingFlags.NonPublic);
            Action<int> hold = polls => {
                // The board stand-in holds the power button while the file PowerButton exists.
                File.WriteAllText("PowerButton", "");
                try { for (int i = 0; i < polls; i++) tick.Invoke(main, new object[] { null, EventArgs.Empty }); }
                finally { File.Delete("PowerButton"); }
                tick.Invoke(main, new object[] { null, EventArgs.Empty });
            };
            Gpios.Initialize();
            Directory.CreateDirectory(FilePath.Snapshots);
            // Six pressed polls are a long hold of about 1.2 s; whatever it leaves in the folder
            // is counted into before.
            hold(6);
            List<string> before = new List<string>(Directory.GetFiles(FilePath.Snapshots));
            // Two pressed polls, about 0.4 s, are the short press that must add the file.
            hold(2);
            List<string> taken = new List<string>(Directory.GetFiles(FilePath.Snapshots));
            // Leaves only paths absent before; Single then demands exactly one new snapshot.
            taken.RemoveAll(before.Contains);
            Assert.Single(taken);
            File.Delete(taken[0]);
        }

        [Fact]
        public void SnapshotTakenWhileTheManagerIsOpenIsListedAndDrawn()
        {
            Directory.CreateDirectory(FilePath.Snapshots);
            // For example, with 3 files already present, both counts below must be 4.
            int before = Directory.GetFiles(FilePath.Snapshots).Length;
            Exception drawError = null;
            // Exceptions from the form's UI-thread handlers, such as painting, are recorded here
            // instead of escaping the message loop.
            ThreadExceptionEventHandler onError = (s, e) => drawError = e.Exception;
            Application.ThreadException += onError;
            try
            {
                using (SnapshotMgrForm form = new SnapshotMgrForm())
                {
                    form.Show();
                    VALDENOR.Core.Snapshot.Entity.CopyScreen();
                    Application.DoEvents();
                    // Refresh repaints synchronously, so a drawing error is raised before the
                    // assertions.
                    form.Refresh();

                    List<FileInfo> listed = (List<FileInfo>)typeof(SnapshotMgrForm)
                        .GetField("_fileInfos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    Assert.Equal(before + 1, listed.Count);
                    Assert.Equal(before + 1, new SnapshotDataManager().GetResultCount());
                    // The list draws each snapshot's name and time from its file name.
                    Assert.Null(drawError);
                    File.Delete(listed[0].FullName);
                }
            }
            finally
            {
                // Detached even on failure, so the handler does not catch exceptions from other
                // tests.
                Application.ThreadException -= onError;
            }
        }
    }
}

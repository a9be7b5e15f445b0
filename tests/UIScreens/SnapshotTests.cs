using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.UI.Snapshot;
using Xunit;

namespace VALDENOR.Tests
{
    public class SnapshotTests
    {
        [Fact]
        public void SnapshotTakenWhileTheManagerIsOpenIsListedAndDrawn()
        {
            Directory.CreateDirectory(FilePath.Snapshots);
            int before = Directory.GetFiles(FilePath.Snapshots).Length;
            Exception drawError = null;
            ThreadExceptionEventHandler onError = (s, e) => drawError = e.Exception;
            Application.ThreadException += onError;
            try
            {
                using (SnapshotMgrForm form = new SnapshotMgrForm())
                {
                    form.Show();
                    VALDENOR.Core.Snapshot.Entity.CopyScreen();
                    Application.DoEvents();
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
                Application.ThreadException -= onError;
            }
        }
    }
}

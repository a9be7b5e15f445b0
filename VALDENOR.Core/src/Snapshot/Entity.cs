/*
 * Captures the primary screen to a PNG under the snapshots folder and reports the outcome through
 * OnSnapshotStateChanged. CopyScreen checks for the SD card, creates the folder if needed, and
 * refuses when the folder already holds Max files; otherwise it saves the bitmap. Any exception
 * becomes MSG_FAILED. The capture runs under a lock, and the event is raised after the lock is
 * released.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace VALDENOR.Core.Snapshot
{
    /// <summary>
    /// 截屏结果：succeed 为 false 时 message 是说明原因的文字资源键。
    /// </summary>
    public delegate void OnSnapshotStateChangedEventHandler(bool succeed, string message);

    /// <summary>
    /// 截屏：整屏存为 FilePath.Snapshots 下的 PNG（名称与时间编入文件名），最多 Max 张；需插有 SD 卡。
    /// </summary>
    public static class Entity
    {
        public const string MSG_NO_SDCARD = "Snapshot_Msg_NoSDCard";
        public const string MSG_FULL = "Snapshot_Msg_Full";
        public const string MSG_FAILED = "Snapshot_Msg_Failed";

        /// <summary>
        /// Serializes captures so that two callers cannot both pass the count check and exceed Max.
        /// </summary>
        private static object syncObj = new object();

        public static event OnSnapshotStateChangedEventHandler OnSnapshotStateChanged;

        /// <summary>
        /// 最多保存的截屏张数。
        /// </summary>
        public static int Max
        {
            get { return 200; }
        }

        public static void CopyScreen()
        {
            bool succeed = false;
            string message = string.Empty;
            lock (syncObj)
            {
                try
                {
                    if (!Directory.Exists(FilePath.SDCard))
                        message = MSG_NO_SDCARD;
                    else
                    {
                        if (!Directory.Exists(FilePath.Snapshots))
                            Directory.CreateDirectory(FilePath.Snapshots);
                        // Counts every file in the folder, not only the PNGs.
                        if (Directory.GetFiles(FilePath.Snapshots).Length >= Max)
                            message = MSG_FULL;
                        else
                        {
                            Rectangle bounds = Screen.PrimaryScreen.Bounds;
                            using (Bitmap bmp = new Bitmap(bounds.Width, bounds.Height))
                            {
                                using (Graphics g = Graphics.FromImage(bmp))
                                    g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                                // 文件名如截屏管理界面所读：名称长度两位、名称、时间文字长度两位、时间文字（'_' 代替 ':'）。
                                string name = "Snapshot";
                                // The time text is always 19 characters, so with the 8-character
                                // name every file starts 08Snapshot19, followed by the time in the
                                // pattern yyyy-MM-dd HH_mm_ss.
                                string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace(':', '_');
                                string fileName = string.Format(@"{0}\{1:00}{2}{3:00}{4}.png", FilePath.Snapshots, name.Length, name, time.Length, time);
                                bmp.Save(fileName, ImageFormat.Png);
                            }
                            succeed = true;
                        }
                    }
                }
                catch
                {
                    message = MSG_FAILED;
                }
            }
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot cause a null invocation. Handlers run on the thread that called
            // CopyScreen.
            OnSnapshotStateChangedEventHandler handler = OnSnapshotStateChanged;
            if (handler != null)
                handler(succeed, message);
        }
    }
}

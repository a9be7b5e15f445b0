using System;
using System.IO;
using System.Text;

namespace SelreFen.IO.Log
{
    /// <summary>
    /// Writes the program's trace lines to log.txt in the log folder (the same folder as
    /// VALDENOR.Core.FilePath.Log: FlashDisk\VALDENOR\userdata\Log under the working folder).
    /// The file stays open between Start and Stop; lines written while stopped are dropped. When
    /// log.txt passes MaxFileSize it becomes log1.txt, log1.txt becomes log2.txt and so on, MaxFiles
    /// files in all, which is the numbering the SCPI trace query reads back (TRACe{n} is log{n-1}.txt).
    /// </summary>
    public static class LogHelper
    {
        private const long MaxFileSize = 512 * 1024;
        private const int MaxFiles = 5;

        private static readonly string LogFolder =
            Path.Combine(Path.Combine(Path.Combine("FlashDisk", "VALDENOR"), "userdata"), "Log");
        private static readonly object locker = new object();
        private static StreamWriter writer = null;

        /// <summary>
        /// True between Start and Stop.
        /// </summary>
        public static bool Run
        {
            get { lock (locker) { return writer != null; } }
        }

        public static void Start()
        {
            lock (locker)
            {
                if (writer != null)
                    return;
                try
                {
                    Directory.CreateDirectory(LogFolder);
                    Open();
                }
                catch (Exception)
                {
                    writer = null;
                }
            }
        }

        public static void Stop()
        {
            lock (locker)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        public static void WriteDebug(Type type, string message)
        {
            Write("DEBUG", type, message);
        }

        public static void WriteInfo(Type type, string message)
        {
            Write("INFO", type, message);
        }

        public static void WriteWarn(Type type, string message)
        {
            Write("WARN", type, message);
        }

        public static void WriteError(Type type, string message)
        {
            Write("ERROR", type, message);
        }

        public static void WriteFatal(Type type, string message)
        {
            Write("FATAL", type, message);
        }

        private static string FileName(int number)
        {
            return Path.Combine(LogFolder, number <= 1 ? "log.txt" : string.Format("log{0}.txt", number - 1));
        }

        private static void Open()
        {
            FileStream fs = new FileStream(FileName(1), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            writer = new StreamWriter(fs, Encoding.UTF8);
            writer.AutoFlush = true;
        }

        private static void Write(string level, Type type, string message)
        {
            lock (locker)
            {
                if (writer == null)
                    return;
                try
                {
                    writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} - {3}", DateTime.Now, level,
                        type != null ? type.FullName : string.Empty, message);
                    if (writer.BaseStream.Length > MaxFileSize)
                        Roll();
                }
                catch (Exception)
                {
                    // A full or removed disk must not stop the program; the line is lost.
                }
            }
        }

        private static void Roll()
        {
            writer.Close();
            writer = null;
            if (File.Exists(FileName(MaxFiles)))
                File.Delete(FileName(MaxFiles));
            for (int n = MaxFiles - 1; n >= 1; n--)
            {
                if (File.Exists(FileName(n)))
                    File.Move(FileName(n), FileName(n + 1));
            }
            Open();
        }
    }
}

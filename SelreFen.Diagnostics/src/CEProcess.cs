using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SelreFen.Diagnostics
{
    /// <summary>
    /// Finds and ends running programs by executable name or path ("explorer.exe",
    /// "\FlashDisk\...\App.exe"). A program matches when its executable file name equals the file
    /// name given, ignoring case and the ".exe" ending; a program run by Mono ("mono App.exe") also
    /// matches by the assembly its command line names.
    /// </summary>
    public static class CEProcess
    {
        public static bool IsRunning(string program)
        {
            IntPtr processId;
            return IsRunning(program, out processId);
        }

        /// <summary>
        /// processId is the id of the first matching program, IntPtr.Zero when none runs.
        /// </summary>
        public static bool IsRunning(string program, out IntPtr processId)
        {
            processId = IntPtr.Zero;
            List<Process> found = Find(program);
            if (found.Count == 0)
                return false;
            processId = new IntPtr(found[0].Id);
            return true;
        }

        /// <summary>
        /// Ends every matching program; false when none runs or one could not be ended.
        /// </summary>
        public static bool Kill(string program)
        {
            List<Process> found = Find(program);
            foreach (Process process in found)
            {
                if (!Kill(new IntPtr(process.Id)))
                    return false;
            }
            return found.Count > 0;
        }

        /// <summary>
        /// Ends the program with this id; true once the end was ordered. It then waits up to 2 s
        /// for the exit, which can't be seen for a program that another parent has not reaped.
        /// </summary>
        public static bool Kill(IntPtr processId)
        {
            Process process;
            try
            {
                process = Process.GetProcessById(processId.ToInt32());
                process.Kill();
            }
            catch
            {
                return false;
            }
            try
            {
                process.WaitForExit(2000);
            }
            catch
            {
            }
            return true;
        }

        private static List<Process> Find(string program)
        {
            string name = BaseName(program);
            List<Process> found = new List<Process>();
            foreach (Process process in Process.GetProcesses())
            {
                if (Matches(process, name))
                    found.Add(process);
                else
                    process.Dispose();
            }
            return found;
        }

        private static bool Matches(Process process, string name)
        {
            try
            {
                if (string.Equals(BaseName(process.ProcessName), name, StringComparison.OrdinalIgnoreCase))
                    return true;
                // Linux shortens process names to 15 characters and shows Mono programs as "mono":
                // the command line gives the full executable, or the assembly after mono's options.
                string cmdline = string.Format("/proc/{0}/cmdline", process.Id);
                if (!File.Exists(cmdline))
                    return false;
                string[] args = File.ReadAllText(cmdline).Split('\0');
                if (string.Equals(BaseName(args[0]), name, StringComparison.OrdinalIgnoreCase))
                    return true;
                if (!BaseName(args[0]).StartsWith("mono", StringComparison.OrdinalIgnoreCase))
                    return false;
                for (int i = 1; i < args.Length; i++)
                {
                    if (!args[i].StartsWith("-"))
                        return string.Equals(BaseName(args[i]), name, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch
            {
                // the program ended while it was looked at
            }
            return false;
        }

        /// <summary>
        /// File name without folders (either slash) and without ".exe".
        /// </summary>
        private static string BaseName(string path)
        {
            string name = path.Substring(Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/')) + 1);
            return name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
        }
    }
}

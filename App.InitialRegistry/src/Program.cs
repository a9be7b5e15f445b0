/*
 * Reads one command-line argument made of semicolon-separated key=value pairs, such as
 * InitialRegistry=TRUE;VID=1234;PID=5678;Reboot=TRUE. It acts on that argument through
 * RegistryHelper in a fixed order: registry setup or launch cancellation first, then the USB
 * VID/PID change followed by a save, then an optional reboot. Keys match case-insensitively, and a
 * missing key yields an empty string, so its step is skipped.
 */
using System;

namespace App.InitialRegistry
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args != null && args.Length > 0 && !string.IsNullOrEmpty(args[0]))
            {
                string cmd = args[0];
                string registryInitString = GetValueFrom(cmd, "InitialRegistry");
                string rebootString = GetValueFrom(cmd, "Reboot");
                string vidString = GetValueFrom(cmd, "VID");
                string pidString = GetValueFrom(cmd, "PID");

                if (null != registryInitString)
                {
                    try
                    {
                        // Only TRUE or FALSE, in any letter case, does anything. An empty or other
                        // value leaves the registry untouched. The catch swallows any helper
                        // exception, so a failure part way through stops the remaining setup steps
                        // without ending the program.
                        if (registryInitString.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                        {
                            RegistryHelper.InitializeAllRegistry();
                        }
                        else if (registryInitString.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                        {
                            RegistryHelper.CancelLanuchExe();
                        }
                    }
                    catch { }
                }

                if (!string.IsNullOrEmpty(vidString) && !string.IsNullOrEmpty(pidString))
                {
                    try
                    {
                        System.Threading.Thread.Sleep(500);
                        // Both numbers are parsed as decimal. For example, 4660 is accepted, but
                        // 0x1234 or anything above 65535 throws, and the catch then skips both the
                        // change and the save.
                        UInt16 vid = UInt16.Parse(vidString);
                        UInt16 pid = UInt16.Parse(pidString);
                        SelreFen.OS.Platform.USBFn.SetVIDPID(vid, pid);
                        RegistryHelper.SaveRegistry();
                    }
                    catch { }
                }

                // Runs last, so the saves above have already been made. It sits outside any try,
                // so an exception from ReBoot ends the program.
                if (rebootString != null && rebootString.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                {
                    System.Threading.Thread.Sleep(2000);
                    RegistryHelper.ReBoot();
                }
            }
        }

        /// <summary>
        /// Returns the trimmed value of the first pair whose trimmed key equals key, ignoring case;
        /// pieces without '=' are skipped. Extra '=' signs stay in the value: "Name= a=b " splits
        /// into ["Name", " a", "b "], which is rejoined as " a=b " and trimmed to "a=b". No match
        /// returns string.Empty, never null.
        /// </summary>
        public static string GetValueFrom(string text, string key)
        {
            string[] lines = text.Split(';');
            foreach (string line in lines)
            {
                string[] temp = line.Split('=');
                if (temp != null && temp.Length >= 2)
                {
                    temp[0] = temp[0].Trim();
                    if (temp[0].Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        return string.Join("=", temp, 1, temp.Length - 1).Trim();
                    }
                }
            }
            return string.Empty;
        }
    }
}

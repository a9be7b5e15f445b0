using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A firmware or software version such as "DPS-EX V00.00.00.10": the updater's iVersion
    /// (App.Updater/src/Version.cs), which parses, compares and prints it.
    /// </summary>
    public class iVersion : App.Updater.iVersion
    {
        public static new iVersion Default = new iVersion("XXX V00.00");

        public iVersion(string text)
            : base(text)
        {
        }
    }
}

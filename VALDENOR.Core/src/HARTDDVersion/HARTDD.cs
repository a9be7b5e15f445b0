using System;
using System.IO;

namespace VALDENOR.Core.HARTDDVersion
{
    /// <summary>
    /// The HART device-description library on the SD card; its version list is the ini file
    /// FilePath.HARTDDVersionProfilePath.
    /// </summary>
    public class HARTDD
    {
        private static HARTDD _Entity = null;

        public static HARTDD Entity
        {
            get
            {
                if (_Entity == null)
                    _Entity = new HARTDD();
                return _Entity;
            }
        }

        /// <summary>
        /// The value of the first "Version=" entry of the version list, in any section; empty when
        /// the file or the entry is missing.
        /// </summary>
        public string Version
        {
            get
            {
                try
                {
                    if (!File.Exists(FilePath.HARTDDVersionProfilePath))
                        return string.Empty;
                    foreach (string line in File.ReadAllLines(FilePath.HARTDDVersionProfilePath))
                    {
                        int pos = line.IndexOf('=');
                        if (pos > 0 && string.Equals(line.Substring(0, pos).Trim(), "Version", StringComparison.OrdinalIgnoreCase))
                            return line.Substring(pos + 1).Trim();
                    }
                }
                catch (Exception)
                {
                }
                return string.Empty;
            }
        }
    }
}

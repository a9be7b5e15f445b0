/*
 * Holds serial-port parameters as static values. The static constructor loads them once from
 * SerialSettings.Config, and each property setter writes its new value back to the same "Serial"
 * section.
 */
using System.IO.Ports;
using SelreFen.IO.Profile;

namespace VALDENOR.Core.Settings.Configs
{
    public class SerialPortSettings
    {
        private const string SECTION = @"Serial";

        private static iProfile _profile = null;
        /// <summary>
        /// Created on first access, which is normally the static constructor's first read.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\SerialSettings.Config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        #region Variables
        /// <summary>
        /// These defaults stay in effect for any value the constructor cannot load.
        /// </summary>
        static int baudRate = 9600;
        static int dataBits = 8;
        static StopBits stopBit = StopBits.One;
        static Parity parity = Parity.None;
        #endregion


        #region Properties

        public static int BaudRate
        {
            get { return baudRate; }
            set
            {
                baudRate = value;
                Profile.SetValue(SECTION, "BaudRate", baudRate);
            }
        }

        public static int DataBits
        {
            get { return dataBits; }
            set
            {
                dataBits = value;
                Profile.SetValue(SECTION, "Databits", dataBits);
            }
        }

        public static StopBits StopBits
        {
            get { return stopBit; }
            set
            {
                stopBit = value;
                // Enums are stored as integers to match the int.Parse and casts used when loading.
                Profile.SetValue(SECTION, "StopBits", (int)stopBit);
            }
        }

        public static Parity Parity
        {
            get { return parity; }
            set
            {
                parity = value;
                Profile.SetValue(SECTION, "Parity", (int)parity);
            }
        }


        #endregion

        static SerialPortSettings()
        {
            try
            {
                // A missing key falls back to the default string passed here, which matches the
                // field's initial value.
                baudRate = int.Parse(Profile.GetValue(SECTION, "BaudRate", "9600"));
                dataBits = int.Parse(Profile.GetValue(SECTION, "Databits", "8"));
                stopBit = (StopBits)int.Parse(Profile.GetValue(SECTION, "StopBits", ((int)StopBits.One).ToString()));
                parity = (Parity)int.Parse(Profile.GetValue(SECTION, "Parity", ((int)Parity.None).ToString()));
            }
            catch { }
        }
    }
}

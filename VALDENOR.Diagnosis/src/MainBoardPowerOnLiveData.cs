/*
 * Holds one snapshot of board status as plain mutable properties: two strings, eleven boolean
 * flags and three float readings. No member reads or changes another, so values can be set in any
 * order and each read returns only what was last written to that property. Nothing checks whether
 * the values agree with each other.
 */
namespace VALDENOR.Diagnosis
{
    /// <summary>
    /// Has no validation and no derived values, so callers must fill every property they later
    /// read.
    /// </summary>
    public class MainBoardPowerOnLiveData
    {
        /// <summary>
        /// Both strings start as null until set, so a reader should expect null when nothing was
        /// written.
        /// </summary>
        private string _wifiSDK;
        private string _bleVersion;
        /// <summary>
        /// Every flag starts false, so a flag that was never set reads the same as one set to
        /// false.
        /// </summary>
        private bool _sdCardExist;//SD卡存在
        private bool _sdCardNormal;//SD卡正常
        private bool _bmp388Exist;//气压传感器存在
        private bool _bmp388CaliExist;//气压传感器校准存在
        private bool _bmp388CaliNormal;//气压传感器校准正常
        private bool _pmOnline;//电量计正常
        private bool _electricCaliMemoryNormal;//电量校准存储正常
        private bool _adInitalNormal;//ADC初始化正常

        /// <summary>
        /// The readings start at 0 until assigned, and 0 cannot be told apart from a measured zero.
        /// </summary>
        private float _voltage_2_55V;
        private float _voltage_N2_55V;
        private float _voltage_USBPower;
        private bool _is5VNormal;
        private bool _is3_3VNormal;
        private bool _is1_2VNormal;

        /// <summary>
        /// Sets nothing, so every field keeps its default value.
        /// </summary>
        public MainBoardPowerOnLiveData()
        {
        }



        /// <summary>
        /// The setter accepts null or empty text without checks.
        /// </summary>
        public string WifiSDK{
            get{
                return _wifiSDK;
            }
            set{
                _wifiSDK = value;
            }
        }


        public string BleVersion
        {
            get
            {
                return _bleVersion;
            }
            set
            {
                _bleVersion = value;
            }
        }
        
        /// <summary>
        /// SdCardExist and SdCardNormal are independent, so SdCardNormal can be true while
        /// SdCardExist is false.
        /// </summary>
        public bool SdCardExist
        {
            get {
                return _sdCardExist;
            }
            set {
                _sdCardExist = value;
            }
        }
        public bool SdCardNormal
        {
            get
            {
                return _sdCardNormal;
            }
            set
            {
                _sdCardNormal = value;
            }
        }
        public bool Bmp388Exist
        {
            get
            {
                return _bmp388Exist;
            }
            set
            {
                _bmp388Exist = value;
            }
        }
        /// <summary>
        /// The two calibration flags and Bmp388Exist are stored separately, and no property derives
        /// one from another.
        /// </summary>
        public bool Bmp388CaliExist
        {
            get
            {
                return _bmp388CaliExist;
            }
            set
            {
                _bmp388CaliExist = value;
            }
        }
        public bool Bmp388CaliNormal
        {
            get
            {
                return _bmp388CaliNormal;
            }
            set
            {
                _bmp388CaliNormal = value;
            }
        }
        public bool PmOnline
        {
            get
            {
                return _pmOnline;
            }
            set
            {
                _pmOnline = value;
            }
        }
        public bool ElectricCaliMemoryNormal
        {
            get
            {
                return _electricCaliMemoryNormal;
            }
            set
            {
                _electricCaliMemoryNormal = value;
            }
        }
        public bool AdInitalNormal
        {
            get
            {
                return _adInitalNormal;
            }
            set
            {
                _adInitalNormal = value;
            }
        }
        /// <summary>
        /// Any float, including a negative value or NaN, is stored unchanged because there is no
        /// range check.
        /// </summary>
        public float Voltage_2_55V
        {
            get {
                return _voltage_2_55V;
            }
            set {
                _voltage_2_55V = value;
            }
        }

        public float Voltage_N2_55V
        {
            get
            {
                return _voltage_N2_55V;
            }
            set
            {
                _voltage_N2_55V = value;
            }
        }

        public float Voltage_USBPower
        {
            get
            {
                return _voltage_USBPower;
            }
            set
            {
                _voltage_USBPower = value;
            }
        }

        /// <summary>
        /// These flags are not computed from the voltage readings above, so a flag and a reading
        /// can disagree.
        /// </summary>
        public bool Is5VNormal
        {
            get
            {
                return _is5VNormal;
            }
            set
            {
                _is5VNormal = value;
            }
        }

        public bool Is3_3VNormal
        {
            get
            {
                return _is3_3VNormal;
            }
            set
            {
                _is3_3VNormal = value;
            }
        }

        /// <summary>
        /// Like the other flags, this reads false until a caller sets it.
        /// </summary>
        public bool Is1_2VNormal
        {
            get
            {
                return _is1_2VNormal;
            }
            set
            {
                _is1_2VNormal = value;
            }
        }


    }
}

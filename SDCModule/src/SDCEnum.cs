using System.Linq;

namespace SDCModule
{
    public enum ChartType
    {
        cT_Undefined,
        cT_Gauge,
        cT_Horiz,
        cT_Scope,
        cT_Strip,
        cT_Sweep,
        cT_Vert,
        cT_UNKNOWN,
    };

    public enum LineType
    {
        lT_Undefined,
        lT_Data,
        lT_LowLow,
        lT_Low,
        lT_High,
        lT_HighHigh,
        lT_Trans,
        lT_Unknown,     //reserved
        /// <summary>
        /// lT_Data1 is pinned to 11, so 8 to 10 have no name. These values cross to the native
        /// library as integers, so existing members must keep their numbers.
        /// </summary>
        lT_Data1 = 11,
        lT_Data2,
        lT_Data3,
        lT_Data4,
        lT_Data5,
        lT_Data6,
        lT_Data7,
        lT_Data8,
        lT_Data9,//reserved
        lT_END//reserved
    };

    public enum GridLineOrScrollbar
    {
        GLV_NONE,
        GLV_HORZ,
        GLV_VERT,
        GLV_BOTH,//reserved
    };

    public enum GridOrient
    {
        /// <summary>
        /// gd_Unknown is 0, which is the value a fresh GridOrient holds before SDChCgridGetOrient
        /// fills it through ref.
        /// </summary>
        gd_Unknown,
        gd_Vertical,
        gd_Horizontal
    }

    public enum COMBO_BOX_TYPE
    {
        UNKNOWN_COMBO_BOX_TYPE,
        /** The combo box is a list for selecting various available options */
        COMBO_BOX_TYPE_SINGLE_SELECT,

        /** The combo box is a list for selecting multiple various available options                 
         * When ComboBoxType is MULTI_SELECT, ComboBoxGetSelect TAG can return more than one Selection  
         * When ComboBoxType is MULTI_SELECT, ComboBoxSetSelect TAG can select(true) more than one Selection  */
        COMBO_BOX_TYPE_MULTI_SELECT
    };

    public enum EDIT_BOX_TYPE
    {
        UNKNOWN_EDIT_BOX_TYPE,
        /** The edit box will be used to collect integer from the user */
        EDIT_BOX_TYPE_INTEGER,

        /** The edit box will be used to collect floating point data from the user */
        EDIT_BOX_TYPE_FLOAT,

        /** The edit box will be used to collect string data from the user. */
        EDIT_BOX_TYPE_STRING,

        /** The edit box will be used to collect string data from the user.
         *  The characters typed into the box should not be visible on the display
         */
        EDIT_BOX_TYPE_PASSWORD,

        /** The edit box will be used to collect the time */
        EDIT_BOX_TYPE_TIME,

        /** The edit box will be used to collect the date */
        EDIT_BOX_TYPE_DATE
    };

    public enum DeviceStatus
    {
        ds_OffLine,
        ds_OnLine,
        ds_OffIniting,
        ds_OnIniting,
        ds_Closing
    };

    public enum DRAWMODES
    {
        /// <summary>
        /// Each member is a single bit, so members combine with OR. For example, DM_CENTERVERT |
        /// DM_CENTERHORZ gives 0x30.
        /// </summary>
        DM_DEFAULT = 0x00000000,
        DM_STRETCH2FITVERT = 0x00000001,
        DM_STRETCH2FITHORZ = 0x00000002,
        DM_STRETCH2FITASPECT = 0x00000004,
        DM_CENTERVERT = 0x00000010,
        DM_CENTERHORZ = 0x00000020
    };

    public struct EnumData
    {
        public uint EnumValue;
        public string DescriptionString;
        public string HelpString;
    }
}

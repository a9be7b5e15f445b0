using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace SDCModule
{
    /// <summary>
    /// Values follow declaration order from zero: SUCCESS is 0, FAILURE 1, VIRTUALCALLERR 2.
    /// Callbacks return these across the native boundary, so inserting a member shifts the later
    /// codes.
    /// </summary>
    public enum RETURNCODE
    {
        SUCCESS,
        FAILURE,
        VIRTUALCALLERR
    }

    /// <summary>
    /// Field order and layout must match the native structure this is marshalled to; each field is
    /// an opaque native pointer that managed code only passes back, never dereferences.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SDCDLL
    {
        public IntPtr DeviceManager;
        public IntPtr CurrentDevice;
        public IntPtr CommunicationSupport;
        public IntPtr MethodSupport;
        public IntPtr CmdDispatcher;
    };

    /// <summary>
    /// Holds the same three native pointers, in the same order, that
    /// ConstructMethodMenuSyncEventHandler and ShowMethodsDataSyncEventHandler receive.
    /// </summary>
    public struct MethodInfo
    {
        public IntPtr CurrentMethodCall;
        public IntPtr ShowData;
        public IntPtr UserInputData;
    };

    #region Variable structure
    #region C++ class corresponding structure
    public struct PointValue
    {
        public double XValue;
        public double YValue;
    };

    public enum WaveformType
    {
        wT_Undefined,       // print nothing - not defined in this context
        wT_Y_Time,          // print the waveform's Y/Time values
        wT_Y_X,             // print the waveform's Y/X values
        wT_Horiz,           // print horizontal lines
        wT_Vert,            // print vertical lines
        wT_Unknown,         // print unknown waveform types
    };

    /// <summary>
    /// Every field shares offset zero, so writing one overwrites the others; only the member
    /// selected by the accompanying ValueVarientType is meaningful. The struct is eight bytes, the
    /// size of the double and Int64 members.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ValueUnion
    {
        /// <summary>
        /// Boolean defaults to a four-byte Win32 BOOL when marshalled, so any nonzero int at this
        /// offset reads back as true.
        /// </summary>
        [FieldOffset(0)]
        public Boolean IsTrue;
        [FieldOffset(0)]
        public expressionElementType OperationCode;
        [FieldOffset(0)]
        public int ConstInt;
        [FieldOffset(0)]
        public double ConstFloat;
        [FieldOffset(0)]
        public int DependencyFlagIndex;
        [FieldOffset(0)]
        public uint VariableSymbolID;
        [FieldOffset(0)]
        public Int64 LongLongValue;
    };

    /// <summary>
    /// The numeric values are shared with native code and fixed explicitly, so reordering members
    /// here does not change them; adding or renumbering one must match the native side.
    /// </summary>
    public enum expressionElementType
    {
        eeT_Unknown = 0,        // used to identify the end of the list of valid values
        eet_NOT = 1,                        // The optimizer counts on this being first
        eet_NEG = 2,
        eet_BNEG = 3, // Don't reorder this or next 3 without consulting opt.h
        eet_ADD = 4,
        eet_SUB = 5,
        eet_MUL = 6,
        eet_DIV = 7,
        eet_MOD = 8,
        eet_LSHIFT = 9,
        eet_RSHIFT = 10,
        eet_AND = 11,
        eet_OR = 12,
        eet_XOR = 13,
        eet_LAND = 14,
        eet_LOR = 15,
        eet_LT = 16,
        eet_GT = 17,
        eet_LE = 18,
        eet_GE = 19,
        eet_EQ = 20,
        eet_NEQ = 21, // Don't reorder without consulting opt.h
        eet_INTCST = 22,
        eet_FPCST = 23,
        eet_VARID = 24,
        eet_MAXVAL = 25,                    // opt_trim
        eet_MINVAL = 26,
        eet_VARREF = 27,
        eet_MAXREF = 28,
        eet_MINREF = 29,
        eet_BLOCK = 30,
        eet_BLOCKID = 31,
        eet_BLOCKREF = 32,
        eet_STRCONST = 33,
        eet_SYSENUM = 34,
        eet_COUNTREF = 35,
        eet_CAPACITYREF = 36,
        eet_FIRSTREF = 37,
        eet_LASTREF = 38,
        eet_DFLT_VALREF = 39,
        eet_VIEW_MINREF = 40,   // for EDD 8 dynamic limits
        eet_VIEW_MAXREF = 41,    // for EDD 8 dynamic limits
        /// <summary>
        /// Negative on purpose, so it cannot collide with eeT_Unknown at zero or any valid operator
        /// code.
        /// </summary>
        eet_INVALID = -1
    };


    public enum editorDisplayInstruction
    {
        eDI_OUT_OF_BOUNDS = 0,      // Exceeded max/min
        eDI_EDIT,     // Allow editting chars
        eDI_READ_ONLY,        // show edittable var as read only
        eDI_DISPLAY_ONLY,     // Fixed value...like a comment.
        eDI_ERROR             // User needs to do something...like select an option
    };

    public enum instanceDataState
    {
    IDS_UNINITIALIZED = 0,     // used to identify bad instance data
    IDS_CACHED,                         // The data has been successfully read, and is ready to go
    IDS_STALE,             // The data has been read too long ago, and needs refreshing
    IDS_PENDING,             // We requested a refresh but haven't gotten it yet.
    IDS_INVALID,             // We've been unable to get the data, is it still there?
    IDS_NEEDS_WRITE         // We've written the data and need to update HART
    };

    /// <summary>
    /// Tells which member of ValueUnion holds the value. isString and isWideString hold a native
    /// pointer that the union itself has no member for.
    /// </summary>
    public enum ValueVarientType 
    {
        invalid,                                       // used when there is no value, or the value is bogus
        isBool,             // we can determine state is a single logical operator
        isOpcode,           // we can determine state is a single opcode, not requiring any operand - like "True" - four states.
        isIntConst,         // This is an integer constant and doesn't require additional device info
        isFloatConst,       // This is a floating point constant and doesn't require additional device info
        isDepIndex,         // This is an index to an external definition of a dependency.
        isSymID,            // The value references a dependency to a VariableType symbol
        isVeryLong,         // This is a 64bit integer value (exceeds 32bit integers)
        isString,           // The Value is a UTF8/ascii/C char* formatted string pointer
        isWideString        // The Value is a unicode/wchar_t string pointer
    };
    #endregion

    #region Class realization structure
    #endregion
    #endregion

    #region Operation structure

    #region C++ class corresponding structure
    /// <summary>
    /// The signature takes one pointer and returns a 32-bit exit code, so it can be handed to
    /// native code as a thread start routine.
    /// </summary>
    public delegate UInt32 ThreadProc(IntPtr lpParameter);
    public delegate void NotifyUIUpdateAsyncEventHandler(UInt32 messageID, UInt32 changedItem);
    public delegate void SystemSleepEventHandler(int sleepTimeInMS);

    /// <summary>
    /// Passed as the second argument of SDCModuleStartFailedEventHandler to say why the operating
    /// thread could not be obtained.
    /// </summary>
    public enum OperatingSDCModuleThreadResult
    {
        GetOperatingThreadSuccess = 0,
        WaitTimeOut = 1,
        InValidEventHandle = 2,
    };
    #endregion
    
    #region Class realization
    public enum SDCModuleOperatingState 
    {
        StartingUp = 0,
        Started = 1,
        Online = 2,
        Closing = 3,
        Closed = 4
    };

    public delegate void SDCModuleStartFailedEventHandler(UInt32 errorCode, OperatingSDCModuleThreadResult threadErrorCode);
    public delegate void SDCModuleReadyEventHandler();
    /// <summary>
    /// isUserCancel is passed by reference so the handler can ask to cancel the running operation.
    /// </summary>
    public delegate void SDCModuleOperatingInfoEventHandler(UInt32 errorCode, UInt32 warningCode, UInt32 progress, ref bool isUserCancel , SDCModuleOperatingState state);

    #endregion
    #endregion

    #region Dev+UI structure
    #region C++ class corresponding structure 

    /// <summary>
    /// Values 128 and above are housekeeping or building-block types, not item types proper;
    /// iT_MaxType (38) bounds only the first range, so a range check against it rejects them.
    /// </summary>
    public enum itemType 
{
    iT_ReservedZeta           =0,            // Not yet defined; reserved for Zeta  
    iT_Variable               =1,            // see hart_var.h for a list of defined variable types
    iT_Command                =2,
    iT_Menu                   =3,
    iT_EditDisplay            =4,
    iT_Method                 =5,
    iT_Refresh                =6,
    iT_Unit                   =7,
    iT_WaO                    =8,            // Write as one command
    iT_ItemArray              =9,
    iT_Collection             =10,
    iT_ReservedOne            =11,          // Not yet defined; reserved for I/O Systems
    iT_Block                  =12,
    iT_Program                =13,
    iT_Record                 =14,
    iT_Array                  =15,           // Not yet defined
    iT_VariableList           =16,           // not a direct HART variable, a "meta-variable"
    iT_ResponseCodes          =17,
    iT_Domain                 =18,
    iT_Member                 =19,           // used for instanceback to EditDisplays and Menus
    iT_File                   =20,           // Not yet defined
    iT_Chart                  =21,           // used for instanceback to Graph
    iT_Graph                  =22,           // used for instanceback to Graph
    iT_Axis                   =23,           // used for instanceback to Graph
    iT_Waveform               =24,           // used for instanceback to Graph
    iT_Source                 =25,           // used for instanceback to Graph
    iT_List                   =26,           // used for instanceback to List
    iT_Grid                   =27,           // used for instanceback to Grid
    iT_Image                  =28,           // used for instanceback to Image
    iT_Blob                   =29,          // Not yet defined
    iT_PlugIn                 =30,
    iT_Template               =31,
    iT_ReservedTwo            =32,          // Not yet defined; reserved for Zeta?
    iT_NotHartOne             =33,           // Not yet defined
    iT_NotHartTwo             =34,           // Not yet defined
    iT_NotHartThre            =35,           // Not yet defined
    iT_NotHartFour            =36,           // Not yet defined
    iT_ReservedThre           =37,
    iT_MaxType                =38,
    ///////////////////
    //
    // The following are delegated data types but NOT used as building blocks.
    // They are really just housekeeping types to point to blocks
    //
    iT_FormatObject           =128,		//Added Itemtype for format Object : 35346
    iT_DeviceDirectory        =129,
    iT_BlockDirectory         =130,
    //
    // The following are delegated data types to be used as building blocks,
    // (PARAMETER and PARAMETER_LIST were formerly part of RECORD and ARRAY)
    //
    iT_Parameter              =200,
    iT_ParameterList          =201,
    iT_BlockCharacteristic    =202,
    iT_NotAnItemType          =255,            // used to indicate no item type
    /// <summary>
    /// Above byte range, unlike every other member, so it does not fit wherever an item type is
    /// kept in eight bits.
    /// </summary>
    iT_Critical_Item = 256       // added to indicate OMS Item
};

    // for which types of Items does VariableIntegerGet operate?
    // This is NOT bit mapped.
    public enum variableType
    {
        vT_unused,
        vT_undefined,
        vT_Integer,
        vT_Unsigned,
        vT_FloatgPt,
        vT_Double,
        vT_Enumerated,
        vT_BitEnumerated,
        vT_Index,
        vT_Ascii,
        vT_PackedAscii,
        vT_Password,
        vT_BitString,
        vT_HartDate,
        vT_Time,
        vT_DateAndTime,
        vT_Duration,
        vT_EUC,
        vT_OctetString,
        vT_VisibleString,
        vT_TimeValue,
        vT_Boolean,
        vT_MaxType,
        vT_Blob,
        vT_File
    };

    /// <summary>
    /// Values are explicit so they stay stable if this is stored or exchanged as a number.
    /// </summary>
    public enum VariableEditControlType 
    {
        unknownBoxType = 0,
        chkComboType = 1,
        editBoxType = 2,
        comboBoxType = 3,
        dateBoxType = 4
    };

     // Class as  bit fields "or"ed together
     public enum maskClass
    {
        maskNoClass = 0x00, // for debugging only! class should be defined!!

        // Classes limited to use with command or menu items only
        maskDiagnostic = 0x01,
        maskDynamic = 0x02,
        maskService = 0x04,
        maskCorrection = 0x08,

        // Classes limited to use with variables only
        maskComputation = 0x10,
        maskInputBlock = 0x20,
        maskAnalogOut = 0x40,
        maskHART = 0x80,

        // Classes that are used with both variables and commands/menus
        maskLocalDisplay = 0x100,
        maskFrequency = 0x200,
        maskDiscrete = 0x400,
        maskDevice = 0x800,
        maskLocal = 0x1000,
        maskInput = 0x2000,

        // Only valid in the EDD dev model.
        maskFactory = 0x100000
    };

    // indicates the state of the event notification mechanism
    public enum mState
    {
        mc_NoTExist, mc_Initing, mc_Running, mc_Closing
    };


    // NOTE: The order of this enum is significant!!!!
    // Do NOT insert/delete/re-order items here 
    // unless you know what you're doing!!!!!
    //
    // NOTE: these are defined in 61804-3 Table A.15
    // They are the values specified for the VIEW_TYPE element
    public enum menuItemDrawingStyles
    {
        mds_window, mds_dialog, mds_page, mds_group, mds_menu,
        mds_table, mds_methDialog,
        mds_var, mds_index, mds_edDisp,
        mds_enum, mds_bitenum, mds_bit,
        mds_method, mds_image, mds_scope, mds_separator,
        mds_newline, mds_constString, mds_tab, mds_grid,
        mds_template, mds_parent,
        mds_do_not_use,
        mds_blank, mds_hruler
    };

    public enum menuStyleType
    {
        menuStyleNone, menuStyleWindow, menuStyleDialog, menuStylePage,
        menuStyleGroup, menuStyleMenu, menuStyleTable, menuStyleUnknown
    };

    public enum methodCallSource 
    {
        msrc_UNKNOWN, msrc_ACTION, msrc_EXTERN, msrc_METHOD, msrc_CMD_ACT
    };

    public enum PopupMenu
    {
        POPUP_MAIN = 0,
        POPUP_MENU = 1,
        POPUP_VARIABLE = 2,
        POPUP_EDITDISPLAY = 3,
        POPUP_WRITEASONE = 4,
        POPUP_METHOD = 5,
        POPUP_WNDMAIN = 6,
        POPUP_WNDVAR = 7,
        POPUP_WNDENUM = 8,
        POPUP_ITEM = 9,
        POPUP_STRING = 10
    };

    public struct ResponseCode 
    {
        public bool BitValue;
        public string BitLabel;
        public string StatusLabel;
    };

    public struct SDCSourceMember
    {
        public IntPtr hCVarPtr;
        public Boolean IsValid;
        public String Label;
        public String Help;
    };

    public enum UI_DATA_TYPE 
    {
        UNKNOWN_UI_DATA_TYPE	= 0,
        TEXT_MESSAGE			= 1,
        EDIT					= 2,
        COMBO					= 3,
        HARTDATE                = 4,
        VARIABLES_CHANGED_MSG   = 5,
        PLOT                    = 6,
        MENU					= 7,//Added for supporting Menu Type
        TIME                    =8
    };

    public enum GRPH_LINE_TYPE 
    {
        GRPH_LT_SOLID		= 0,
        GRPH_LT_DASH		= 1,
        GRPH_LT_CHAIN_DASH	= 2,
        GRPH_LT_POINT		= 3,
        GRPH_LT_UNKNOWN		= 4
    };

    
    // These are the messages that the EDDLib can currently generate
    public enum ValueChangeType 
    {
        CHANGE_ValueFromDevice = 0, // new values have been read
        CHANGE_ValueToHost = 1,       // specified vars should be displayed
        CHANGE_PopMessage = 2                 // let UI generate popup notify

    };
      
    // for Axis Min/Max conditions
    public enum scaleInfo 
    {
        ES_Error, ES_Known, ES_Calculated
    };

        
    public enum MessageString
    {
        /// <summary>
        /// Offsets start ten past 0x0400, the Win32 WM_USER base, so WM_SDC_VAR_CHANGED is 0x040A
        /// and each following member is one higher, ending with WM_SDC_ONDIALOG at 0x0416.
        /// </summary>
        WM_SDC_VAR_CHANGED = 0x0400 + 10,
        WM_SDC_STRUCTURE_CHANGED,
        WM_SDC_VAR_CHANGEDVALUE,
        WM_SDC_CLOSEDEVICE,
        WM_SDC_GENERATEDEVICE,
        WM_CREATE_EXTENDEDTAB,
        WM_UPDATE_EXTENDEDTAB,
        WM_DESTROY_CMD48DIALOG,
        WM_SDC_GLOW_GREEN,
        WM_SDC_GLOW_RED,
        WM_SDC_SIZECHILD,
        WM_SDC_ONWINDOW,
        WM_SDC_ONDIALOG
    };
    
    public struct FontItalicMapping 
    {
        public string StyleName;
        public bool Italic;
    };
    #endregion


    #region Class relization structure
    public enum SDCTextType 
    {    PES_UNDEFINED       = 0,
        PES_NUM_UNSIGNEDINT = 1,
        PES_NUM_INT         = 2,
        PES_NUM_FLOAT       = 3,
        PES_DATE            = 4,
        PES_NUM_HEX         = 5,
        PES_TIME_FMT        = 6,
        PES_24TIME_FMT      = 7,
        /// <summary>
        /// A value of all low sixteen bits set, outside the 1 to 7 range of the single formats.
        /// </summary>
        PES_ALL             = 0xFFFF
    };
    #endregion
    #endregion
}

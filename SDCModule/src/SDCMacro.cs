/*
 * Collects the module's shared constants in a class that holds only constants and static tables.
 * These cover the native DLL name and default paths, bit-flag error and support codes from
 * startup, logger and log-property masks, and Win32 window, edit and DrawText style bits. They
 * also cover grid item flags, fixed layout sizes and menu IDs, private window messages above
 * WM_USER, and numeric error bands built as a base plus an offset. Each group is its own numbering
 * space, so one value can mean different things in different groups, and a code must be read
 * against the group it came from.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace SDCModule
{
	#region Macro for StartupSupportCode
	public class SDCMacro
	{
		#region Public member const strings
		/// <summary>
		/// Kept const so it can appear in attribute arguments, which accept only compile-time
		/// constants.
		/// </summary>
		public const string DDImport =
			"SDCDll.dll"; // this is the name of the dll to generate.

		/// <summary>
		/// The surrounding vertical bars are part of the stored value itself.
		/// </summary>
		public const string DEFAULT_LANGUAGE_CODE =
			"|en|"; //the default language
		/// <summary>
		/// The backslashes are escaped, so at runtime the value is a rooted Windows-style path that
		/// starts with a single backslash.
		/// </summary>
		public const string DEFAULT_LIBRARY_PATH =
			"\\Storage_Card\\hcf\\ddl\\library";
		#endregion Public member const strings

		#region Public member const of MACRO definition
		#region SDCModule error code
		/// <summary>
		/// Each error code occupies one bit, so several failures can be OR-ed into one uint and
		/// tested with a mask; for example, a log failure and a thread registration failure combine
		/// to 0x00000006.
		/// </summary>
		public const uint SDCMODULE_EXSITING_ERROR = 0x00000001;
		public const uint SDCMODULE_REGISTER_LOG_SUPPORT_ERROR = 0x00000002;
		public const uint SDCMODULE_REGISTER_THREAD_SUPPORT_ERROR = 0x00000004;
		public const uint SDCMODULE_REGISTER_COMMUNICATION_SUPPORT_ERROR =
			0x00000008;
		public const uint SDCMODULE_REGISTER_METHOD_SUPPORT_ERROR = 0x00000010;
		public const uint SDCMODULE_REGISTER_FILE_SUPPORT_ERROR = 0x00000020;
		public const uint SDCMODULE_LANGUAGECODE_ERROR = 0x00000040;

		public const uint SDCDLL_GENERATE_CMDDISPATCHER_ERROR = 0x00000080;
		public const uint SDCDLL_GENERATE_COMMUNICATION_SUPPORT_ERROR =
			0x00000100;
		public const uint SDCDLL_GENERATE_METHOD_SUPPORT_ERROR = 0x00000200;
		public const uint SDCDLL_GENERATE_FILE_SUPPORT_ERROR = 0x00000400;
		public const uint SDCDLL_GENERATE_DEVICE_ERROR = 0x00000800;
		public const uint START_SDCDLL_ERROR = 0x00001000;

		public const uint SDCMODULE_NOT_GET_THREADEVENT = 0x00002000;
		public const uint SDCMODULE_THREADEVENT_INVALID = 0x00004000;

		public const uint SDCMODULE_REGISTER_SDCMODULE_SUPPORT_ERROR =
			0x00008000;

		public const uint DDFILE_NO_STANDARD_FILE = 0x00010000;
		public const uint DDFILE_NO_USABLE_FILE = 0x00020000;

		/// <summary>
		/// These two sit in the top bits, well apart from the low failure bits, so USER_CANCEL can
		/// be told apart from the errors by testing bit 31 alone.
		/// </summary>
		public const uint UNKNOWN_ERROR = 0x40000000;
		public const uint USER_CANCEL = 0x80000000;
		#endregion SDCModule error code

		#region SDCModule success code
		/// <summary>
		/// Both success codes are zero, meaning no error bit is set; DDFILE_NO_SPECIFIC_USE_DEFAULT
		/// shares the value 1 with SDCMODULE_EXSITING_ERROR, so it must be read in the context that
		/// produced it.
		/// </summary>
		public const uint START_SDCDLL_SUCCESS = 0x00000000;
		public const uint START_SDCMODULE_SUCCESS = 0x00000000;
		public const uint DDFILE_NO_SPECIFIC_USE_DEFAULT = 0x00000001;
		#endregion SDCModule success code

		#region AFTER INITIALIZING SDCDLL
		/// <summary>
		/// Each module gets one support bit and the bits can be OR-ed into a mask; all five set
		/// gives 0x1F.
		/// </summary>
		public const uint SDC_LOG_MODULE_SUPPORT = 0x00000001;
		public const uint SDC_THREAD_MODULE_SUPPORT = 0x00000002;
		public const uint SDC_COMMUNICATION_MODULE_SUPPORT = 0x00000004;
		public const uint SDC_METHOD_MODULE_SUPPORT = 0x00000008;
		public const uint SDC_FILE_MODULE_SUPPORT = 0x00000010;
		#endregion AFTER INITIALIZING SDCDLL

		#region Log messages to the C++ logger
		/// <summary>
		/// Log categories are single bits, so a filter mask such as CERR_LOG | TRACE_LOG = 0x41
		/// selects several categories at once.
		/// </summary>
		public const uint CERR_LOG = 0x00000001;

		// These are error messages sent by the asynchronous THREAD thread
		public const uint CLOG_LOG = 0x00000002;

		// This is informational to work around the fact that the Overline
		// does not display on the user console output window
		public const uint COUT_LOG = 0x00000004;

		// This is informational on the flow of UI (as opposed to underline)
		public const uint UI_LOG = 0x00000008;

		// This is real informational. These are 'important' events that occur
		// specific to the specific device.
		public const uint STAT_LOG = 0x00000010;

		// Equivalent to std::cerr (Used for handling Method Acknowledgements)
		public const uint USRACK_LOG = 0x00000020;

		// Equivalent to std::clog (Used for testing and entry/exit debugging)
		public const uint TRACE_LOG = 0x00000040;

		// This is an error that is the result of deliberate negative testing
		// (such as deliberate syntax errors).
		public const uint TOKERR = 0x00000080;

		// Outputs a const string to the logger
		public const uint CONST_LOG_INFO = 0x00000100;

		// Outputs a const string to the logger
		public const uint CONST_LOG_ERROR = 0x00000200;
		#endregion Log messages to the C++ logger

		#region Log Property messages to the C++ logger
		// These define property logging to the C++ logger
		// Note that none of these have associated actual log codes
		public const uint LOGP_DEPENDENCY = 0x00000001;
		public const uint LOGP_RAW_DUMP = 0x00000002;
		public const uint LOGP_START_STOP = 0x00000004;
		public const uint LOGP_COMM_PKTS = 0x00000008;
		public const uint LOGP_MISC_CMTS = 0x00000010;
		public const uint LOGP_DD_INFO = 0x00000020;
		public const uint LOGP_NOTIFY = 0x00000040;
		public const uint LOGP_TRANSFER = 0x00000080;
		public const uint LOGP_WEIGHT = 0x00000100;
		public const uint LOGP_MUTEX = 0x00000200;
		public const uint LOGP_LAYOUT = 0x00000400;
		/// <summary>
		/// LOGP_NOT_TOK uses bit 31, well apart from the other property bits, so it can be tested
		/// independently of them.
		/// </summary>
		public const uint LOGP_NOT_TOK = 0x80000000;
		public const uint LOGP_SDCDLL = 0x00001000;
		public const uint LOGP_SDCDLL_COMM = 0x00002000;
		public const uint LOGP_SDCDLL_METHOD = 0x00004000;
		public const uint LOGP_SDCDLL_THREAD = 0x00008000;
		#endregion Log Property messages to the C++ logger

		#region Common window style for CreateWindowEx in SIC tab
		public const uint WS_EX_DLGMODALFRAME = 0x00000001;
		#endregion Common window style for CreateWindowEx in SIC tab

		#region The style for ComboBox
		public const ushort CBS_DROPDOWNLIST = 0x0003;
		#endregion The style for ComboBox

		#region The style for EditBox
		/// <summary>
		/// These values match the Win32 edit-control style bits; DS_SETFONT is the Win32 dialog
		/// style with the same value and is listed alongside them.
		/// </summary>
		public const ushort ES_MULTILINE = 0x0004;
		public const ushort ES_PASSWORD = 0x0020;
		public const ushort DS_SETFONT = 0x0040;
		public const ushort ES_AUTOHSCROLL = 0x0080;
		public const ushort ES_READONLY = 0x0800;
		#endregion The style for EditBox

		#region The styles for CreateWindowEx
		// Window Styles
		public const uint WS_SYSMENU = 0x00080000;
		public const uint WS_VSCROLL = 0x00200000;
		public const uint WS_CAPTION = 0x00C00000;
		public const uint WS_DISABLED = 0x08000000;
		public const uint WS_VISIBLE = 0x10000000;
		public const uint WS_CHILD = 0x40000000;
		#endregion The styles for CreateWindowEx
		#region The styles for occurring RichEdit
		/// <summary>
		/// Built from the bits defined here: WS_CHILD | WS_VISIBLE gives 0x50000000, and
		/// ES_READONLY | ES_MULTILINE gives 0x804; the overflow variant adds WS_VSCROLL
		/// (0x00200000) for a vertical scroll bar.
		/// </summary>
		public const uint DISPLAY_RICHEDIT_STYLE_OVERFLOW = 0x50200804;
		public const uint DISPLAY_RICHEDIT_STYLE = 0x50000804;
		#endregion The styles for occurring RichEdit
		#region The styles for occurring Edit-Box
		/// <summary>
		/// Equals WS_CHILD | WS_VISIBLE | ES_AUTOHSCROLL, which gives a visible child edit box that
		/// scrolls horizontally.
		/// </summary>
		public const uint DISPLAY_EDITBOX_STYLE = 0x50000080;
		#endregion The styles for occurring Edit-Box

		#region Grid item state flags
		public const uint GVIF_TEXT = 0x00000001;
		public const uint GVIF_IMAGE = 0x00000002;
		public const uint GVIF_PARAM = 0x00000004;
		public const uint GVIF_STATE = 0x00000008;
		public const uint GVIF_BKCLR = 0x00000010;
		public const uint GVIF_FGCLR = 0x00000020;
		public const uint GVIF_FORMAT = 0x00000040;
		public const uint GVIF_FONT = 0x00000080;
		public const uint GVIF_MARGIN = 0x00000100;
		public const uint GVIF_TYPE = 0x00000200;
		public const uint GVIF_PASSWD = 0x00000400;
		/// <summary>
		/// 0x5FF is the low eight GVIF flags (0xFF) plus GVIF_MARGIN and GVIF_PASSWD; GVIF_TYPE
		/// (0x200) is not part of it.
		/// </summary>
		public const uint GVIF_ALL = 0x000005FF;
		/// <summary>
		/// State bits are ushort values kept separate from the GVIF mask bits, so a state value is
		/// tested against GVIS constants and never against GVIF ones.
		/// </summary>
		public const ushort GVIS_FOCUSED = 0x0001;
		public const ushort GVIS_SELECTED = 0x0002;
		public const ushort GVIS_DROPHILITED = 0x0004;
		public const ushort GVIS_READONLY = 0x0008;
		public const ushort GVIS_FIXED = 0x0010;
		public const ushort GVIS_FIXEDROW = 0x0020;
		public const ushort GVIS_FIXEDCOL = 0x0040;
		public const ushort GVIS_MODIFIED = 0x0080;
		#endregion Grid item state flags

		#region DrawText() Format Flags
		/// <summary>
		/// DT_TOP and DT_LEFT are zero and act as the defaults when no vertical or horizontal flag
		/// is set; testing for them with a bitwise AND always yields zero.
		/// </summary>
		public const uint DT_TOP = 0x00000000;
		public const uint DT_LEFT = 0x00000000;
		public const uint DT_CENTER = 0x00000001;
		public const uint DT_RIGHT = 0x00000002;
		public const uint DT_VCENTER = 0x00000004;
		public const uint DT_BOTTOM = 0x00000008;
		public const uint DT_WORDBREAK = 0x00000010;
		public const uint DT_SINGLELINE = 0x00000020;
		public const uint DT_EXPANDTABS = 0x00000040;
		public const uint DT_TABSTOP = 0x00000080;
		public const uint DT_NOCLIP = 0x00000100;
		public const uint DT_EXTERNALLEADING = 0x00000200;
		public const uint DT_CALCRECT = 0x00000400;
		public const uint DT_NOPREFIX = 0x00000800;
		public const uint DT_INTERNAL = 0x00001000;
		public const uint DT_END_ELLIPSIS = 0x00008000;
		#endregion DrawText() Format Flags
		public const int MAX_HELPSTRING_LENGTH = 80;
		public const int HANDHELD_FLOAT_MAXVAL_LEN = 12;
		public const int MAX_DATE_LENGTH = 10;

		#region For Demo
		public const int COLS_SUPPORTED = 5;
		/// <summary>
		/// Both tables hold nine entries, so any index into them must stay within 0 to 8.
		/// </summary>
		public static readonly int[] HorizontalSizes = new int[9] { 5, 1, 1, 2, 3, 4, 5, 5, 5 };

		public static readonly int[] VerticalSizes = new int[9] { 16, 3, 5, 7, 8, 9, 11, 13, 16 };

		public const int DFLTHGT = 16;
		public const int DFLTWID = 5;
		public const int TAB_HGT_ROWS = 1;
		public const int GRP_HGT_ROWS = 1;
		public const int ROWSTEPSIZE = 14;
		public const int FIRSTROW1 = 10;
		public const int FIRSTROW2 = 37;
		public const int FIXEDCOL1 = 10;
		public const int FIXEDCOL2 = 65;
		public const int INPUTCOL = 0;
		public const int GROWLIMIT = 6;
		public const int COLUMSTEPSIZE = 70;
		public const int COLSIZE = 210;
		public const int ROWGAP = 6;
		public const int LABELADDSIZE = 16;
		public const int COLUMNGAP = 0;
		public const int DFLTHGT_INDX = 4;
		public const int DFLTWID_INDX = 4;
		public const int INITIAL_ROWHEIGHT = 23;
		public const int ADDITIONAL_ROWHEIGHT = 33;
		public const int COL_WIDTH = 333;

		/// <summary>
		/// These are fixed identifiers for root menus, plain numbers rather than flags, so they are
		/// compared for equality and never masked.
		/// </summary>
		public const int ROOT_MENU = 1000;
		public const int VIEW_MENU = 1009;
		public const int OFFLINE_ROOT_MENU = 1002;
		public const int DIAGNOSTIC_ROOT_MENU = 1018;
		public const int PROCESS_VARIABLES_ROOT_MENU = 1019;
		public const int DEVICE_ROOT_MENU = 1020;
		public const int MAINTENANCE_ROOT_MENU = 1026;
		#endregion For Demo

		#region User Define Message
		/// <summary>
		/// EN_SETFOCUS and EN_KILLFOCUS are the Win32 edit notification codes; the custom messages
		/// start at WM_USER so they cannot clash with system messages.
		/// </summary>
		public const ushort EN_SETFOCUS = 0x0100;
		public const ushort EN_KILLFOCUS = 0x0200;
		public const ushort WM_USER = 0x0400;
		/// <summary>
		/// Each custom message is WM_USER plus its own offset, e.g. WM_SDC_VAR_CHANGED = 0x0400 +
		/// 10 = 0x040A; a new message needs an offset not already taken, or handlers would receive
		/// each other's messages.
		/// </summary>
		public const uint WM_SDC_VAR_CHANGED = (WM_USER + 10);
		public const uint WM_SDC_STRUCTURE_CHANGED = (WM_USER + 11);
		public const uint WM_SDC_VAR_CHANGEDVALUE = (WM_USER + 12);
		public const uint WM_SDC_CLOSEDEVICE = (WM_USER + 13);
		public const uint WM_SDC_GENERATEDEVICE = (WM_USER + 14);
		public const uint WM_CREATE_EXTENDEDTAB = (WM_USER + 15);
		public const uint WM_UPDATE_EXTENDEDTAB = (WM_USER + 16);
		public const uint WM_DESTROY_CMD48DIALOG = (WM_USER + 17);
		public const uint WM_SDC_GLOW_GREEN = (WM_USER + 18);
		public const uint WM_SDC_GLOW_RED = (WM_USER + 19);
		public const uint WM_SDC_SIZECHILD = (WM_USER + 20);
		public const uint WM_SDC_ONWINDOW = (WM_USER + 21);
		public const uint WM_SDC_ONDIALOG = (WM_USER + 22);

		// User defined message for communicating with the method dialog.
		public const uint WM_DRAWMETHODUI = (WM_USER + 23);
		public const uint WM_GETMETHODUSERINPUT = (WM_USER + 24);
		public const uint WM_DLG_ABORT = (WM_USER + 25);
		public const uint WM_DLG_OK = (WM_USER + 26);
		public const uint WM_DLG_BUT01 = (WM_USER + 27);
		public const uint WM_DLG_BUT02 = (WM_USER + 28);
		public const uint WM_DLG_BUT03 = (WM_USER + 29);
		public const uint WM_LINK_OBJ = (WM_USER + 30);
		public const uint WM_ENABLE_WIN = (WM_USER + 31);
		public const uint WM_SDC_WAITCLOSEDLG = (WM_USER + 32);
		public const uint WM_SET_FOCUS_AGAIN = (WM_USER + 33);
		public const uint WM_DO_EXECUTE = (WM_USER + 34);
		/// <summary>
		/// This is the highest offset in use, WM_USER + 35, which is 0x0423.
		/// </summary>
		public const uint WM_SDC_ELEMENT_DELETED = (WM_USER + 35);
		#endregion User Define Message

		#region Private member const variable
		// These defines are used to describe the dictionary item categories used in defining parameter handling.
		public const ushort READ_ONLY_ITEM = 0x0001;
		/// <summary>
		/// Item category flags are single bits in a ushort and can be combined, e.g. READ_ONLY_ITEM
		/// | NO_UNIT_ITEM = 0x0011.
		/// </summary>
		public const ushort DISPLAY_VALUE_ITEM = 0x0002;
		public const ushort REVIEW_ITEM = 0x0004;
		public const ushort NO_LABEL_ITEM = 0x0008;
		public const ushort NO_UNIT_ITEM = 0x0010;
		public const ushort INLINE_ITEM = 0x0020;
		/// <summary>
		/// OVERLINE and ISREMOTE occupy the top two bits of a uint, well apart from the low
		/// category bits.
		/// </summary>
		public const uint OVERLINE = 0x80000000;
		public const uint ISREMOTE = 0x40000000;
		public const int DB_ERROR_BASE = 5000;
		/// <summary>
		/// Database errors are offsets from 5000, so DB_ELEMENT_NOT_FOUND evaluates to 5002.
		/// </summary>
		public const int DB_ATTRIBUTE_NOT_FOUND = (DB_ERROR_BASE + 1);
		public const int DB_ELEMENT_NOT_FOUND = (DB_ERROR_BASE + 2);
		public const int DB_NO_LIST_ELEMENT = (DB_ERROR_BASE + 3);

		// Any constant that starts with APP_ERROR is intended to be returned to the caller
		// and be transformed based upon the context of the calling site.
		// In that way no codes are duplicated across modules.  This improves readability
		// and makes maintenance of the tables much simpler.
		public const int APP_ERROR_BASE = 7000;
		/// <summary>
		/// APP_DEVICE_NOT_FOUND evaluates to 7002, and every APP code shown here has a distinct
		/// offset within the 7000 band.
		/// </summary>
		public const int APP_DEVICE_NOT_FOUND = (APP_ERROR_BASE + 2);
		public const int APP_COMMAND_ERROR = (APP_ERROR_BASE + 3);
		public const int APP_CMD_COMM_ERR = (APP_ERROR_BASE + 4);
		public const int APP_CMD_RESPCODE_ERR = (APP_ERROR_BASE + 5);
		public const int APP_NEEDS_REINIT = (APP_ERROR_BASE + 6);
		public const int APP_NO_ATTR_TYPE = (APP_ERROR_BASE + 7);

		// The Generic Problem codes are also used by ERM/DERM but may have different meanings
		public const int APP_MEMORY_ERROR = (APP_ERROR_BASE + 8);
		public const int APP_DB_UNAVAILABLE = (APP_ERROR_BASE + 9);
		public const int APP_DD_NOT_FOUND = (APP_ERROR_BASE + 10);
		public const int APP_PROGRAMMER_ERROR = (APP_ERROR_BASE + 11);
		public const int APP_DB_KEY_FAILURE = (APP_ERROR_BASE + 12);
		public const int APP_EXPRESSION_ERR = (APP_ERROR_BASE + 13);
		public const int APP_EXPR_TYPE_ERR = (APP_ERROR_BASE + 14);
		public const int APP_EXPR_DIV_BY_ZERO = (APP_ERROR_BASE + 15);
		public const int APP_TYPE_UNKNOWN = (APP_ERROR_BASE + 16);
		public const int APP_CONSTRUCT_ERR = (APP_ERROR_BASE + 17);
		public const int APP_DD_ERROR = (APP_ERROR_BASE + 18);
		public const int APP_PARAMETER_ERR = (APP_ERROR_BASE + 19);
		public const int APP_AGAINST_POLICY = (APP_ERROR_BASE + 20);
		public const int APP_WAIT_TIMEOUT = (APP_ERROR_BASE + 21);
		public const int APP_WAIT_ABANDONED = (APP_ERROR_BASE + 22);
		public const int APP_WAIT_ERROR = (APP_ERROR_BASE + 23);
		public const int APP_RESOLUTION_ERROR = (APP_ERROR_BASE + 24);
		public const int APP_CMD_VALIDITY_RULE_ERR = (APP_ERROR_BASE + 25);
		public const int APP_OUT_OF_RANGE_ERR = (APP_ERROR_BASE + 26);

		// This error indicates that the UI should disable the editing of the
		// VariableList
		public const int APP_USER_CANCELED = (APP_ERROR_BASE + 27);
		/// <summary>
		/// APP_USER_OKED (7028) sits directly after APP_USER_CANCELED (7027) inside the error band,
		/// so any check that treats every APP value as a failure also catches this one.
		/// </summary>
		public const int APP_USER_OKED = (APP_ERROR_BASE + 28);
		public const int APP_ATTR_NOT_SUPPLIED = (APP_ERROR_BASE + 29);
		public const int APP_EXPR_BIN_WO_VALID = (APP_ERROR_BASE + 30);
		public const int APP_TYPE_MISMATCH = (APP_ERROR_BASE + 31);
		public const int APP_STRING_NOT_ASCII = (APP_ERROR_BASE + 32);
		public const int APP_PARSE_FAILURE = (APP_ERROR_BASE + 33);
		public const int APP_LIST_IS_EMPTY = (APP_ERROR_BASE + 34);
		public const int APP_DICTIONARY_MISSING = (APP_ERROR_BASE + 35);
		public const int APP_INDEX_SPECIAL_VALUE = (APP_ERROR_BASE + 36);
		/// <summary>
		/// The APP band shown here runs up to 7037, so a new code placed past APP_INDEX_MISMATCH
		/// stays unique.
		/// </summary>
		public const int APP_INDEX_MISMATCH = (APP_ERROR_BASE + 37);

		// These error codes are associated with APIs external to SDC
		public const int API_ERROR_BASE = 6000;
		/// <summary>
		/// API codes sit in the 6000 band, e.g. API_FAIL_READ_ONLY = 6005, below the APP band so
		/// the two never overlap.
		/// </summary>
		public const int API_FAIL_READ_ONLY = (API_ERROR_BASE + 5);
		public const int API_FUNCTION_NOT_SUPPORTED = (API_ERROR_BASE + 6);

		/// <summary>
		/// The named bands start on thousands from 5000 upward, which gives each area its own
		/// range; for MEE only the base is defined.
		/// </summary>
		public const int MEE_ERROR_BASE = 8000;

		#region Data Quality / Status Codes
		/// <summary>
		/// Data-quality codes are absolute values from 10000 rather than offsets from a named base.
		/// </summary>
		public const int DATA_QUALITY_NOT_GOOD = 10000;
		public const int DATA_QUALITY_NOT_INITIALIZED = 10001;
		public const int DATA_QUALITY_NOT_VALID = 10002;
		public const int DATA_QUALITY_NOT_WRITABLE = 10003;
		#endregion

		#region Conditional return values
		public const int COND_RETURN_VALUE_BASE = 11000;
		/// <summary>
		/// The conditional results run from 11001 to 11006.
		/// </summary>
		public const int COND_RESOLVED_TO_INVALID = (COND_RETURN_VALUE_BASE + 1);
		public const int COND_IF_WITH_NULL = (COND_RETURN_VALUE_BASE + 2);
		public const int COND_SLCT_WITH_BAD_DEST = (COND_RETURN_VALUE_BASE + 3);
		public const int COND_BAD_PRI_AXIOM_TYPE = (COND_RETURN_VALUE_BASE + 4);
		public const int COND_DIRECT_W_NULL_PAYLOAD = (COND_RETURN_VALUE_BASE + 5);
		public const int COND_ISCOND_ERROR = (COND_RETURN_VALUE_BASE + 6);
		#endregion

		#region File return values
		public const int FILE_RETURN_VALUE_BASE = 12000;
		#endregion

		#region Layout return values
		public const int LAYOUT_RETURN_VALUE_BASE = 13000;
		#endregion

		#region Handling
		/// <summary>
		/// Handling values are single bits, so read plus write handling is READ_HANDLING |
		/// WRITE_HANDLING = 3.
		/// </summary>
		public const int READ_HANDLING = 0x00000001;
		public const int WRITE_HANDLING = 0x00000002;
		public const int CONFIG_HANDLING = 0x00000004;
		public const int NONE_HANDLING = 0x00000008;
		#endregion
		/// <summary>
		/// This is a count rather than a flag or a code, so it is used as a plain number.
		/// </summary>
		public const int TOTAL_PROP_PAGES = 25;
		#endregion Private member const variable
		#endregion Public member const of MACRO definition
	}
	#endregion Macro for StartupSupportCode
}

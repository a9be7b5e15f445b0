/*
 * Supplies the device module's shared highlight colours and tolerance limits, and turns its
 * numeric result codes into localized text. Every message lookup goes through GetString, which
 * stops null or empty keys before they reach StringsManager. Error and warning codes are treated
 * as bit sets: each matching flag appends one message line, so several causes can be reported in
 * one string. Input-validation codes are instead single values chosen by a switch. All members are
 * static and no state is kept between calls.
 */
namespace VALDENOR.SDCControls
{
    using System;
    using VALDENOR.Resources;
    using System.Drawing;
    using SDCModule;

    /// <summary>
    /// Shared colours, tolerance limits and lookups of localized messages for the device module.
    /// </summary>
    public class SDCControlResourceManager
    {
        /// <summary>
        /// Built from fixed RGB components on each read; Color is a value type, so each caller gets
        /// its own copy and cannot change the shared value.
        /// </summary>
        public static Color HighlightColor
        {
            get { return Color.FromArgb(225, 237, 10); }//yellow
        }

        public static Color ActiveHighlighColor
        {
            get { return Color.DarkGreen; }
        }
        /// <summary>
        /// 异常设备状态宽容上限
        /// </summary>
        public static uint DefaultIgnoreAbnormalDeviceStatusCount
        {
            // Count of abnormal device-status responses that are tolerated.
            get { return 500; }
        }
        /// <summary>
        /// 异常通讯命令状态宽容限制
        /// </summary>
        public static uint DefaultIgnoreResponseCodeErrorSecond
        {
            // Tolerance, in seconds, for response-code errors.
            get { return 13; }
        }
        /// <summary>
        /// 获取资源文件中字符串
        /// </summary>
        /// <param name="name">Key</param>
        /// <returns>Value</returns>
        public static string GetString(string name)
        {
            // Null or empty keys return an empty string without reaching the resource lookup.
            if (string.IsNullOrEmpty(name))
                return String.Empty;
            // Non-empty keys are passed on unchanged, so what comes back for a key that has no
            // entry is decided by StringsManager.
            return StringsManager.GetString(name);
        }

        /// <summary>
        /// Defines the possible methods return codes
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public static string GetSDCModuleErrorString(uint errorCode)
        {
            // Starts empty, so a code with none of the known flags set, including zero, gives an
            // empty string instead of a message.
            string error = String.Empty;

            // Convert.ToBoolean is true for any non-zero masked result, so each test checks its
            // own flag whatever other bits are set. Example: with both USER_CANCEL and
            // START_SDCDLL_ERROR set, the result holds two lines, the cancel message first,
            // following the order of these tests.
            if (Convert.ToBoolean(errorCode & SDCMacro.USER_CANCEL))
            {
                error += GetString("SDC_User_Cancel") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_EXSITING_ERROR))
            {
                error += GetString("SDC_Start_Failed_SDCDLL_Existing_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_REGISTER_SDCMODULE_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_Register_ModuleFunce_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_REGISTER_LOG_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_Register_LogFunc_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_REGISTER_THREAD_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_Register_ThreadFunc_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_REGISTER_COMMUNICATION_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_Register_CommFunc_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_REGISTER_METHOD_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_Register_MethodFunc_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_REGISTER_FILE_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_Register_FileFunc_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_LANGUAGECODE_ERROR))
            {
                error += GetString("SDC_Start_Failed_LanguageCode_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.START_SDCDLL_ERROR))
            {
                error += GetString("SDC_Start_Failed_SDCDLL_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCDLL_GENERATE_COMMUNICATION_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_CommSupport_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCDLL_GENERATE_METHOD_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_MethodSupport_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCDLL_GENERATE_FILE_SUPPORT_ERROR))
            {
                error += GetString("SDC_Start_Failed_FileSupport_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCDLL_GENERATE_DEVICE_ERROR))
            {
                error += GetString("SDC_Start_Failed_GenerateDevice_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_NOT_GET_THREADEVENT))
            {
                error += GetString("SDC_Start_Failed_ThreadAcquire_Error") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.SDCMODULE_THREADEVENT_INVALID))
            {
                error += GetString("SDC_Start_Failed_ThreadInvalid_Error") + Environment.NewLine;
            }
            // The file-availability flags are reported in the same string as the start-up
            // failures, so one code can mix both kinds of message.
            if (Convert.ToBoolean(errorCode & SDCMacro.DDFILE_NO_STANDARD_FILE))
            {
                error += GetString("SDC_NO_Standard_DDFile") + Environment.NewLine;
            }
            if (Convert.ToBoolean(errorCode & SDCMacro.DDFILE_NO_USABLE_FILE))
            {
                error += GetString("SDC_NO_Usable_DDFile") + Environment.NewLine;
            }
            // 未定义异常
            if (Convert.ToBoolean(errorCode & SDCMacro.UNKNOWN_ERROR))
            {
                // Checked like every other flag, so this line is added beside any other messages
                // rather than replacing them.
                error += GetString("SDC_UNKNOWN_ERROR") + Environment.NewLine;
            }
            // Each message ends with Environment.NewLine, so any non-empty result also ends with a
            // line break.
            return error;
        }
        public static string GetSDCModuleWarningString(uint warningCode)
        {
            // Same empty start as the error text: a code without the one known warning flag
            // returns an empty string.
            string warning = String.Empty;

            // Only this flag is tested here; any other bits in the warning code are ignored.
            if (Convert.ToBoolean(warningCode & SDCMacro.DDFILE_NO_SPECIFIC_USE_DEFAULT))
            {
                warning += GetString("SDC_NO_Required_DDFile") + Environment.NewLine;
            }

            return warning;
        }

        /// <summary>
        /// Maps the listed input-validation codes to messages. Any other code, including zero,
        /// gives the generic input-failure message.
        /// </summary>
        public static string GetSDC625APPErrorString(int appErrorCode)
        {
            string appError = String.Empty;
            // The code is compared as a whole value, not tested bit by bit as in the methods
            // above, so exactly one message is returned for any input.
            switch (appErrorCode)
            {
                case SDCMacro.APP_STRING_NOT_ASCII:
                    appError = GetString("SDC_Variable_Input_Not_ASCII_String");
                    break;
                case SDCMacro.APP_OUT_OF_RANGE_ERR:
                    appError = GetString("SDC_Variable_Input_Out_Of_Range");
                    break;
                case SDCMacro.APP_PARSE_FAILURE:
                    appError = GetString("SDC_Variable_Input_Parse_Failure");
                    break;
                default:
                    // Reached for zero, negative and every unlisted code alike, so callers always
                    // get some text to show.
                    appError = GetString("SDC_Varialbe_Input_Failure_Unknown_Reason");
                    break;
            }
            return appError;
        }
    }
}

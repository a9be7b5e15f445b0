using System;
using System.Collections.Generic;

namespace VALDENOR.FieldBus.HART.Common
{
    /*
     * 
     * Reference
     * 
     * [1] HCF_SPEC-13-Rev7.0.pdf
     *     4.2.8.2   RESPONSE CODES/DEVICE STATUS INFORMATION
     *       
     * [2] HCF_SPEC-127-Rev6.1.pdf
     *     4.2.8.3   RESPONSE CODES/COMMAND STATUS INFORMATION
     * 
     * 
     */

    /// <summary>
    /// Describe the Type of Response Code
    /// </summary>
    public enum HCommandRCType
    {
        /// <summary>
        /// Default value, returned by GetCommandRCType for codes above 127 that no range covers.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Success
        /// </summary>
        Success,
        /// <summary>
        /// Single Error
        /// </summary>
        SingleError, 
        /// <summary>
        /// Multiple Error
        /// </summary>
        MultipleError, 
        /// <summary>
        /// Single Warning
        /// </summary>
        SingleWarning,
        /// <summary>
        /// Multiple Warning
        /// </summary>
        MultipleWarning
    }

    /// <summary>
    /// HART Command Response Codes
    /// </summary>
    public class HCommandResponseCodes
    {
        /// <summary>
        /// Undefined Reponse code Resouce key
        /// </summary>
        public static readonly string RC_Undefined_KEY = "RC_Undefined";

        /// <summary>
        /// Default Message
        /// </summary>
        private static System.Collections.Specialized.StringDictionary strDefaultDict;

        /// <summary>
        /// HART Command Response Code definition
        /// </summary>
        private static HCommandRC[] ResponseCodes;

        /// <summary>
        /// Static constructor
        /// </summary>
        static HCommandResponseCodes()
        {
            // The dictionary starts empty and gets its messages from the instance constructor,
            // which is run once at the end of this static constructor.
            strDefaultDict = new System.Collections.Specialized.StringDictionary();

            // Definition Response Code  [ref. 4.2.8.3 of HCF_SPEC-127]
            //
            // Structure:
            //     Command Response Code (byte)
            //     --+ RC Type
            //     --+ Meaning Key
            //
            ResponseCodes = new HCommandRC[]
            {
            #region HART Command Response Code Defnition

                new HCommandRC ( 0,  HCommandRCType.Success,        "RC_0"), // Success
                
                new HCommandRC ( 1,  HCommandRCType.SingleError),       // Undefined 1
                new HCommandRC ( 2,  HCommandRCType.SingleError,    "RC_2"), // Invalid Selection
                new HCommandRC ( 3,  HCommandRCType.SingleError,    "RC_3"), // Passed Parameter Too Large
                new HCommandRC ( 4,  HCommandRCType.SingleError,    "RC_4"), // Passed Parameter Too Small
                new HCommandRC ( 5,  HCommandRCType.SingleError,    "RC_5"), // Too Few Data Bytes Received
                new HCommandRC ( 6,  HCommandRCType.SingleError,    "RC_6"), // Device-Specific Command Error
                new HCommandRC ( 7,  HCommandRCType.SingleError,    "RC_7"), // In Write Protect Mode

                new HCommandRC (16,  HCommandRCType.SingleError,    "RC_16"), // Access Restricted
                new HCommandRC (17,  HCommandRCType.SingleError,    "RC_17"), // Invalid Device Variable Index
                new HCommandRC (18,  HCommandRCType.SingleError,    "RC_18"), // Invalid Units Code
                new HCommandRC (19,  HCommandRCType.SingleError,    "RC_19"), // Device Variable Index Not Allowed
                new HCommandRC (20,  HCommandRCType.SingleError,    "RC_20"), // Invalid Extended Command Number
                new HCommandRC (21,  HCommandRCType.SingleError,    "RC_21"), // Invalid I/O card number
                new HCommandRC (22,  HCommandRCType.SingleError,    "RC_22"), // Invalid Channel number
                new HCommandRC (23,  HCommandRCType.SingleError,    "RC_23"), // Sub-device Response Too Long

                new HCommandRC (24,  HCommandRCType.SingleWarning), // Undefined 24
                new HCommandRC (25,  HCommandRCType.SingleWarning), // Undefined 25
                new HCommandRC (26,  HCommandRCType.SingleWarning),
                new HCommandRC (27,  HCommandRCType.SingleWarning),

                new HCommandRC (32,  HCommandRCType.SingleError,    "RC_32"), // Busy			
                new HCommandRC (33,  HCommandRCType.SingleError,    "RC_33"), // Delayed Response Initiated
                new HCommandRC (34,  HCommandRCType.SingleError,    "RC_34"), // Delayed Response Running
                new HCommandRC (35,  HCommandRCType.SingleError,    "RC_35"), // Delayed Response Dead
                new HCommandRC (36,  HCommandRCType.SingleError,    "RC_36"), // Delayed Response Conflict
                new HCommandRC (37,  HCommandRCType.SingleError),
                new HCommandRC (38,  HCommandRCType.SingleError),
                new HCommandRC (39,  HCommandRCType.SingleError),
                new HCommandRC (40,  HCommandRCType.SingleError),
                new HCommandRC (41,  HCommandRCType.SingleError),
                new HCommandRC (42,  HCommandRCType.SingleError),
                new HCommandRC (43,  HCommandRCType.SingleError),
                new HCommandRC (44,  HCommandRCType.SingleError),
                new HCommandRC (45,  HCommandRCType.SingleError),
                new HCommandRC (46,  HCommandRCType.SingleError),
                new HCommandRC (47,  HCommandRCType.SingleError),
                new HCommandRC (48,  HCommandRCType.SingleError),
                new HCommandRC (49,  HCommandRCType.SingleError),
                new HCommandRC (50,  HCommandRCType.SingleError),
                new HCommandRC (51,  HCommandRCType.SingleError),
                new HCommandRC (52,  HCommandRCType.SingleError),
                new HCommandRC (53,  HCommandRCType.SingleError),
                new HCommandRC (54,  HCommandRCType.SingleError),
                new HCommandRC (55,  HCommandRCType.SingleError),
                new HCommandRC (56,  HCommandRCType.SingleError),
                new HCommandRC (57,  HCommandRCType.SingleError),
                new HCommandRC (58,  HCommandRCType.SingleError),
                new HCommandRC (59,  HCommandRCType.SingleError),
                new HCommandRC (60,  HCommandRCType.SingleError),
                new HCommandRC (61,  HCommandRCType.SingleError),
                new HCommandRC (62,  HCommandRCType.SingleError),
                new HCommandRC (63,  HCommandRCType.SingleError),
            
                new HCommandRC (64,  HCommandRCType.SingleError,    "RC_64"), // Command Not Implemented
                
                
                new HCommandRC (96,  HCommandRCType.SingleWarning), // Undefined 96
                new HCommandRC (97,  HCommandRCType.SingleWarning), // Undefined 97
                new HCommandRC (98,  HCommandRCType.SingleWarning), // Undefined 98
                new HCommandRC (99,  HCommandRCType.SingleWarning), // Undefined 99
                new HCommandRC (100,  HCommandRCType.SingleWarning), // Undefined 100
                new HCommandRC (101,  HCommandRCType.SingleWarning), // Undefined 101
                new HCommandRC (102,  HCommandRCType.SingleWarning), // Undefined 102
                new HCommandRC (103,  HCommandRCType.SingleWarning), // Undefined 103
                new HCommandRC (104,  HCommandRCType.SingleWarning), // Undefined 104
                new HCommandRC (105,  HCommandRCType.SingleWarning), // Undefined 105
                new HCommandRC (106,  HCommandRCType.SingleWarning), // Undefined 106
                new HCommandRC (107,  HCommandRCType.SingleWarning), // Undefined 107
                new HCommandRC (108,  HCommandRCType.SingleWarning), // Undefined 108
                new HCommandRC (109,  HCommandRCType.SingleWarning), // Undefined 109
                new HCommandRC (110,  HCommandRCType.SingleWarning), // Undefined 110
                new HCommandRC (111,  HCommandRCType.SingleWarning), // Undefined 111
                

                new HCommandMultipleRC (9, HCommandRCType.MultipleError, 
                    // Add Multiple Defintion Response code
                    #region Multiple Response code Matrix 

                        // RC Matrix base on Single RC 9 
                        new HMultipleRCDefinition (new byte[] {35}, "RC_9_0"), // Lower Range Value Too High
                        new HMultipleRCDefinition (new byte[] {36, 43}, "RC_9_1"), // Applied Process Too High
                        new HMultipleRCDefinition (new byte[] {18}, "RC_9_2"), // Invalid Date Code Detected
                        new HMultipleRCDefinition (new byte[] {45, 46}, "RC_9_3") // Incorrect Loop Current Mode or Value

                    #endregion // // Add Multiple Defintion Response code
                    ),

                new HCommandMultipleRC (10, HCommandRCType.MultipleError, 
                    // Add Multiple Defintion Response code
                    #region Multiple Response code Matrix 

                        // RC Matrix base on Single RC 10 
                        new HMultipleRCDefinition (new byte[] {35}, "RC_10_0"), // Lower Range Value Too Low
                        new HMultipleRCDefinition (new byte[] {36, 43}, "RC_10_1") // Applied Process Too Low

                    #endregion // // Add Multiple Defintion Response code
                    ),

                new HCommandMultipleRC (11, HCommandRCType.MultipleError, 
                    // Add Multiple Defintion Response code
                    #region Multiple Response code Matrix 

                        // RC Matrix base on Single RC 11 
                        new HMultipleRCDefinition (new byte[] {35}, "RC_11_0"), // Upper Range Value Too High
                        new HMultipleRCDefinition (new byte[] {40, 45, 46}, "RC_11_1") // Loop Current Not Active(Device In Multidrop Mode)

                    #endregion // // Add Multiple Defintion Response code
                    ),

                new HCommandMultipleRC (12, HCommandRCType.MultipleError, 
                    // Add Multiple Defintion Response code
                    #region Multiple Response code Matrix 

                        // RC Matrix base on Single RC 12 
                        new HMultipleRCDefinition (new byte[] {6}, "RC_12_0"), // Invalid Mode Selection
                        new HMultipleRCDefinition (new byte[] {35}, "RC_12_1") // Upper Range Value Too Low

                    #endregion // // Add Multiple Defintion Response code
                ),

                new HCommandMultipleRC (29, HCommandRCType.MultipleError, 
                    // Add Multiple Defintion Response code
                    #region Multiple Response code Matrix 

                        // RC Matrix base on Single RC 29 
                        new HMultipleRCDefinition (new byte[] {35}, "RC_29_0") // Upper Range Value Too Low (Invalid Span)

                    #endregion // // Add Multiple Defintion Response code
                ),
                
                new HCommandMultipleRC (8, HCommandRCType.MultipleWarning, 
                    // Add Multiple Defintion Response code
                    #region Multiple Response code Matrix 

                        // RC Matrix base on Single RC 8 
                        new HMultipleRCDefinition (new byte[] {1, 2}, "RC_8_0"),    // Update Failure
                        new HMultipleRCDefinition (new byte[] {34, 35, 36, 55, 59}, "RC_8_1") // Set to Nearest Possible Value

                    #endregion // // Add Multiple Defintion Response code
                ),

                new HCommandMultipleRC (14, HCommandRCType.MultipleWarning, 
                    #region Multiple Response code Matrix 

                        // RC Matrix base on Single RC 14 
                        new HMultipleRCDefinition (new byte[] {35, 36}, "RC_14_0"), // Span Too Small			
                        new HMultipleRCDefinition (new byte[] {37}, "RC_14_1") // New Lower Range Value Pushed

                    #endregion // // Add Multiple Defintion Response code
                ),

            #endregion // HART Command Response Code Defnition
            };

            // Fill the default messages
            new HCommandResponseCodes();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public HCommandResponseCodes()
        {
            // Default messages are added only once.
            if (strDefaultDict.ContainsKey(RC_Undefined_KEY))
                return;

            // Append Default Message Key (RC_Undefined)
            strDefaultDict.Add(RC_Undefined_KEY, "Undefined");

            //
            // Default messages of the defined response codes.
            //
            strDefaultDict.Add("RC_0", "No Command-Specific Errors");  
            // Each key here must match a meaning key given in the ResponseCodes table, or its
            // lookup falls back to "Undefined". Adding a key twice throws, and the ContainsKey
            // guard above prevents that on a second construction.
            strDefaultDict.Add("RC_2", "Invalid Selection"); 
            strDefaultDict.Add("RC_3", "Passed Parameter Too Large"); 
            strDefaultDict.Add("RC_4", "Passed Parameter Too Small"); 
            strDefaultDict.Add("RC_5", "Too Few Data Bytes Received"); 
            strDefaultDict.Add("RC_6", "Device-Specific Command Error");             
            strDefaultDict.Add("RC_7", "In Write Protect Mode");             
            strDefaultDict.Add("RC_16", "Access Restricted"); 
            strDefaultDict.Add("RC_17", "Invalid Device Variable Index");            
            strDefaultDict.Add("RC_18", "Invalid Units Code");             
            strDefaultDict.Add("RC_19", "Device Variable Index Not Allowed");             
            strDefaultDict.Add("RC_20", "Invalid Extended Command Number"); 
            strDefaultDict.Add("RC_21", "Invalid I/O card number");             
            strDefaultDict.Add("RC_22", "Invalid Channel number");             
            strDefaultDict.Add("RC_23", "Sub-device Response Too Long"); 
            strDefaultDict.Add("RC_32", "Busy"); 
            strDefaultDict.Add("RC_33", "Delayed Response Initiated"); 
            strDefaultDict.Add("RC_34", "Delayed Response Running");
            strDefaultDict.Add("RC_35", "Delayed Response Dead"); 
            strDefaultDict.Add("RC_36", "Delayed Response Conflict"); 
            strDefaultDict.Add("RC_64", "Command Not Implemented"); 
            strDefaultDict.Add("RC_8_0", "Update Failure"); 
            strDefaultDict.Add("RC_8_1", "Set to Nearest Possible Value"); 
            strDefaultDict.Add("RC_9_0", "Lower Range Value Too High"); 
            strDefaultDict.Add("RC_9_1", "Applied Process Too High"); 
            strDefaultDict.Add("RC_9_2", "Invalid Date Code Detected"); 
            strDefaultDict.Add("RC_9_3", "Incorrect Loop Current Mode or Value"); 
            strDefaultDict.Add("RC_10_0", "Lower Range Value Too Low"); 
            strDefaultDict.Add("RC_10_1", "Applied Process Too Low"); 
            strDefaultDict.Add("RC_11_0", "Upper Range Value Too High");
            strDefaultDict.Add("RC_11_1", "Loop Current Not Active(Device In Multidrop Mode)"); 
            strDefaultDict.Add("RC_12_0", "Invalid Mode Selection");
            strDefaultDict.Add("RC_12_1", "Upper Range Value Too Low");
            // The table's comment for 29 says "Upper Range Value Too Low (Invalid Span)", but the
            // message returned is only "Invalid Span".
            strDefaultDict.Add("RC_29_0", "Invalid Span");           
            strDefaultDict.Add("RC_14_0", "Span Too Small");
            strDefaultDict.Add("RC_14_1", "New Lower Range Value Pushed");
            
        }

        /// <summary>
        /// Get type of response code
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public static HCommandRCType GetCommandRCType(byte rc)
        {
            // Check Success
            if (rc == 0)
            {
                return HCommandRCType.Success;
            }
            // Check Single Error range
            else if ((1 <= rc && rc <= 7) ||
                (16 <= rc && rc <= 23) ||
                (32 <= rc && rc <= 64))
            {
                // Byte 64 lands here as well, since the third range runs from 32 to 64 inclusive.
                return HCommandRCType.SingleError;
            }
            // Check Multiple Error range
            else if ((9 <= rc && rc <= 13) ||
                rc == 15 || rc == 28 || rc == 29 ||
                (65 <= rc && rc <= 95))
            {
                // The ranges checked here are not fully covered by the table: 13, 15, 28 and 65 to
                // 95 get a type from this method but have no meaning key in the table.
                return HCommandRCType.MultipleError;
            }
            // Check Single Warning range
            else if ((24 <= rc && rc <= 27) || (96 <= rc && rc <= 111))
            {
                // Codes 24 to 27 and 96 to 111 are in the table but have no meaning key, so their
                // message is always "Undefined".
                return HCommandRCType.SingleWarning;
            }
            // Check Multiple Warning range
            else if (rc == 8 || rc == 14 || rc == 30 || rc == 31 ||
                (112 <= rc && rc <= 127))
            {
                // Only 8 and 14 have meaning keys; 30, 31 and 112 to 127 get a type but no
                // message.
                return HCommandRCType.MultipleWarning;
            }
            else
            {
                // Codes above 127 that no range covers fall through to here.
                return HCommandRCType.Unknown;
            }
        }

        /// <summary>
        /// Get message of HART Command Response Code Message
        /// </summary>
        /// <param name="cmd">The HART Command from Response/Request</param>
        /// <param name="rsCode">The  HART Command Response code.</param>
        /// <returns>Key:Meaning Key / Value:Localized Description</returns>
        public static KeyValuePair<string, string> GetCommandResponseCodeMessage(byte cmd, byte rsCode)
        {
            // Both stay null until a table entry matches, and an unmatched code is handled as
            // undefined below.
            string strMsgKey = null;
            string strMsgValue = null;

            // check from defind RC list
            foreach (HCommandRC rc in ResponseCodes)
            {
                // The first entry with this code wins, so a duplicate code later in the table
                // would never be reached.
                if (rc.Code == rsCode)
                {
                    // For entries with several meanings, the command byte picks the meaning. An
                    // entry built without a key gives back an empty key here, which is treated as
                    // undefined.
                    strMsgKey = rc.GetMeaningKey(cmd);
                    break;
                }
            }

            // If no any message key found, the return undefined key
            if (string.IsNullOrEmpty (strMsgKey))
            {
                // Example: code 1 has no key, so the result is ("RC_Undefined", "Undefined").
                strMsgKey = RC_Undefined_KEY;
            }

            // Find out exactly localized message
            if (strDefaultDict.ContainsKey(strMsgKey)) 
                strMsgValue = strDefaultDict[strMsgKey];
            else  
                strMsgValue = "Undefined";

            // return Key / localized Description message
            return new KeyValuePair<string, string>(strMsgKey, strMsgValue);
        }


    }
}

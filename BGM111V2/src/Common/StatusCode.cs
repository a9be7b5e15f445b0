/*
 * Gives names to the status values a device sends back, so a raw unsigned number can be cast to
 * StatusCode, compared against a member and printed. The members fall into families by range:
 * generic and extra low codes from 0x0 to 0x50, Bluetooth host codes at 0x400, mesh codes at 0x500
 * and Wi-Fi codes at 0xb00, then controller, attribute, SMP and mesh foundation codes at 0x1000,
 * 0x1100, 0x1200 and 0x1300. Within a family the low byte picks the entry: for 0x110a, value &
 * 0xFF00 is 0x1100 and value & 0xFF is 0x0a. Many values inside these ranges have no member, so a
 * cast can give an unnamed value.
 */
namespace BGM111V2.Common
{
    /// <summary>
    /// Status values are grouped by range: generic codes sit below 0x100 and each other family is
    /// marked by a higher prefix, so a value's group can be read from its upper bits.
    /// </summary>
    public enum StatusCode : uint
    {
	    //Generic Codes
        SL_STATUS_OK                        =            0x0,
        /// <summary>
        /// Ok is a second name for the value 0, so Ok == SL_STATUS_OK is true and either name works
        /// in a comparison. Because two names share one value, turning 0 back into text does not
        /// settle which name appears, so compare numerically rather than by the printed string.
        /// </summary>
        Ok                                  =            SL_STATUS_OK,
        /// <summary>
        /// Zero means success and every nonzero member is an error or a non-success state, so
        /// callers should compare against SL_STATUS_OK rather than test for a particular failure.
        /// </summary>
        SL_STATUS_FAIL                      =            0x1,
        /// <summary>
        /// From 0x1 upward the generic values follow each other without a gap up to 0x3E, so any
        /// raw value in that span casts to a named member; for example, (StatusCode)0x7 is
        /// SL_STATUS_TIMEOUT.
        /// </summary>
        SL_STATUS_INVALID_STATE             =            0x2,
        /// <summary>
        /// This and the other low values up to 0x3E are generic codes that any subsystem may
        /// return.
        /// </summary>
        SL_STATUS_NOT_READY                 =            0x3,
        SL_STATUS_BUSY                      =            0x4,
        SL_STATUS_IN_PROGRESS               =            0x5,
        SL_STATUS_ABORT                     =            0x6,
        /// <summary>
        /// SL_STATUS_IO_TIMEOUT at 0x30, SL_STATUS_WIFI_CONNECTION_TIMEOUT at 0xb1c and
        /// SL_STATUS_BT_CTRL_CONNECTION_TIMEOUT at 0x1008 are separate values, so a check against
        /// this 0x7 alone does not match any of them.
        /// </summary>
        SL_STATUS_TIMEOUT                   =            0x7,
        SL_STATUS_PERMISSION                =            0x8,
        SL_STATUS_WOULD_BLOCK               =            0x9,
        SL_STATUS_IDLE                      =            0xA,
        SL_STATUS_IS_WAITING                =            0xB,
        SL_STATUS_NONE_WAITING              =            0xC,
        SL_STATUS_SUSPENDED                 =            0xD,
        SL_STATUS_NOT_AVAILABLE             =            0xE,
        SL_STATUS_NOT_SUPPORTED             =            0xF,
        SL_STATUS_INITIALIZATION            =            0x10,
        SL_STATUS_NOT_INITIALIZED           =            0x11,
        SL_STATUS_ALREADY_INITIALIZED       =            0x12,
        SL_STATUS_DELETED                   =            0x13,
        SL_STATUS_ISR                       =            0x14,
        SL_STATUS_NETWORK_UP                =            0x15,
        SL_STATUS_NETWORK_DOWN              =            0x16,
        SL_STATUS_NOT_JOINED                =            0x17,
        SL_STATUS_NO_BEACONS                =            0x18,
        SL_STATUS_ALLOCATION_FAILED         =            0x19,
        SL_STATUS_NO_MORE_RESOURCE          =            0x1A,
        SL_STATUS_EMPTY                     =            0x1B,
        SL_STATUS_FULL                      =            0x1C,
        SL_STATUS_WOULD_OVERFLOW            =            0x1D,
        SL_STATUS_HAS_OVERFLOWED            =            0x1E,
        SL_STATUS_OWNERSHIP                 =            0x1F,
        SL_STATUS_IS_OWNER                  =            0x20,
        /// <summary>
        /// From 0x21 to 0x2C every value except 0x22 has an INVALID_ name, so a range test over
        /// that span would also catch SL_STATUS_NULL_POINTER.
        /// </summary>
        SL_STATUS_INVALID_PARAMETER         =            0x21,
        SL_STATUS_NULL_POINTER              =            0x22,
        SL_STATUS_INVALID_CONFIGURATION     =            0x23,
        SL_STATUS_INVALID_MODE              =            0x24,
        SL_STATUS_INVALID_HANDLE            =            0x25,
        SL_STATUS_INVALID_TYPE              =            0x26,
        SL_STATUS_INVALID_INDEX             =            0x27,
        SL_STATUS_INVALID_RANGE             =            0x28,
        SL_STATUS_INVALID_KEY               =            0x29,
        SL_STATUS_INVALID_CREDENTIALS       =            0x2A,
        SL_STATUS_INVALID_COUNT             =            0x2B,
        SL_STATUS_INVALID_SIGNATURE         =            0x2C,
        SL_STATUS_NOT_FOUND                 =            0x2D,
        SL_STATUS_ALREADY_EXISTS            =            0x2E,
        SL_STATUS_IO                        =            0x2F,
        SL_STATUS_IO_TIMEOUT                =            0x30,
        /// <summary>
        /// The four transmit values take 0x31 to 0x34 in a row, and the single receive value
        /// follows at 0x35.
        /// </summary>
        SL_STATUS_TRANSMIT                  =            0x31,
        SL_STATUS_TRANSMIT_UNDERFLOW        =            0x32,
        SL_STATUS_TRANSMIT_INCOMPLETE       =            0x33,
        SL_STATUS_TRANSMIT_BUSY             =            0x34,
        SL_STATUS_RECEIVE                   =            0x35,
        SL_STATUS_OBJECT_READ               =            0x36,
        SL_STATUS_OBJECT_WRITE              =            0x37,
        SL_STATUS_MESSAGE_TOO_LONG          =            0x38,
        /// <summary>
        /// The two version-mismatch values, 0x39 and 0x3A, are followed by the four flash values
        /// from 0x3B to 0x3E, which are the last generic members.
        /// </summary>
        SL_STATUS_EEPROM_MFG_VERSION_MISMATCH   =        0x39,
        SL_STATUS_EEPROM_STACK_VERSION_MISMATCH =        0x3A,
        SL_STATUS_FLASH_WRITE_INHIBITED     =            0x3B,
        SL_STATUS_FLASH_VERIFY_FAILED       =            0x3C,
        SL_STATUS_FLASH_PROGRAM_FAILED      =            0x3D,
        /// <summary>
        /// The generic block ends here at 0x3E; the MAC block below resumes the same numbering at
        /// 0x3F, so a new generic code cannot take 0x3F onward without a clash.
        /// </summary>
        SL_STATUS_FLASH_ERASE_FAILED        =            0x3E,

	    //Wi-Fi Codes
        SL_STATUS_WIFI_INVALID_KEY =          0xb01,
        /// <summary>
        /// The Wi-Fi values share the 0x0b00 prefix: 0xb02 &amp; 0xFF00 gives 0x0b00, and the low
        /// byte 0x02 places this value right after 0xb01.
        /// </summary>
        SL_STATUS_WIFI_FIRMWARE_DOWNLOAD_TIMEOUT =          0xb02,
        SL_STATUS_WIFI_UNSUPPORTED_MESSAGE_ID =          0xb03,
        SL_STATUS_WIFI_WARNING =          0xb04,
        /// <summary>
        /// 0xb05 ends the first run of Wi-Fi values, five in a row from 0xb01.
        /// </summary>
        SL_STATUS_WIFI_NO_PACKET_TO_RECEIVE =          0xb05,
        /// <summary>
        /// 0xb06 and 0xb07 are skipped here, so casting those raw values gives an unnamed enum
        /// value rather than an error.
        /// </summary>
        SL_STATUS_WIFI_SLEEP_GRANTED =          0xb08,
        SL_STATUS_WIFI_SLEEP_NOT_GRANTED =          0xb09,
        /// <summary>
        /// The numbering jumps from 0xb09 to 0xb10; members are not contiguous, so never iterate a
        /// range and assume every value is named.
        /// </summary>
        SL_STATUS_WIFI_SECURE_LINK_MAC_KEY_ERROR =          0xb10,
        SL_STATUS_WIFI_SECURE_LINK_MAC_KEY_ALREADY_BURNED =          0xb11,
        SL_STATUS_WIFI_SECURE_LINK_RAM_MODE_NOT_ALLOWED =          0xb12,
        SL_STATUS_WIFI_SECURE_LINK_FAILED_UNKNOWN_MODE =          0xb13,
        SL_STATUS_WIFI_SECURE_LINK_EXCHANGE_FAILED =          0xb14,
        /// <summary>
        /// 0xb15 to 0xb17 have no member, so after SL_STATUS_WIFI_SECURE_LINK_EXCHANGE_FAILED at
        /// 0xb14 the next named value is this one at 0xb18, and the run then continues without a
        /// gap to 0xb20.
        /// </summary>
        SL_STATUS_WIFI_WRONG_STATE =          0xb18,
        SL_STATUS_WIFI_CHANNEL_NOT_ALLOWED =          0xb19,
        SL_STATUS_WIFI_NO_MATCHING_AP =          0xb1a,
        SL_STATUS_WIFI_CONNECTION_ABORTED =          0xb1b,
        SL_STATUS_WIFI_CONNECTION_TIMEOUT =          0xb1c,
        SL_STATUS_WIFI_CONNECTION_REJECTED_BY_AP =          0xb1d,
        SL_STATUS_WIFI_CONNECTION_AUTH_FAILURE =          0xb1e,
        SL_STATUS_WIFI_RETRY_EXCEEDED =          0xb1f,
        /// <summary>
        /// 0xb20 is the highest Wi-Fi value. The Wi-Fi members are declared before the MAC members
        /// yet have higher values, and Enum.GetValues sorts by value, so it lists the MAC block
        /// first.
        /// </summary>
        SL_STATUS_WIFI_TX_LIFETIME_EXCEEDED =          0xb20,

	    //MAC STATUS CODES
        SL_STATUS_MAC_NO_DATA =                      0x3F,
        /// <summary>
        /// These values carry on straight from the generic block and run without a gap to 0x50, so
        /// Enum.IsDefined is true for every value from 0x0 to 0x50.
        /// </summary>
        SL_STATUS_MAC_NO_ACK_RECEIVED =              0x40,
        SL_STATUS_MAC_INDIRECT_TIMEOUT =             0x41,
        SL_STATUS_MAC_UNKNOWN_HEADER_TYPE =          0x42,
        SL_STATUS_MAC_ACK_HEADER_TYPE     =          0x43,
        SL_STATUS_MAC_COMMAND_TRANSMIT_FAILURE =     0x44,
        /// <summary>
        /// This value and the ones after it in the block are not MAC-specific despite the heading;
        /// they only extend the shared low range.
        /// </summary>
        SL_STATUS_CLI_STORAGE_NVM_OPEN_ERROR   =     0x45,
        SL_STATUS_SECURITY_IMAGE_CHECKSUM_ERROR   =  0x46,
        SL_STATUS_SECURITY_DECRYPT_ERROR       =     0x47,
        SL_STATUS_COMMAND_IS_INVALID           =     0x48,
        SL_STATUS_COMMAND_TOO_LONG             =     0x49,
        SL_STATUS_COMMAND_INCOMPLETE           =     0x4A,
        SL_STATUS_BUS_ERROR                    =     0x4B,
        SL_STATUS_CCA_FAILURE                  =     0x4C,
        SL_STATUS_MAC_SCANNING                 =     0x4D,
        SL_STATUS_MAC_INCORRECT_SCAN_TYPE      =     0x4E,
        SL_STATUS_INVALID_CHANNEL_MASK         =     0x4F,
        /// <summary>
        /// 0x50 is the highest named value below 0x100. Values from 0x51 to 0xFF have no member, so
        /// casting one of them gives a StatusCode that prints as its number.
        /// </summary>
        SL_STATUS_BAD_SCAN_DURATION            =     0x50,

	    //Bluetooth Codes
        SL_STATUS_BT_OUT_OF_BONDS                                                =    0x0000402,
        /// <summary>
        /// Gaps such as 0x405 and 0x409 have no member; a returned value there will not match any
        /// name.
        /// </summary>
        SL_STATUS_BT_UNSPECIFIED                                                 =    0x0000403,
        /// <summary>
        /// The Bluetooth host values use the 0x0400 prefix: for 0x404, value &amp; 0xFF00 is 0x0400
        /// and value &amp; 0xFF is 0x04.
        /// </summary>
        SL_STATUS_BT_HARDWARE                                                    =    0x0000404,
        SL_STATUS_BT_NO_BONDING                                                  =    0x0000406,
        SL_STATUS_BT_CRYPTO                                                      =    0x0000407,
        SL_STATUS_BT_DATA_CORRUPTED                                              =    0x0000408,
        SL_STATUS_BT_INVALID_SYNC_HANDLE                                         =    0x000040a,
        SL_STATUS_BT_INVALID_MODULE_ACTION                                       =    0x000040b,
        SL_STATUS_BT_RADIO                                                       =    0x000040c,
        /// <summary>
        /// The L2CAP channel errors are kept together from 0x40d to 0x417 within the same 0x400
        /// family.
        /// </summary>
        SL_STATUS_BT_L2CAP_REMOTE_DISCONNECTED                                   =    0x000040d,
        SL_STATUS_BT_L2CAP_LOCAL_DISCONNECTED                                    =    0x000040e,
        SL_STATUS_BT_L2CAP_CID_NOT_EXIST                                         =    0x000040f,
        SL_STATUS_BT_L2CAP_LE_DISCONNECTED                                       =    0x0000410,
        /// <summary>
        /// 0x411 has no member, so the L2CAP values skip from SL_STATUS_BT_L2CAP_LE_DISCONNECTED at
        /// 0x410 to this one at 0x412.
        /// </summary>
        SL_STATUS_BT_L2CAP_FLOW_CONTROL_VIOLATED                                 =    0x0000412,
        SL_STATUS_BT_L2CAP_FLOW_CONTROL_CREDIT_OVERFLOWED                        =    0x0000413,
        SL_STATUS_BT_L2CAP_NO_FLOW_CONTROL_CREDIT                                =    0x0000414,
        SL_STATUS_BT_L2CAP_CONNECTION_REQUEST_TIMEOUT                            =    0x0000415,
        SL_STATUS_BT_L2CAP_INVALID_CID                                           =    0x0000416,
        SL_STATUS_BT_L2CAP_WRONG_STATE                                           =    0x0000417,
        /// <summary>
        /// 0x418 to 0x41a are unnamed. The two PS values resume the family at 0x41b, and the family
        /// ends at 0x41e.
        /// </summary>
        SL_STATUS_BT_PS_STORE_FULL                                               =    0x000041b,
        SL_STATUS_BT_PS_KEY_NOT_FOUND                                            =    0x000041c,
        SL_STATUS_BT_APPLICATION_MISMATCHED_OR_INSUFFICIENT_SECURITY             =    0x000041d,
        SL_STATUS_BT_APPLICATION_ENCRYPTION_DECRYPTION_ERROR                     =    0x000041e,
        
	    //HCI Controller Codes
        SL_STATUS_BT_CTRL_UNKNOWN_CONNECTION_IDENTIFIER                          =     0x0001002,
        /// <summary>
        /// Controller values are 0x1000 plus one code byte, so 0x1005 is 0x1000 | 0x05. 0x1003 and
        /// 0x1004 have no member, so the family jumps from 0x1002 to here.
        /// </summary>
        SL_STATUS_BT_CTRL_AUTHENTICATION_FAILURE                                 =     0x0001005,
        SL_STATUS_BT_CTRL_PIN_OR_KEY_MISSING                                     =     0x0001006,
        /// <summary>
        /// From 0x1005 through 0x1018 all twenty values are named in a row, across this member and
        /// the ones that follow it.
        /// </summary>
        SL_STATUS_BT_CTRL_MEMORY_CAPACITY_EXCEEDED                               =     0x0001007,
        SL_STATUS_BT_CTRL_CONNECTION_TIMEOUT                                     =     0x0001008,
        SL_STATUS_BT_CTRL_CONNECTION_LIMIT_EXCEEDED                              =     0x0001009,
        SL_STATUS_BT_CTRL_SYNCHRONOUS_CONNECTIONTION_LIMIT_EXCEEDED              =     0x000100a,
        SL_STATUS_BT_CTRL_ACL_CONNECTION_ALREADY_EXISTS                          =     0x000100b,
        SL_STATUS_BT_CTRL_COMMAND_DISALLOWED                                     =     0x000100c,
        SL_STATUS_BT_CTRL_CONNECTION_REJECTED_DUE_TO_LIMITED_RESOURCES           =     0x000100d,
        SL_STATUS_BT_CTRL_CONNECTION_REJECTED_DUE_TO_SECURITY_REASONS            =     0x000100e,
        SL_STATUS_BT_CTRL_CONNECTION_REJECTED_DUE_TO_UNACCEPTABLE_BD_ADDR        =     0x000100f,
        SL_STATUS_BT_CTRL_CONNECTION_ACCEPT_TIMEOUT_EXCEEDED                     =     0x0001010,
        SL_STATUS_BT_CTRL_UNSUPPORTED_FEATURE_OR_PARAMETER_VALUE                 =     0x0001011,
        SL_STATUS_BT_CTRL_INVALID_COMMAND_PARAMETERS                             =     0x0001012,
        /// <summary>
        /// 0x1013, 0x1016 and 0x1008 commonly arrive as disconnect reasons, so code that reads a
        /// disconnection reason compares against these members.
        /// </summary>
        SL_STATUS_BT_CTRL_REMOTE_USER_TERMINATED                                 =     0x0001013,
        /// <summary>
        /// This name is longer than the column width, so its alignment differs; the value still
        /// follows the 0x1000 plus HCI code rule.
        /// </summary>
        SL_STATUS_BT_CTRL_REMOTE_DEVICE_TERMINATED_CONNECTION_DUE_TO_LOW_RESOURCES = 0x0001014,
        SL_STATUS_BT_CTRL_REMOTE_POWERING_OFF                                    =     0x0001015,
        SL_STATUS_BT_CTRL_CONNECTION_TERMINATED_BY_LOCAL_HOST                    =     0x0001016,
        SL_STATUS_BT_CTRL_REPEATED_ATTEMPTS                                      =     0x0001017,
        SL_STATUS_BT_CTRL_PAIRING_NOT_ALLOWED                                    =     0x0001018,
        /// <summary>
        /// 0x1019 is unnamed. After this 0x101a the next member is 0x101f, so 0x101b to 0x101e also
        /// cast to unnamed values.
        /// </summary>
        SL_STATUS_BT_CTRL_UNSUPPORTED_REMOTE_FEATURE                             =     0x000101a,
        SL_STATUS_BT_CTRL_UNSPECIFIED_ERROR                                      =     0x000101f,
        /// <summary>
        /// 0x1020 and 0x1021 have no member, and the controller values from here on are sparse, so
        /// Enum.IsDefined tells whether a raw value read from a device has a name before it is
        /// printed or switched on.
        /// </summary>
        SL_STATUS_BT_CTRL_LL_RESPONSE_TIMEOUT                                    =     0x0001022,
        SL_STATUS_BT_CTRL_LL_PROCEDURE_COLLISION                                 =     0x0001023,
        SL_STATUS_BT_CTRL_ENCRYPTION_MODE_NOT_ACCEPTABLE                         =     0x0001025,
        SL_STATUS_BT_CTRL_LINK_KEY_CANNOT_BE_CHANGED                             =     0x0001026,
        SL_STATUS_BT_CTRL_INSTANT_PASSED                                         =     0x0001028,
        SL_STATUS_BT_CTRL_PAIRING_WITH_UNIT_KEY_NOT_SUPPORTED                    =     0x0001029,
        SL_STATUS_BT_CTRL_DIFFERENT_TRANSACTION_COLLISION                        =     0x000102a,
        SL_STATUS_BT_CTRL_CHANNEL_ASSESSMENT_NOT_SUPPORTED                       =     0x000102e,
        SL_STATUS_BT_CTRL_INSUFFICIENT_SECURITY                                  =     0x000102f,
        SL_STATUS_BT_CTRL_PARAMETER_OUT_OF_MANDATORY_RANGE                       =     0x0001030,
        /// <summary>
        /// 0x1031 to 0x1036 are unnamed. The run that ends at 0x1030 resumes here at 0x1037 and
        /// goes on without a gap to 0x1040.
        /// </summary>
        SL_STATUS_BT_CTRL_SIMPLE_PAIRING_NOT_SUPPORTED_BY_HOST                   =     0x0001037,
        SL_STATUS_BT_CTRL_HOST_BUSY_PAIRING                                      =     0x0001038,
        SL_STATUS_BT_CTRL_CONNECTION_REJECTED_DUE_TO_NO_SUITABLE_CHANNEL_FOUND   =     0x0001039,
        SL_STATUS_BT_CTRL_CONTROLLER_BUSY                                        =     0x000103a,
        SL_STATUS_BT_CTRL_UNACCEPTABLE_CONNECTION_INTERVAL                       =     0x000103b,
        SL_STATUS_BT_CTRL_ADVERTISING_TIMEOUT                                    =     0x000103c,
        SL_STATUS_BT_CTRL_CONNECTION_TERMINATED_DUE_TO_MIC_FAILURE               =     0x000103d,
        SL_STATUS_BT_CTRL_CONNECTION_FAILED_TO_BE_ESTABLISHED                    =     0x000103e,
        SL_STATUS_BT_CTRL_MAC_CONNECTION_FAILED                                  =     0x000103f,
        /// <summary>
        /// 0x1040 reports a rejected clock change that is still being handled another way, so it
        /// should not be treated like a hard failure without checking.
        /// </summary>
        SL_STATUS_BT_CTRL_COARSE_CLOCK_ADJUSTMENT_REJECTED_BUT_WILL_TRY_TO_ADJUST_USING_CLOCK_DRAGGING =  0x0001040,
        /// <summary>
        /// 0x1041 has no member. 0x1042 to 0x1045 close the controller family, whose highest named
        /// low byte is 0x45.
        /// </summary>
        SL_STATUS_BT_CTRL_UNKNOWN_ADVERTISING_IDENTIFIER                         =     0x0001042,
        SL_STATUS_BT_CTRL_LIMIT_REACHED                                          =     0x0001043,
        SL_STATUS_BT_CTRL_OPERATION_CANCELLED_BY_HOST                            =     0x0001044,
        SL_STATUS_BT_CTRL_PACKET_TOO_LONG                                        =     0x0001045,

	    //ATT Errors
        SL_STATUS_BT_ATT_INVALID_HANDLE                                          =     0x00001101,
        /// <summary>
        /// Attribute values are 0x1100 plus the code byte and run without a gap from 0x1101 to
        /// 0x1113. The extra leading zeros in these literals do not change the value.
        /// </summary>
        SL_STATUS_BT_ATT_READ_NOT_PERMITTED                                      =     0x00001102,
        SL_STATUS_BT_ATT_WRITE_NOT_PERMITTED                                     =     0x00001103,
        SL_STATUS_BT_ATT_INVALID_PDU                                             =     0x00001104,
        SL_STATUS_BT_ATT_INSUFFICIENT_AUTHENTICATION                             =     0x00001105,
        SL_STATUS_BT_ATT_REQUEST_NOT_SUPPORTED                                   =     0x00001106,
        SL_STATUS_BT_ATT_INVALID_OFFSET                                          =     0x00001107,
        SL_STATUS_BT_ATT_INSUFFICIENT_AUTHORIZATION                              =     0x00001108,
        SL_STATUS_BT_ATT_PREPARE_QUEUE_FULL                                      =     0x00001109,
        SL_STATUS_BT_ATT_ATT_NOT_FOUND                                           =     0x0000110a,
        SL_STATUS_BT_ATT_ATT_NOT_LONG                                            =     0x0000110b,
        SL_STATUS_BT_ATT_INSUFFICIENT_ENC_KEY_SIZE                               =     0x0000110c,
        SL_STATUS_BT_ATT_INVALID_ATT_LENGTH                                      =     0x0000110d,
        SL_STATUS_BT_ATT_UNLIKELY_ERROR                                          =     0x0000110e,
        SL_STATUS_BT_ATT_INSUFFICIENT_ENCRYPTION                                 =     0x0000110f,
        SL_STATUS_BT_ATT_UNSUPPORTED_GROUP_TYPE                                  =     0x00001110,
        SL_STATUS_BT_ATT_INSUFFICIENT_RESOURCES                                  =     0x00001111,
        SL_STATUS_BT_ATT_OUT_OF_SYNC                                             =     0x00001112,
        /// <summary>
        /// After 0x1113 nothing is named until 0x1180, so every value from 0x1114 to 0x117f casts
        /// to an unnamed member.
        /// </summary>
        SL_STATUS_BT_ATT_VALUE_NOT_ALLOWED                                       =     0x00001113,
        /// <summary>
        /// 0x1180 is the start of the application error area; values from a peer application may
        /// fall in this region without a named member.
        /// </summary>
        SL_STATUS_BT_ATT_APPLICATION                                             =     0x00001180,
        /// <summary>
        /// The codes from 0x11fc to 0x11ff sit at the top of the ATT byte range and are common
        /// profile errors rather than core protocol errors.
        /// </summary>
        SL_STATUS_BT_ATT_WRITE_REQUEST_REJECTED                                  =     0x000011fc,
        /// <summary>
        /// 0x11fd keeps the 0x1100 prefix, since 0x11fd &amp; 0xFF00 is 0x1100, so a family check
        /// on the upper byte still groups it with the other attribute values.
        /// </summary>
        SL_STATUS_BT_ATT_CLIENT_CHARACTERISTIC_CONFIGURATION_DESCRIPTOR_IMPROPERLY_CONFIGURED =     0x000011fd,
        SL_STATUS_BT_ATT_PROCEDURE_ALREADY_IN_PROGRESS                           =     0x000011fe,
        /// <summary>
        /// 0x11ff is the top of the 0x1100 family. One higher is 0x1200, where the SMP values
        /// begin.
        /// </summary>
        SL_STATUS_BT_ATT_OUT_OF_RANGE                                            =     0x000011ff,

	    //SM Errors
        SL_STATUS_BT_SMP_PASSKEY_ENTRY_FAILED                                    =     0x00001201,
        /// <summary>
        /// SMP values are 0x1200 plus the code byte and run without a gap from 0x1201 to 0x120e,
        /// fourteen members in all.
        /// </summary>
        SL_STATUS_BT_SMP_OOB_NOT_AVAILABLE                                       =     0x00001202,
        SL_STATUS_BT_SMP_AUTHENTICATION_REQUIREMENTS                             =     0x00001203,
        SL_STATUS_BT_SMP_CONFIRM_VALUE_FAILED                                    =     0x00001204,
        SL_STATUS_BT_SMP_PAIRING_NOT_SUPPORTED                                   =     0x00001205,
        SL_STATUS_BT_SMP_ENCRYPTION_KEY_SIZE                                     =     0x00001206,
        SL_STATUS_BT_SMP_COMMAND_NOT_SUPPORTED                                   =     0x00001207,
        SL_STATUS_BT_SMP_UNSPECIFIED_REASON                                      =     0x00001208,
        SL_STATUS_BT_SMP_REPEATED_ATTEMPTS                                       =     0x00001209,
        SL_STATUS_BT_SMP_INVALID_PARAMETERS                                      =     0x0000120a,
        SL_STATUS_BT_SMP_DHKEY_CHECK_FAILED                                      =     0x0000120b,
        SL_STATUS_BT_SMP_NUMERIC_COMPARISON_FAILED                               =     0x0000120c,
        SL_STATUS_BT_SMP_BREDR_PAIRING_IN_PROGRESS                               =     0x0000120d,
        /// <summary>
        /// 0x120e is the last SMP value, so a raw value from 0x120f to 0x12ff casts to an unnamed
        /// member.
        /// </summary>
        SL_STATUS_BT_SMP_CROSS_TRANSPORT_KEY_DERIVATION_GENERATION_NOT_ALLOWED   =     0x0000120e,

	    //Mesh Errors
        SL_STATUS_BT_MESH_ALREADY_EXISTS                               =    0x00000501,
        /// <summary>
        /// Mesh values use the 0x0500 prefix, next to the 0x0400 Bluetooth host family, and run
        /// without a gap from 0x501 to 0x515, twenty-one members in all.
        /// </summary>
        SL_STATUS_BT_MESH_DOES_NOT_EXIST                               =    0x00000502,
        SL_STATUS_BT_MESH_LIMIT_REACHED                                =    0x00000503,
        SL_STATUS_BT_MESH_INVALID_ADDRESS                              =    0x00000504,
        SL_STATUS_BT_MESH_MALFORMED_DATA                               =    0x00000505,
        SL_STATUS_BT_MESH_ALREADY_INITIALIZED                          =    0x00000506,
        SL_STATUS_BT_MESH_NOT_INITIALIZED                              =    0x00000507,
        SL_STATUS_BT_MESH_NO_FRIEND_OFFER                              =    0x00000508,
        /// <summary>
        /// Every value from 0x509 to 0x511 has PROV in its name. While no other member is added
        /// inside that span, a range test from 0x509 to 0x511 picks out exactly these.
        /// </summary>
        SL_STATUS_BT_MESH_PROV_LINK_CLOSED                             =    0x00000509,
        SL_STATUS_BT_MESH_PROV_INVALID_PDU                             =    0x0000050a,
        SL_STATUS_BT_MESH_PROV_INVALID_PDU_FORMAT                      =    0x0000050b,
        SL_STATUS_BT_MESH_PROV_UNEXPECTED_PDU                          =    0x0000050c,
        SL_STATUS_BT_MESH_PROV_CONFIRMATION_FAILED                     =    0x0000050d,
        SL_STATUS_BT_MESH_PROV_OUT_OF_RESOURCES                        =    0x0000050e,
        SL_STATUS_BT_MESH_PROV_DECRYPTION_FAILED                       =    0x0000050f,
        SL_STATUS_BT_MESH_PROV_UNEXPECTED_ERROR                        =    0x00000510,
        SL_STATUS_BT_MESH_PROV_CANNOT_ASSIGN_ADDR                      =    0x00000511,
        SL_STATUS_BT_MESH_ADDRESS_TEMPORARILY_UNAVAILABLE              =    0x00000512,
        SL_STATUS_BT_MESH_ADDRESS_ALREADY_USED                         =    0x00000513,
        SL_STATUS_BT_MESH_PUBLISH_NOT_CONFIGURED                       =    0x00000514,
        SL_STATUS_BT_MESH_APP_KEY_NOT_BOUND                            =    0x00000515,

	    //Non-standard Foundation Model Codes
        SL_STATUS_BT_MESH_FOUNDATION_INVALID_ADDRESS        =             0x0001301,
        /// <summary>
        /// Foundation values are 0x1300 plus the code byte and run from 0x1301 to 0x1311 with no
        /// gap, seventeen members; 0x1300 itself is unnamed.
        /// </summary>
        SL_STATUS_BT_MESH_FOUNDATION_INVALID_MODEL          =             0x0001302,
        SL_STATUS_BT_MESH_FOUNDATION_INVALID_APP_KEY        =             0x0001303,
        SL_STATUS_BT_MESH_FOUNDATION_INVALID_NET_KEY        =             0x0001304,
        /// <summary>
        /// SL_STATUS_BT_ATT_INSUFFICIENT_RESOURCES at 0x1111 ends in the same words but has a
        /// different value, so a check for one does not match the other.
        /// </summary>
        SL_STATUS_BT_MESH_FOUNDATION_INSUFFICIENT_RESOURCES =             0x0001305,
        SL_STATUS_BT_MESH_FOUNDATION_KEY_INDEX_EXISTS       =             0x0001306,
        SL_STATUS_BT_MESH_FOUNDATION_INVALID_PUBLISH_PARAMS =             0x0001307,
        SL_STATUS_BT_MESH_FOUNDATION_NOT_SUBSCRIBE_MODEL    =             0x0001308,
        SL_STATUS_BT_MESH_FOUNDATION_STORAGE_FAILURE        =             0x0001309,
        SL_STATUS_BT_MESH_FOUNDATION_NOT_SUPPORTED          =             0x000130a,
        SL_STATUS_BT_MESH_FOUNDATION_CANNOT_UPDATE          =             0x000130b,
        SL_STATUS_BT_MESH_FOUNDATION_CANNOT_REMOVE          =             0x000130c,
        SL_STATUS_BT_MESH_FOUNDATION_CANNOT_BIND            =             0x000130d,
        SL_STATUS_BT_MESH_FOUNDATION_TEMPORARILY_UNABLE     =             0x000130e,
        SL_STATUS_BT_MESH_FOUNDATION_CANNOT_SET             =             0x000130f,
        SL_STATUS_BT_MESH_FOUNDATION_UNSPECIFIED            =             0x0001310,
        /// <summary>
        /// 0x1311 is the largest value in the enum, well within 16 bits even though the underlying
        /// type is uint. No trailing comma follows it, so a member added after it needs one here.
        /// </summary>
        SL_STATUS_BT_MESH_FOUNDATION_INVALID_BINDING        =             0x0001311
    }
}

/*
 * Result codes for an L2CAP connection-oriented channel request, sized to one byte; zero means
 * success and each other value names a reason for refusal.
 */
namespace BGM111V2.Common
{
    public enum l2capCocConnectionResult : byte
    {
        /// <summary>
        /// The values skip 0x01 and 0x03.
        /// </summary>
        sl_bt_l2cap_connection_successful = 0x00,
        sl_bt_l2cap_le_psm_not_supported = 0x02,
        sl_bt_l2cap_no_resources_available = 0x04,
        sl_bt_l2cap_insufficient_authentication = 0x05,
        sl_bt_l2cap_insufficient_authorization = 0x06,
        sl_bt_l2cap_insufficient_encryption_key_size = 0x07,
        sl_bt_l2cap_insufficient_encryption = 0x08,
        sl_bt_l2cap_invalid_source_cid = 0x09,
        sl_bt_l2cap_source_cid_already_allocated = 0x0A,
        sl_bt_l2cap_unacceptable_parameters = 0x0B
    }
}

/*
 * Names Bluetooth ATT protocol opcodes as byte values, so each casts directly to or from the
 * opcode byte. Each response opcode is its request opcode plus one.
 */
namespace BGM111V2.Common
{
    public enum attOpcode : byte
    {
        sl_bt_gatt_read_by_type_request = 0x08,
        sl_bt_gatt_read_by_type_response = 0x09,
        sl_bt_gatt_read_request = 0x0a,
        sl_bt_gatt_read_response = 0x0b,
        sl_bt_gatt_read_blob_request = 0x0c,
        sl_bt_gatt_read_blob_response = 0x0d,
        sl_bt_gatt_read_multiple_request = 0x0e,
        sl_bt_gatt_read_multiple_response = 0x0f,
        sl_bt_gatt_write_request = 0x12,
        sl_bt_gatt_write_response = 0x13,
        /// <summary>
        /// 0x52 is the write request 0x12 with the ATT command flag 0x40 set, so it has no response
        /// opcode.
        /// </summary>
        sl_bt_gatt_write_command = 0x52,
        sl_bt_gatt_prepare_write_request = 0x16,
        sl_bt_gatt_prepare_write_response = 0x17,
        sl_bt_gatt_execute_write_request = 0x18,
        sl_bt_gatt_execute_write_response = 0x19,
        sl_bt_gatt_handle_value_notification = 0x1b,
        sl_bt_gatt_handle_value_indication = 0x1d
    }
}

/*
 * Declares the bonding-key and IO-capability enums. BodingKey keeps the default int backing type,
 * while IoCapability is byte-backed.
 */
namespace BGM111V2.Security
{
    public enum BodingKey
    {
        /// <summary>
        /// Starts at 1, so default(BodingKey), which is 0, matches no named member.
        /// </summary>
        sl_bt_sm_bonding_key_remote_ltk = 1,

        sl_bt_sm_bonding_key_local_ltk = 2,

        sl_bt_sm_bonding_key_irk = 3,
    }

    public enum IoCapability : byte
    {
        sl_bt_sm_io_capability_displayonly = 0,

        sl_bt_sm_io_capability_displayyesno = 1,

        sl_bt_sm_io_capability_keyboardonly = 2,

        sl_bt_sm_io_capability_noinputnooutput = 3,

        sl_bt_sm_io_capability_keyboarddisplay = 4,
    }
}

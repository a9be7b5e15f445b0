using System.Runtime.InteropServices;

namespace BGM111V2.Common
{
    /* sl_bt_evt_advertiser_scan_request_t */
    [StructLayout(LayoutKind.Sequential)]
    public struct sl_bt_evt_advertiser_scan_request_t
    {
        /// <summary>
        /// Fields are declared in the native event order; reordering them breaks the marshalled
        /// layout.
        /// </summary>
        public /*uint8_t*/ byte handle;          /* The advertising set handle */
        /// <summary>
        /// bd_addr is marshalled inline, so its size fixes where the following byte fields land.
        /// </summary>
        public /*bd_addr*/bd_addr address;      /* The address of the scanning device   */
        public /*uint8_t*/byte addressType;      /* The remote device address type: @ref le_gap_address_type   */
        /// <summary>
        /// Any value other than 0xff means the scanning device is bonded.
        /// </summary>
        public /*uint8_t*/byte bonding;          /* 0xff if the devices are not bonded */
    }

    /* sl_bt_evt_advertiser_periodic_advertising_status_t */
    public struct sl_bt_evt_advertiser_periodic_advertising_status_t
    {
        public /*uint8_t*/byte sid;        /* The advertising set identifier */
        /// <summary>
        /// The native field is four bytes wide, so this must stay uint for the layout to match.
        /// </summary>
        public uint status;     /* Transmission status */
    }
}

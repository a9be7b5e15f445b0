/*
 * Declares plain value types that hold event payloads, one per event kind. None has methods or
 * constructors, so code that fills one sets its fields directly, and a default instance has every
 * numeric field at zero. Several fields reuse enums from the Security and Scanner namespaces;
 * those names resolve under BGM111V2 because this namespace is nested in it. Since these are
 * structs, assigning or passing one copies its fields, so reassigning a field on the copy leaves
 * the original unchanged.
 */
namespace BGM111V2.Common
{
    public struct sl_bt_evt_advertiser_timeout_t
    {
        public byte handle;       
    }

    public struct sl_bt_evt_connection_parameters_t
    {
        public byte connection;

        public ushort interval;

        public ushort latency;

        public ushort timeout;

        /// <summary>
        /// Typed as the ConnectionSecurity enum rather than a raw byte, so a number read from input
        /// must be cast to it. The cast keeps even a value that no enum member names.
        /// </summary>
        public Security.ConnectionSecurity securityMode;

        public ushort txsize;
    }

    public struct sl_bt_evt_cte_receiver_connection_iq_report_t
    {
        public ushort status;

        public byte connection;

        /// <summary>
        /// Kept as a raw byte here, while the connectionless-by-address report below uses the
        /// Scanner.PHYType enum for the same kind of value.
        /// </summary>
        public byte phy;

        public byte channel;

        /// <summary>
        /// Signed byte, so it holds -128 to 127; a negative reading stays negative instead of
        /// wrapping to a large value as it would in a byte.
        /// </summary>
        public sbyte rssi;

        public byte rssiAntennaId;

        public byte cteType;

        public byte slotDurations;

        public ushort eventCounter;

        public uint8array samples;
    }

    public struct sl_bt_evt_cte_receiver_connectionless_iq_report_t
    {
        public ushort status;

        /// <summary>
        /// A ushort, the same type as the sync fields in the sync structs further down, so the
        /// values compare without conversion.
        /// </summary>
        public ushort sync;

        public byte channel;

        public sbyte rssi;

        public byte rssiAntennaId;

        public byte cteType;

        public byte slotDurations;

        public ushort eventCounter;

        public uint8array samples;
    }

    public struct sl_bt_evt_cte_receiver_dtm_iq_report_t
    {
        public ushort status;

        public byte channel;

        public sbyte rssi;

        public byte rssiAntennaId;

        public byte cteType;

        public byte slotDurations;

        public ushort eventCounter;

        public uint8array samples;
    }

    public struct sl_bt_evt_cte_receiver_valmerix_iq_report_t
    {
        public ushort status;

        public bd_addr address;

        /// <summary>
        /// Enum-typed, unlike the scan report struct, which keeps its address type as a raw byte.
        /// </summary>
        public Scanner.AddressType addressType;

        public Scanner.PHYType phy;

        public byte channel;

        public sbyte rssi;

        public byte rssiAntennaId;

        public byte cteType;

        public byte slotDurations;

        public ushort eventCounter;

        public uint8array samples;
    }

    public struct sl_bt_evt_dfu_boot_failure_t
    {
        public ushort reason;
    }

    public struct sl_bt_evt_dfu_boot_t
    {
        public uint version;
    }

    public struct sl_bt_evt_gatt_server_execute_write_completed_t
    {
        public byte connection;

        public ushort result;
    }

    public struct sl_bt_evt_gatt_server_indication_timeout_t
    {
        public byte connection;
    }

    public struct sl_bt_evt_l2cap_coc_channel_disconnected_t
    {
        public byte connection;

        public ushort cid;

        public ushort reason;
    }

    public struct sl_bt_evt_l2cap_coc_connection_request_t
    {
        public byte connection;

        public ushort lePsm;

        public ushort sourceCid;

        public ushort mtu;

        public ushort mps;

        public ushort initialCredit;

        public byte flags;
    }

    public struct sl_bt_evt_l2cap_coc_connection_response_t
    {
        public byte connection;

        public ushort destinationCid;

        public ushort sourceCid;

        public ushort mtu;

        public ushort mps;

        public ushort initialCredit;

        /// <summary>
        /// Unlike the reason and result fields elsewhere, which are plain ushort, this field uses
        /// the l2capCocConnectionResult type.
        /// </summary>
        public l2capCocConnectionResult l2capErrorcode;
    }

    public struct sl_bt_evt_l2cap_coc_data_t
    {
        public byte connection;

        public ushort cid;

        public uint8array data;
    }

    public struct sl_bt_evt_l2cap_coc_le_flow_control_credit_t
    {
        public byte connection;

        public ushort cid;

        public ushort credits;
    }

    public struct sl_bt_evt_l2cap_command_rejected_t
    {
        public byte connection;

        public ushort cid;

        public ushort reason;
    }

    public struct sl_bt_evt_memory_profiler_ram_usage_entry_t
    {
        public uint depth;

        /// <summary>
        /// Like the other counters here, an unsigned 32-bit value that holds 0 to 4294967295.
        /// </summary>
        public uint deptotalSizeth;

        public uint numAllocations;

        public uint numFailedAllocations;

        public uint bytesAllocated;

        public uint peakBytesAllocated;

        uint8array description;
    }

    public struct sl_bt_evt_scanner_scan_report_t
    {
        public byte packetType;

        public bd_addr address;

        /// <summary>
        /// A raw byte instead of the Scanner.AddressType enum used in the bonding entry and sync
        /// structs, so compare it with numbers or cast it before comparing with enum members.
        /// </summary>
        public byte addressType;

        public byte bonding;

        public Scanner.PHYType primaryPhy;

        public Scanner.PHYType secondaryPhy;

        public byte advistisingId;

        /// <summary>
        /// Both power fields are signed bytes, holding -128 to 127, so negative levels keep their
        /// sign.
        /// </summary>
        public sbyte txPower;

        public sbyte rssi;

        public byte channel;

        public ushort periodicInterval;

        public uint8array data;
    }

    public struct sl_bt_evt_sm_bonded_t
    {
        public byte connection;

        public byte bonding;

        /// <summary>
        /// Same enum type as the security field in the connection parameters struct, so the two
        /// values can be compared directly.
        /// </summary>
        public Security.ConnectionSecurity securityMode;
    }

    public struct sl_bt_evt_sm_bonding_failed_t
    {
        public byte connection;

        public ushort reason;
    }

    public struct sl_bt_evt_sm_confirm_bonding_t
    {
        public byte connection;

        public byte bondingHandle;
    }

    public struct sl_bt_evt_sm_confirm_passkey_t
    {
        public byte connection;

        /// <summary>
        /// Held as a 32-bit unsigned number; formatting it with ToString drops leading zeros, so
        /// add padding if a fixed digit count is shown.
        /// </summary>
        public uint passkey;
    }

    public struct sl_bt_evt_sm_list_bonding_entry_t
    {
        public byte bonding;

        public bd_addr address;

        public Scanner.AddressType addressType;
    }

    public struct sl_bt_evt_sm_passkey_display_t
    {
        public byte connection;

        public uint passkey;
    }

    public struct sl_bt_evt_sm_passkey_request_t
    {
        public byte connection;
    }

    public struct sl_bt_evt_sync_closed_t
    {
        public ushort reason;

        /// <summary>
        /// Carries the same ushort type as the sync identifier in the opened and data structs, so
        /// the three events can be matched on that field.
        /// </summary>
        public ushort sync;
    }

    public struct sl_bt_evt_sync_data_t
    {
        public ushort sync;

        public sbyte txPower;

        public sbyte rssi;

        public byte dataStatus;

        public uint8array data;
    }

    public struct sl_bt_evt_sync_opened_t
    {
        public ushort sync;

        public byte advSid;

        public bd_addr address;

        public Scanner.AddressType addressType;

        public Scanner.PHYType advPhy;

        public ushort advInterval;

        public ushort clockAccuracy;

        public byte bonding;
    }

    public struct sl_bt_evt_system_boot_t
    {
        /// <summary>
        /// The four version parts are separate ushort fields, each holding 0 to 65535, so code that
        /// builds a version string joins them itself.
        /// </summary>
        public ushort major;

        public ushort minor;

        public ushort patch;

        public ushort build;

        public uint bootloader;

        public ushort hw;

        public uint hash;
    }

    public struct sl_bt_evt_system_error_t
    {
        public ushort reason;

        public uint8array data;
    }

    public struct sl_bt_evt_system_external_signal_t
    {
        public uint extsignals;
    }

    public struct sl_bt_evt_system_hardware_error_t
    {
        public ushort status;
    }

    public struct sl_bt_evt_system_soft_timer_t
    {
        public byte handle;
    }

    public struct sl_bt_evt_test_dtm_completed_t
    {
        public ushort result;

        public ushort numberOfPackets;
    }

    public struct sl_bt_evt_user_message_to_host_t
    {
        uint8array message;
    }
}

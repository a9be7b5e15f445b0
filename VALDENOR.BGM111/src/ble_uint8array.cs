namespace VALDENOR.BGM111
{
    /// <summary>
    /// Value bytes a BLE peer wrote, as the module's length-prefixed byte field carries them.
    /// </summary>
    public class ble_uint8array : BGM111V2.Common.uint8array
    {
        public ble_uint8array(byte[] bytes)
            : base(bytes)
        {
        }
    }
}

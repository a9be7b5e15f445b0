/*
 * Lists the BLE SDK versions, with Unknown as the default zero value.
 */
using SelreFen.Comm;
using VALDENOR.Core;

namespace VALDENOR.BGM111
{
    public enum BLESDKVersion
    {
        Unknown,
        BGMSDK2_11_5,
        BGMSDK3_2_4
    }
}

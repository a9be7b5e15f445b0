/*
 * Declares byte-backed scan-setting enums. ScanDiscoverMode and ScannerDiscoverMode share the
 * values 0 to 2, so a cast converts one into the other.
 */
namespace BGM111V2.Scanner
{
    public enum ScanDiscoverMode : byte
    {
        DiscoverLimited = 0,
        DiscoverGenerc = 1,
        DiscoverObservation = 2,
    }

    public enum ScanMode : byte
    {
        PassiveScanning = 0,
        ActiveScanning = 1,
    }

    public enum ScannerDiscoverMode : byte
    {
        DiscoverLimited = 0,
        DiscoverGeneric = 1,
        DiscoverObservation = 2,
    }
}

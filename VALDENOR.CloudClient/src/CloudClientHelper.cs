namespace VALDENOR.CloudClient
{
    /// <summary>
    /// Kinds of cloud messages the device handles.
    /// </summary>
    public enum MessageType
    {
        SCPI,
        Relation,
        QRCode
    }

    /// <summary>
    /// Each numbered member's value equals its name, such as _200 = 200. OK and Error are the names the
    /// update server's responses use for success and failure.
    /// </summary>
    public enum ResponseCode
    {
        _200 = 200,
        _201 = 201,
        _100 = 100,
        _101 = 101,
        _102 = 102,
        _103 = 103,
        _104 = 104,
        _105 = 105,
        _108 = 108,
        _109 = 109,
        OK = 200,
        Error = 500
    }

    public delegate void LinkedToServerChangedHandler();

    public delegate void UpdateIntervalChangedHandler(int interval);
}

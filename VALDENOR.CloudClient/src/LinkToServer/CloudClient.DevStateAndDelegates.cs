/*
 * Declares DevState, the four connection states a cloud client can report from DisConnect to
 * ConnectedAndOnline, and three handler delegates: one taking a DevState and two taking no
 * arguments.
 */
using VALDENOR.CloudClient.MqttR;

namespace VALDENOR.CloudClient.LinkToServer
{
    #region Enum
    public enum DevState
    {
        DisConnect,
        Connecting,
        ConnectedNotOnline,
        ConnectedAndOnline
    }
    #endregion

    #region Delegate
    public delegate void OnClientStateChangedEventHandler(DevState state);
    public delegate void OnQRcodeRequestInfoChangedEventHandler();
    public delegate void OnDevRelationRefleshhandle();
    #endregion
}

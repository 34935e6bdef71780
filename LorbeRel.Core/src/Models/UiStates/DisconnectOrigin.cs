namespace LorbeRel.Core.Models.UiStates;

public enum DisconnectOrigin
{
    Unknown,
    Disconnect,
    DisconnectPause,
    Cancellation,
    CancelConnectingSidePanel,
    CommandLineDisconnect,
    ConnectionTimeout,
    FromException,
    HelpCenter,
    JumpListDisconnect,
    JumpListRecentDisconnect,
    Logout,
    MeshnetDisableMeshnet,
    MeshnetDisconnectDevice,
    AutoConnectOnTrustedNetworks,
    NewConnect,
    ReconnectFlow,
    TrayDisconnect,
    TrayIcon,
    TrayPopup
}

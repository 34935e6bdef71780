/*
 * Lists the reasons a connection attempt started; CastHelpers.CastConnectionTrigger maps each one
 * to the library trigger, and sends None as null.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum ConnectionTrigger
{
    None = 1,

    AutoConnectUserSetting = 2,

    AfterSnooze = 3,

    Retry = 4,

    KeepAlive = 5,

    AfterMeshnetDisconnected = 6,

    RetryAfterNoNet = 7,

    ConfigChange = 8,

    NetworkChange = 9,

    ServerChange = 10,

    Pause = 11,

    RetryAfterBrokenTunnel = 12,

    ServerMaintenance = 13,

    RetrySequential = 14
}

/*
 * Names the connection conditions a meshnet device can be in: offline, incoming, outgoing, both
 * ways, neither way, or waiting.
 */
namespace Liberation.Vpn.Meshnet.Enums
{
    public enum MeshnetConnectionType
    {
        Offline,
        InOutEnabled,
        Incoming,
        Outgoing,
        InOutDisabled,
        Waiting,
    }
}

/*
 * Mesh network connection kinds; member order fixes their numeric values.
 */
namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

public enum MeshnetConnectionType
{
    Offline,
    InOutEnabled,
    Incoming,
    Outgoing,
    InOutDisabled,
    Waiting
}

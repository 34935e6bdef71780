/*
 * Meshnet connection states, numbered implicitly from zero in declaration order.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

public enum MeshnetConnectionType
{
    /// <summary>
    /// Offline is 0, so it is the default value.
    /// </summary>
    Offline,
    InOutEnabled,
    Incoming,
    Outgoing,
    InOutDisabled,
    Waiting
}

/*
 * Meshnet lifecycle states, where Enabling equals TurningOn (2) and Connected equals On (1).
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

public enum MeshnetState
{
    Off,
    On,
    TurningOn,
    TurningOff,
    Disabled,
    Enabled,
    Error,
    PartiallyUp,
    Setup,
    Stopping,
    Initializing,
    Uninitializing,
    Enabling = TurningOn,
    Connected = On,
}

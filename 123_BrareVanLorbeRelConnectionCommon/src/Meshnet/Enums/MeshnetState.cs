/*
 * Mesh state from GetMeshnetState, including the transitional turning-on and turning-off states.
 */
namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

public enum MeshnetState
{
    Off,
    On,
    TurningOn,
    TurningOff
}

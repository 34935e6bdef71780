/*
 * Meshnet lifecycle states; values are implicit from Off = 0, so default(MeshnetState) is Off and
 * reordering renumbers them.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models
{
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
        Updating,
        AnonymousActive,
        WithAccountActive,
    }
}

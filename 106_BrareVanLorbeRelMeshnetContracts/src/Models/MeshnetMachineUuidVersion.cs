/*
 * Machine UUID versions; V1 is 0 and thus the default value.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models
{
    public enum MeshnetMachineUuidVersion
    {
        V1,
        V2
    }
}

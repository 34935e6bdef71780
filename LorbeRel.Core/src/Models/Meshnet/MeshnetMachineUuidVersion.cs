namespace LorbeRel.Core.Models.Meshnet;

public enum MeshnetMachineUuidVersion
{
    V1,
    V2
}

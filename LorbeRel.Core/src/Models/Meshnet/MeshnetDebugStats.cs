namespace LorbeRel.Core.Models.Meshnet;

public class MeshnetDebugStats
{
    public string ServiceState { get; set; } = string.Empty;

    public string WinDivertInstallPath { get; set; } = string.Empty;

    public bool IsIpEnabled { get; set; }

    public bool IsMeshnetFcEnabled { get; set; }
}

using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetGetDebugStatsGrpc
{
    Task<MeshnetDebugStats> ServiceValues();
}

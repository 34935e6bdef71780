using System.Diagnostics;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

public interface IProcessInformationService
{
    bool IsProcessRunning(string processName);
}

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

public interface IThreatProtectionProxyClient
{
    Task StartThreatProtectionService(string version = "");
    Task StartThreatProtectionService(CancellationToken ct, string version = "");
    Task StopThreatProtectionService();
    Task StopThreatProtectionService(CancellationToken ct);
}

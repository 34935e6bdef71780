namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;

public interface IWinServiceManagerClient
{
    Task Stop();
}

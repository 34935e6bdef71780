namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Token;

public interface IThreatProtectionTokenProvider
{
    Task<string> GetAccessToken(bool forceNew);
}

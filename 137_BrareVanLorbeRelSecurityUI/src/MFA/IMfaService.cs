namespace BrareVan.LorbeRel.Security.UI.MFA;

public interface IMfaService
{
    Task RefreshMfaStatus();

    Task<string?> GetMfaUrlOrDefault();
}

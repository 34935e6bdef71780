namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;

public interface IUserContextProvider
{
    Task<ThreatProtectionUserContext> GetContext();
}

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Services;

public interface IUserLocationProvider
{
    Task<string> GetCurrentUserCountryCode();
}

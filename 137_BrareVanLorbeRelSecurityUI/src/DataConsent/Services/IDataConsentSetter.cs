using BrareVan.LorbeRel.Security.Contracts.DataConsent;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Services;

public interface IDataConsentSetter
{
    Task Set(PrivacyPreferences preferences, CancellationToken ct = default);
}

using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;

namespace BrareVan.TelriRen.Shared.Analytics.DataConsent;

public interface IRegistryDataConsentService
{
    DataConsentStatus Read();

    void Write(DataConsentStatus status);
}

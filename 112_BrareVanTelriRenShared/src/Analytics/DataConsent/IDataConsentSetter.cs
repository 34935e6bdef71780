using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;

namespace BrareVan.TelriRen.Shared.Analytics.DataConsent;

public interface IDataConsentSetter
{
    void Save(DataConsentStatus status);
}

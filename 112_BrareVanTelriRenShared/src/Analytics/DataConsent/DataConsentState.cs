using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;

namespace BrareVan.TelriRen.Shared.Analytics.DataConsent;

public record DataConsentState(DataConsentStatus Status);

namespace BrareVan.TelriRen.Shared.Analytics.DataConsent;

public interface IDataConsentStore
{
    DataConsentState GetState();

    void SetState(DataConsentState state);
}

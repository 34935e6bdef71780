using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;

namespace BrareVan.TelriRen.Shared.Analytics.DataConsent;

/// <summary>
/// Applies the user's answer: this run's store, the registry, and the analytics consent level.
/// </summary>
public class DataConsentSetter : IDataConsentSetter
{
    private readonly IDataConsentStore _dataConsentStore;
    private readonly IRegistryDataConsentService _registryDataConsentService;
    private readonly IMooseTrackerWrapper _mooseTrackerWrapper;

    public DataConsentSetter(IDataConsentStore dataConsentStore, IRegistryDataConsentService registryDataConsentService, IMooseTrackerWrapper mooseTrackerWrapper)
    {
        _dataConsentStore = dataConsentStore;
        _registryDataConsentService = registryDataConsentService;
        _mooseTrackerWrapper = mooseTrackerWrapper;
    }

    public void Save(DataConsentStatus status)
    {
        _dataConsentStore.SetState(new DataConsentState(status));
        _registryDataConsentService.Write(status);
        _mooseTrackerWrapper.SetConsentLevel(status != DataConsentStatus.All);
    }
}

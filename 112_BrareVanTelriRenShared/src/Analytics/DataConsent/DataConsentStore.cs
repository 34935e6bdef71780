namespace BrareVan.TelriRen.Shared.Analytics.DataConsent;

/// <summary>
/// The consent in force for this run: what the registry held at start until the user answers.
/// </summary>
public class DataConsentStore : IDataConsentStore
{
    private readonly IRegistryDataConsentService _registryDataConsentService;
    private DataConsentState _state;

    public DataConsentStore(IRegistryDataConsentService registryDataConsentService)
    {
        _registryDataConsentService = registryDataConsentService;
    }

    public DataConsentState GetState() => _state ??= new DataConsentState(_registryDataConsentService.Read());

    public void SetState(DataConsentState state) => _state = state;
}

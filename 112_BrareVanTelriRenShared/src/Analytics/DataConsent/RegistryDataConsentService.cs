using System;
using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;
using BrareVan.TelriRen.Shared.WindowsRegistry;

namespace BrareVan.TelriRen.Shared.Analytics.DataConsent;

/// <summary>
/// Keeps the user's consent answer in the current user's registry, so the installed app can read it.
/// </summary>
public class RegistryDataConsentService : IRegistryDataConsentService
{
    private const string RegistryPath = @"Software\LorbeRel";
    private const string RegistryKey = "DataConsent";
    private readonly IRegistryManager _registryManager;

    public RegistryDataConsentService(IRegistryManager registryManager)
    {
        _registryManager = registryManager;
    }

    public DataConsentStatus Read() =>
        Enum.TryParse(_registryManager.GetCurrentUserRegistryValue(RegistryPath, RegistryKey)?.ToString(), out DataConsentStatus status)
            ? status
            : DataConsentStatus.Unset;

    public void Write(DataConsentStatus status) =>
        _registryManager.SetCurrentUserRegistryValue(RegistryPath, RegistryKey, status.ToString());
}

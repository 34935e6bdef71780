/*
 * Supplies the error handler's settings from three injected services: the update channel comes
 * from the settings manager, permission to send usage data comes from the current data consent,
 * and the ignored-exception lists and crash-reporting timeout are passed through from remote
 * config. No state is held besides the injected services, so every call reads fresh values.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Service.Contracts.Interfaces.Settings;

namespace LorbeRel.Service.Settings.ErrorHandler;

public class ServiceErrorHandlerSettings : IErrorHandlerSettings
{
    private readonly ISettingsManager _settingsManager;
    private readonly IDataConsentService _dataConsentService;
    private readonly IServiceRemoteConfigSettings _serviceRemoteConfigSettings;

    public ServiceErrorHandlerSettings(
        ISettingsManager settingsManager,
        IDataConsentService dataConsentService,
        IServiceRemoteConfigSettings serviceRemoteConfigSettings)
    {
        _settingsManager = settingsManager;
        _dataConsentService = dataConsentService;
        _serviceRemoteConfigSettings = serviceRemoteConfigSettings;
    }

    public string UpdateChannel => _settingsManager.GetUpdateChannel();

    public bool CanSendUsageData()
    {
        var consent = _dataConsentService.Consent;
        // Only the two given-consent states allow sending; any other DataConsent value yields
        // false.
        return consent is DataConsent.Given or DataConsent.GivenSetup;
    }
    
    /// <summary>
    /// The generic crash-reporting getters map onto the Bugsnag entries of the remote config, and
    /// each task is returned unawaited, so its faults reach the caller.
    /// </summary>
    public Task<KnownExceptions[]> GetCrashReportingIgnoredExceptions()
    {
        return _serviceRemoteConfigSettings.GetBugsnagIgnoredExceptions();
    }
    
    public Task<string[]> GetCrashReportingIgnoredExceptionTypes()
    {
        return _serviceRemoteConfigSettings.GetBugsnagIgnoredExceptionTypes();
    }
    
    public Task<KnownExceptions[]> GetFendaToIgnoredExceptions()
    {
        return _serviceRemoteConfigSettings.GetFendaToIgnoredExceptions();
    }
    
    public Task<string[]> GetFendaToIgnoredExceptionTypes()
    {
        return _serviceRemoteConfigSettings.GetFendaToIgnoredExceptionTypes();
    }
    
    public Task<TimeSpan> GetBugsnagCrashReportingTimeout()
    {
        return _serviceRemoteConfigSettings.GetBugsnagCrashReportingTimeout();
    }
}

/*
 * Opens Meshnet help pages and the terms and privacy pages in a browser. Most methods read their
 * URL from MeshnetSettings through IOptionsMonitor.CurrentValue at call time, so a reloaded
 * setting takes effect on the next call without rebuilding the handler. The terms and privacy URLs
 * instead come from remote configuration as localized strings. They are resolved through
 * LocalizedJsonString.GetCurrent and opened only when that yields a value.
 */
using BrareVan.Infrastructure.Settings.Options.Localized;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;

internal class MeshnetDocumentationUrlsHandler : IMeshnetDocumentationUrlsHandler
{
    private readonly IBrowser _browser;
    /// <summary>
    /// Source of every help-page URL, read fresh on each call.
    /// </summary>
    private readonly IOptionsMonitor<MeshnetSettings> _settings;
    /// <summary>
    /// Remote configuration holding the localized terms-of-service and privacy-policy URL values.
    /// </summary>
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;

    public MeshnetDocumentationUrlsHandler(
        IBrowser browser,
        IOptionsMonitor<MeshnetSettings> settings,
        IOptionsMonitor<RemoteConfigDto> remoteConfig)
    {
        _browser = browser;
        _settings = settings;
        _remoteConfig = remoteConfig;
    }

    public Task OpenHowToShareFilePage()
        => _browser.Open(_settings.CurrentValue.HowToShareFilesUrl);

    public Task OpenBenefitsOfSharingFilesPage()
        => _browser.Open(_settings.CurrentValue.BenefitsOfFileSharingOverMeshnetUrl);

    public Task OpenWhatTrafficRoutingPage()
        => _browser.Open(_settings.CurrentValue.WhatTrafficRoutingIsUrl);

    public Task OpenHowToUseRoutingTrafficPage()
        => _browser.Open(_settings.CurrentValue.HowToUseTrafficRoutingUrl);

    public Task OpenLinkingExternalDevicePage()
        => _browser.Open(_settings.CurrentValue.AddExternalDeviceUrl);

    public Task OpenMeshnetDeviceLinkingPage()
        => _browser.Open(_settings.CurrentValue.LinkDeviceUrl);

    /// <summary>
    /// Opens the same AddExternalDeviceUrl setting as OpenLinkingExternalDevicePage, so both
    /// methods lead to one page.
    /// </summary>
    public Task OpenLinkingExternalDevicesPage()
        => _browser.Open(_settings.CurrentValue.AddExternalDeviceUrl);

    public Task OpenMeshnetFileSharingPermissionPage()
        => _browser.Open(_settings.CurrentValue.FileSharingPermissionsUrl);

    /// <summary>
    /// Uses the WhatTrafficRoutingIsUrl setting, the same page that OpenWhatTrafficRoutingPage
    /// opens.
    /// </summary>
    public Task OpenMeshnetTrafficRoutingPermissionPage()
        => _browser.Open(_settings.CurrentValue.WhatTrafficRoutingIsUrl);

    public Task OpenMeshnetLocalNetworkAccessPermissionPage()
        => _browser.Open(_settings.CurrentValue.LocalNetworkAccessUrl);

    public Task OpenMeshnetRemoteAccessPermissionPage()
        => _browser.Open(_settings.CurrentValue.RemoteAccessPermissionsUrl);

    public Task OpenMeshnetDocumentationPage()
        => _browser.Open(_settings.CurrentValue.MeshnetDocumentationUrl);

    public Task OpenRemoteFilesAndMediaAccessPage()
        => _browser.Open(_settings.CurrentValue.RemoteFilesAndMediaAccessUrl);

    /// <summary>
    /// Builds a new LocalizedJsonString from the current remote value on every call, so remote
    /// updates apply immediately. The result goes through OpenIfAvailable because it can be null.
    /// </summary>
    public Task OpenTermsOfServicePage()
        => OpenIfAvailable(new LocalizedJsonString(_remoteConfig.CurrentValue.SettingsTermsOfServiceUrlLocalized).GetCurrent());

    /// <summary>
    /// Resolves the privacy-policy URL the same way as the terms page and shares its null handling.
    /// </summary>
    public Task OpenPrivacyPolicyPage()
        => OpenIfAvailable(new LocalizedJsonString(_remoteConfig.CurrentValue.SettingsPrivacyPolicyUrlLocalized).GetCurrent());

    /// <summary>
    /// A null URL returns a completed task without opening anything. Any non-null string, including
    /// an empty one, is passed to the browser unchanged.
    /// </summary>
    private Task OpenIfAvailable(string? url)
        => url is null ? Task.CompletedTask : _browser.Open(url);
}

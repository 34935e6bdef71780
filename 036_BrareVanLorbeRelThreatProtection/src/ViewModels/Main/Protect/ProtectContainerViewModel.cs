/*
 * Hosts the threat-protection screens as a Caliburn.Micro conductor that keeps exactly one child
 * screen active at a time. On activation it shows the lite screen when the availability check
 * reports no valid subscription, and the pro screen otherwise. After navigation it reads the "to"
 * query value to pick the protection activity, settings or malware-scanner settings screen,
 * falling back to that same lite/pro choice. For the protection-activity target with a "file"
 * value, it decodes scan details and publishes a quarantine popup event before switching screens.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Settings;
using LorbeRel.Resources.Properties;
using ConductorOneActive = Caliburn.Micro.Conductor<Caliburn.Micro.Screen>.Collection.OneActive;

#nullable enable
namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

public sealed class
    ProtectContainerViewModel : ConductorOneActive, IThreatProtectionContainer, IMainZoneTabIconClickAware
{
    private readonly ILogger<ProtectContainerViewModel> _logger;
    private readonly ProViewModel _proScreen;
    private readonly LiteViewModel _liteScreen;
    private readonly ProtectionActivityViewModel _protectionActivityScreen;
    private readonly SettingsViewModel _settingsScreen;
    private readonly MalwareScannerSettingsViewModel _malwareScannerSettingsScreen;
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
    private readonly IEventFacade _eventBus;

    public
        ProtectContainerViewModel(ILogger<ProtectContainerViewModel> logger, ProViewModel proScreen,
            LiteViewModel liteScreen, ProtectionActivityViewModel protectionActivityScreen,
            SettingsViewModel settingsScreen, MalwareScannerSettingsViewModel malwareScannerSettingsScreen,
            IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck, IEventFacade eventBus)
    {
        _logger = logger;
        _proScreen = proScreen;
        _liteScreen = liteScreen;
        _protectionActivityScreen = protectionActivityScreen;
        _settingsScreen = settingsScreen;
        _malwareScannerSettingsScreen = malwareScannerSettingsScreen;
        _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        _eventBus = eventBus;
    }

    /// <summary>
    /// Nothing to prepare up front, because the child screens are supplied through the constructor
    /// and chosen only on activation or navigation.
    /// </summary>
    public Task OnInitialize(CancellationToken ct)
    {
        return Task.CompletedTask;
    }

    private async Task ActivateMainView()
    {
        // The subscription check runs on every call, so the lite/pro choice follows the current
        // subscription state each time the container is activated.
        var view = await GetMainView();
        await ActivateItemAsync(view);

        // ActiveItem is the screen activated just above, so its type name records which main
        // screen was picked.
        _logger.LogDebug("Using TP main screen: {tpMainTab}", ActiveItem.GetType().Name);
    }

    private async Task<Screen> GetMainView()
    {
        // A subscription check that returns false selects _liteScreen; true selects _proScreen.
        return await IsLiteVisible() ? _liteScreen : _proScreen;

        async Task<bool> IsLiteVisible()
        {
            return !await _threatProtectionAvailabilityCheck.HasValidSubscription();
        }
    }

    public async Task OnActivate(CancellationToken ct)
    {
        await ActivateMainView();
        // The chosen screen becomes the active item before the conductor itself activates, so
        // activating the conductor also activates that screen.
        await this.ActivateAsync();
    }

    public Task OnDeactivate(CancellationToken ct)
    {
        // Passing false deactivates without closing, so the child screens stay available for the
        // next activation.
        return this.DeactivateAsync(false);
    }

    /// <summary>
    /// This method is called when application navigates new URI.
    /// </summary>
    /// <param name="args">Navigation arguments.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Nothing.</returns>
    public async Task OnAfterNavigation(NavigationArgs args, CancellationToken ct)
    {
        // Extract the 'to' query parameter if available
        var target = args.GetValue("to");
        var file = args.GetValue("file");

        // The popup needs both the protection-activity target and a non-blank "file" value;
        // without "file" only the screen switch below happens.
        if (target == ConstResources.ProtectionActivityUriToken && !string.IsNullOrWhiteSpace(file))
        {
            // "file" must be Base64 of UTF-8 JSON for a FileScanInfo; malformed Base64 or JSON
            // throws here, before any screen is switched.
            var scanJson = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(file));
            var scanInfo = JsonSerializer.Deserialize<global::ThreatProtection.Contracts.FileProtection.FileScanInfo>(scanJson);
            // The event is published before the screen changes, so the popup request goes out even
            // while another screen is still active.
            await _eventBus.Publish(new ThreatProtectionShowQuarantinedMalwareUserChoicePopup(scanInfo!), ct);
        }

        Screen screenToUse;
        // A missing or unrecognised "to" value falls through to the lite/pro main view, just as on
        // activation.
        if (target == ConstResources.ProtectionActivityUriToken)
            screenToUse = _protectionActivityScreen;
        else if (target == ConstResources.ThreatProtectionSettingsUriToken)
            screenToUse = _settingsScreen;
        else if (target == ConstResources.MalwareScannerSettingsUriToken)
            screenToUse = _malwareScannerSettingsScreen;
        else
            screenToUse = await GetMainView();

        await ActivateItemAsync(screenToUse, ct);

        // Tab selection applies only to the protection activity screen. Parsing ignores case and
        // fails on a missing "tab", which leaves the current tab unchanged.
        if (screenToUse == _protectionActivityScreen &&
            Enum.TryParse(args.GetValue("tab"), true, out
                ProtectionActivityTab targetTab))
        {
            await _protectionActivityScreen.ApplyTabFromNavigation(targetTab);
        }
    }

    /// <summary>
    /// Clicking the tab icon has no effect in this container.
    /// </summary>
    public Task OnMainZoneTabIconClick(CancellationToken ct)
    {
        return Task.CompletedTask;
    }
}

using System;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Network.Contracts.AppCapabilities;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using System.Threading.Tasks;
using Windows.Devices.WiFi;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.Security.Authorization.AppCapabilityAccess;

namespace BrareVan.LorbeRel.Network.AppCapabilities;

/// <summary>
/// Exposes app capability access related functionality.
/// </summary>
/// <remarks>
/// Readings:
///  * https://learn.microsoft.com/en-us/windows/apps/publish/publish-your-app/msix/app-capability-declarations/declare-app-capabilities-in-the-app-manifest - The
/// Windows Devices API are declared as app capabilities.
///  * https://learn.microsoft.com/en-us/windows/apps/publish/publish-your-app/msix/declare-modern-device-capabilities-for-mdalc#create-and-save-an-app-wide-appcapability-object - Declare app capabilities prior to calling AppCapability.Create on it.
/// Otherwise a DllNotFoundException will be thrown as if referencing an unregistered dll.
///  * https://learn.microsoft.com/en-us/uwp/api/windows.security.authorization.appcapabilityaccess.appcapability.create - DllNotFoundException section
/// "Thrown if AppCapability.Create is called when this capability is not declared in the manifest and the feature name is invalid (feature isn't a known capability).".
/// </remarks>
internal class WiFiCapabilityFacade : IWiFiCapabilityFacade, IAfterStartup
{
    private const string WiFiCapabilityName = "wiFiControl";
    private const string WindowsContractNameForAppCapability = "Windows.Foundation.UniversalApiContract";
    private const ushort WindowsContractMajorVersionForAppCapability = 8;

    private readonly IEventFacade _eventFacade;
    private readonly ILogger<WiFiCapabilityFacade> _logger;
    private readonly Task<AppCapability?> _wiFiControlCapabilityTask;

    public WiFiCapabilityFacade(IEventFacade eventFacade, ILogger<WiFiCapabilityFacade> logger)
    {
        _eventFacade = eventFacade;
        _logger = logger;

        // Creation starts in the constructor on a pool thread, so later callers await one shared
        // task and AppCapability.Create runs at most once per instance.
        _wiFiControlCapabilityTask = Task.Run(CreateWifiControlCapabilityTask);
    }

    public async Task OnAfterStartup()
    {
        // Waits for the capability before subscribing; when creation failed or the API is absent
        // the task yields null and no AccessChanged handler is attached.
        var wiFiControlCapability = await _wiFiControlCapabilityTask.ConfigureAwait(false);

        if (wiFiControlCapability is not null)
        {
            wiFiControlCapability.AccessChanged += AccessChangedEventHandler;
        }
    }

    /// <remarks>
    /// https://learn.microsoft.com/en-us/uwp/api/windows.security.authorization.appcapabilityaccess.appcapability.checkaccess
    /// </remarks>
    public async Task<WiFiCapabilityAccessStatus> CheckAccess()
    {
        // A failed or missing capability arrives here as null, not as an exception, because
        // creation catches its own errors.
        var wiFiControlCapability = await _wiFiControlCapabilityTask;
        // CheckAccess runs on a pool thread, so the caller never blocks on the WinRT call itself.
        return ToWiFiCapabilityAccessStatus(await Task.Run(() => CheckAccessTask(wiFiControlCapability)).ConfigureAwait(false));
    }

    /// <summary>
    /// Requests access to wifi controls.
    /// Make sure to have checked access status with <see cref="CheckAccess()"/> before calling this method because if a user has already
    /// signalled their intent with Allow rights, but the operating system hasn't yet caught up, the call will return DeniedByUser, without asking when in fact the wifi control should've just been altogether allowed.
    /// </summary>
    public async Task<WiFiAdapterAccessStatus> RequestAccessAsync()
    {
        try
        {
            // The WinRT status is mapped to the app's own enum; any value outside the three known
            // ones becomes Unspecified.
            return ToWiFiAdapterAccessStatus(await WiFiAdapter.RequestAccessAsync());
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected exception while requesting access to wifi control capability, returning WiFiAccessStatus.DeniedBySystem as a default");
            // On failure the caller gets DeniedBySystem, never an exception.
            return WiFiAdapterAccessStatus.DeniedBySystem;
        }
    }

    private static WiFiAdapterAccessStatus ToWiFiAdapterAccessStatus(WiFiAccessStatus status)
    {
        return status switch
        {
            WiFiAccessStatus.Allowed => WiFiAdapterAccessStatus.Allowed,
            WiFiAccessStatus.DeniedByUser => WiFiAdapterAccessStatus.DeniedByUser,
            WiFiAccessStatus.DeniedBySystem => WiFiAdapterAccessStatus.DeniedBySystem,
            _ => WiFiAdapterAccessStatus.Unspecified
        };
    }

    private static WiFiCapabilityAccessStatus ToWiFiCapabilityAccessStatus(AppCapabilityAccessStatus status)
    {
        return status switch
        {
            AppCapabilityAccessStatus.NotDeclaredByApp => WiFiCapabilityAccessStatus.NotDeclaredByApp,
            AppCapabilityAccessStatus.UserPromptRequired => WiFiCapabilityAccessStatus.UserPromptRequired,
            AppCapabilityAccessStatus.DeniedByUser => WiFiCapabilityAccessStatus.DeniedByUser,
            AppCapabilityAccessStatus.Allowed => WiFiCapabilityAccessStatus.Allowed,
            _ => WiFiCapabilityAccessStatus.Unspecified,
        };
    }

    /// <summary>
    /// Every failure path, including exceptions from CheckAccess, collapses to DeniedBySystem so
    /// callers always get a status.
    /// </summary>
    private AppCapabilityAccessStatus CheckAccessTask(AppCapability? wiFiControlCapability)
    {
        try
        {
            if (!IsCapabilityApiAvailable())
            {
                // When the contract is missing, access is reported as Allowed rather than denied,
                // so callers on such systems go ahead without a prompt.
                return AppCapabilityAccessStatus.Allowed;
            }

            // A null capability with the API present means creation threw, and that is reported as
            // DeniedBySystem.
            return wiFiControlCapability?.CheckAccess() ?? AppCapabilityAccessStatus.DeniedBySystem;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected exception while checking wifi control capability, returning AppCapabilityAccessStatus.DeniedBySystem as a default");
            return AppCapabilityAccessStatus.DeniedBySystem;
        }
    }

    /// <summary>
    /// Primes the app capability for us to use, otherwise all further calls to it would fail.
    /// App capabilities need to be declared in the app manifest prior to calling AppCapability.Create, otherwise a DllNotFoundException is thrown.
    /// </summary>
    private AppCapability? CreateWifiControlCapabilityTask()
    {
        // Skips Create when the contract is absent; the caller then sees null, the same as after a
        // failed Create.
        if (!IsCapabilityApiAvailable())
        {
            return null;
        }

        try
        {
            return AppCapability.Create(WiFiCapabilityName);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected exception while initializing WifiCapabilityFacade");
            return null;
        }
    }

    private bool IsCapabilityApiAvailable()
    {
        try
        {
            // Both Create and CheckAccess are guarded by this check of UniversalApiContract major
            // version 8.
            return ApiInformation.IsApiContractPresent(WindowsContractNameForAppCapability, WindowsContractMajorVersionForAppCapability);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected exception while checking if contract {Contract} - version {Version} exists. Returning false as a default", WindowsContractNameForAppCapability, WindowsContractMajorVersionForAppCapability);
            // Treating an error as "not present" makes CheckAccess report Allowed and leaves the
            // capability null.
            return false;
        }
    }

    private void AccessChangedEventHandler(AppCapability _, AppCapabilityAccessChangedEventArgs __)
    {
        // The event carries no status; subscribers must call CheckAccess again to learn the new
        // state.
        _eventFacade.PublishAndForget(new WiFiCapabilitiesAccessChanged());
    }
}

/*
 * Drives the meshnet lifecycle over a Telio backend through a state machine of Disabled, Setup,
 * Enabled, Stopping and Error, publishing a MeshnetStateEvent as states change. EnableMeshnet
 * moves Disabled to Setup and creates the adapter, but leaves the state at Setup. A later
 * MeshnetSetup call applies the config, adapter IP, routes, hosts rules and DNS cleanup, then
 * moves Setup to Enabled or Error. DisableMeshnet turns meshnet off, clears the meshnet route and
 * removes hosts rules. Adapter IP setup goes through a Polly policy that can retry once. Peer
 * status callbacks from Telio are re-raised as PeerStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LibTelio;
using BrareVan.LibTelio.Common;
using BrareVan.Liberation.Network;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Telio.Handlers;
using BrareVan.LorbeRel.Connection.Telio.Management;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Exceptions;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Routes;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Exceptions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using LorbeRel.Infrastructure.Dns;
using LorbeRel.Service.Contracts.Models.Settings;
using Polly;
using Polly.Retry;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet;

public class MeshnetConnector : IMeshnetConnector
{
    /// <summary>
    /// Number of retries, not attempts: with a value of 1 the adapter setup runs at most twice.
    /// </summary>
    private const int AdapterSetupRetryAmount = 1;
    /// <summary>
    /// Delay in milliseconds passed to Task.Delay, so an opted-in startup waits 5 seconds before
    /// creating the adapter.
    /// </summary>
    private const int MeshnetStartupDelayTime = 5000;
    /// <summary>
    /// Wait between the first failed adapter setup attempt and the retry.
    /// </summary>
    private static readonly TimeSpan _adapterSetupTimeout = TimeSpan.FromSeconds(5f);
    private readonly ILogger _logger;
    // Starts Disabled, the state EnableMeshnet turns on from (the enum's default member is Off).
    private MeshnetState _meshnetState = MeshnetState.Disabled;
    #pragma warning disable S1659
    public event EventHandler<MeshnetPeerStatusArgs>? PeerStateChanged;
    #pragma warning restore S1659
    private readonly DefaultTelioProperties _defaultTelioProperties;
    /// <summary>
    /// Taken only by EnableMeshnet, around its Disabled check and its move to Setup.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private readonly ITelioBase _telioBase;
    private readonly ITelioRouteManager _routeManager;
    private readonly ITelioAnalytics _telioAnalytics;
    private readonly IHandleNetworkManagementErrors _handleNetworkManagementErrors;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
    private readonly IEventFacade _eventFacade;
    private readonly IValsaliaAdapterStateProvider _valsaliaAdapterStateProvider;

    /// <summary>
    /// Null until EnableMeshnet stores a key. MeshnetSetup compares this key with the adapter's
    /// key.
    /// </summary>
    private string? _privateKey = null;

    private readonly AsyncRetryPolicy<Result<bool>> _adapterSetupRetryPolicy;
    private readonly IWindowsRouteManager _windowsRouteManager;
    private readonly IValsaLiaDnsCleaner _valsaLiaDnsCleaner;

    public MeshnetConnector(ITelioBase telioBase,
        ITelioAnalytics telioAnalytics,
        IHandleNetworkManagementErrors handleNetworkManagementErrors,
        IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
        IEventFacade eventFacade,
        ILoggerFactory loggerFactory,
        IValsaliaAdapterStateProvider valsaliaAdapterStateProvider,
        ITelioRouteManager routeManager,
        IWindowsRouteManager windowsRouteManager,
        IValsaLiaDnsCleaner valsaLiaDnsCleaner)
    {
        _telioBase = telioBase;
        _telioAnalytics = telioAnalytics;
        _handleNetworkManagementErrors = handleNetworkManagementErrors;
        _serviceFeatureConfig = serviceFeatureConfig;
        _eventFacade = eventFacade;
        _valsaliaAdapterStateProvider = valsaliaAdapterStateProvider;
        _routeManager = routeManager;
        _windowsRouteManager = windowsRouteManager;
        _valsaLiaDnsCleaner = valsaLiaDnsCleaner;
        _logger = loggerFactory.CreateLogger<MeshnetConnector>();

        // A result counts as failed when it is unsuccessful or its value is false. Because the
        // policy handles results only, an exception thrown by the delegate escapes without a
        // retry.
        _adapterSetupRetryPolicy = Policy.HandleResult<Result<bool>>(x => !x.IsSuccess || !x.Value)
            .WaitAndRetryAsync(AdapterSetupRetryAmount, (_) => _adapterSetupTimeout, OnRetry);

        _defaultTelioProperties = new DefaultTelioProperties();
        // Telio peer callbacks are forwarded through RaisePeerStatusChanged for the lifetime of
        // this instance.
        _telioBase.TelioCallbacks.PeerStateChanged += RaisePeerStatusChanged;
    }

    /// <summary>
    /// Unwraps the key pair with ValidateResultOrThrow, the same call the other methods use to turn
    /// a failed result into an exception.
    /// </summary>
    public async Task<MeshnetKeyPair> GenerateKeys()
    {
        return (await _telioBase.GenerateKeyPair()).ValidateResultOrThrow();
    }

    /// <summary>
    /// Acts only from Disabled. A successful run leaves the state at Setup, and MeshnetSetup
    /// finishes it. Any other state is only logged, and the finally block republishes it. For
    /// example, a call while Enabled publishes Enabled again.
    /// </summary>
    public async Task EnableMeshnet(string privateKey, bool needToDelayStartup)
    {
        try
        {
            // A blank key throws inside the try, so the general catch wraps it in MeshnetException
            // and resets the state to Disabled.
            if (string.IsNullOrWhiteSpace(privateKey))
            {
                throw new ArgumentException("In EnableMeshnet variable privateKey is not valid");
            }

            _logger.LogInformation("Setting new local privateKey variable");
            // Stored before the lock and the state check, so even a call that does not start
            // meshnet replaces the key that MeshnetSetup compares against.
            _privateKey = privateKey;

            using (await _lock.LockAsync())
            {
                if (_meshnetState == MeshnetState.Disabled)
                {
                    _meshnetState = MeshnetState.Setup;
                    await _eventFacade.PublishAsync(new MeshnetStateEvent(_meshnetState));
                    if (needToDelayStartup)
                    {
                        _logger.LogInformation("Executing meshnet startup delay");
                        await Task.Delay(MeshnetStartupDelayTime);
                    }

                    var createAdapterResult = await _telioBase.EnsureCreateAdapter(privateKey, AdapterCreationReason.MeshnetEnable, CancellationToken.None)
                        .ConfigureAwait(false);
                    if (!createAdapterResult.IsSuccess)
                    {
                        // Resets the state before ValidateResultOrThrow raises the failure, so the
                        // finally block publishes Disabled.
                        _meshnetState = MeshnetState.Disabled;
                    }
                    createAdapterResult.ValidateResultOrThrow();
                    return;
                }

                _logger.LogInformation("Not turning on Meshnet, because the state is {state}.", _meshnetState);
            }
        }
        catch (Exception ex) when (ex is TelioDeInitializedException or ResultException)
        {
            _meshnetState = MeshnetState.Disabled;
            throw;
        }
        catch (Exception e)
        {
            _meshnetState = MeshnetState.Disabled;
            throw new MeshnetException("Meshnet failed on enable", e);
        }
        finally
        {
            // Setup was already published above, and MeshnetSetup publishes the state that follows
            // it. Every other outcome is published here.
            if (_meshnetState != MeshnetState.Setup)
            {
                await _eventFacade.PublishAsync(new MeshnetStateEvent(_meshnetState));
            }
        }
    }

    /// <summary>
    /// Takes no lock. It runs from any state except Disabled, and the finally block publishes the
    /// resulting state in every case, including the early return.
    /// </summary>
    public async Task DisableMeshnet(bool isExitNodeConnected = false)
    {
        try
        {
            _logger.LogInformation("Starting meshnet disable");
            if (_meshnetState == MeshnetState.Disabled)
            {
                _logger.LogInformation("Meshnet already disabled");
                return;
            }

            // Stopping is published before the Telio calls, so listeners see the transition even
            // if turning off fails.
            _meshnetState = MeshnetState.Stopping;
            await _eventFacade.PublishAsync(new MeshnetStateEvent(_meshnetState));
            var deviceIndex = await _telioBase.GetDeviceIndex();
            await _telioBase.TurnOffMeshnet(isExitNodeConnected);
            await _routeManager.RouteManager.ClearRoute("100.64.0.0", "0.0.0.0", "255.192.0.0",
                deviceIndex.ToString());
            // Set before the hosts rules are removed, so a failure in RemoveRules is caught by the
            // general catch and changes the state to Error.
            _meshnetState = MeshnetState.Disabled;
            IMeshnetHostsFileUtils fileUtils = new MeshnetHostsFileUtils();
            fileUtils.RemoveRules();
        }
        catch (Exception ex) when (ex is TelioDeInitializedException or ResultException)
        {
            _meshnetState = MeshnetState.Disabled;
            throw;
        }
        catch (MeshnetAlreadyDisabledException ex)
        {
            _meshnetState = MeshnetState.Disabled;
            throw new MeshnetAlreadyDisabledException("Meshnet already disabled.", ex);
        }
        catch (Exception e)
        {
            _meshnetState = MeshnetState.Error;
            throw new MeshnetException("Meshnet failed on disable", e);
        }
        finally
        {
            await _eventFacade.PublishAsync(new MeshnetStateEvent(_meshnetState));
        }
    }

    /// <summary>
    /// The steps run in a fixed order: Telio config, then adapter and routes, then hosts rules,
    /// then the key check. Any exception stops the remaining steps.
    /// </summary>
    public async Task MeshnetSetup(string meshnetConfiguration, string peerIpAddress, Dictionary<string, string> dnsHost, bool isConnectedToVpn)
    {
        var setupSucceeded = false;
        try
        {
            // Logs the network interface status before any change, for comparison when setup
            // fails.
            _logger.LogInformation("Setting up meshnet. Adapters before setup happened {adapters}", ReportingCommands.GetNetworkInterfacesStatus());

            (await _telioBase.SetMeshnetConfig(meshnetConfiguration))
                .ValidateResultOrThrow();

            _logger.LogInformation("Checking if adapter configured");
            // This runs before the hosts file and key check. An exception thrown here skips both,
            // and the finally block below moves Setup to Error.
            await SetAdapterAndApplyRoutes(peerIpAddress, isConnectedToVpn);

            _logger.LogInformation("Configuring Meshnet Hosts file");
            IMeshnetHostsFileUtils fileUtils = new MeshnetHostsFileUtils();
            // A hosts file failure is logged and sent to analytics but does not fail setup.
            Result<bool> result = fileUtils.AddRules(dnsHost);

            if (result.IsSuccess)
            {
                _logger.LogInformation("MagicDns setup was successful.");
            }
            else
            {
                _logger.LogInformation("Error: {error}.", result.ErrorMessage);
                // Not awaited, so analytics delivery never delays or fails setup.
                _telioAnalytics.NotifyAsync(
                    LiberationVpnAnalyticsEventType.NetworkFail,
                    $"Error: {result.ErrorMessage}.")
                        .SafeIgnore(_logger);
            }

            _logger.LogInformation("Checking adapter private key");
            // The keys are compared directly first and then after clamping the stored key. A
            // mismatch in both checks is only reported and does not stop setup. For example, an
            // adapter key equal to ClampKey(_privateKey) logs "Keys equal after clamping".
            var key = await _telioBase.GetPrivateKey();
            if (key != _privateKey)
            {
                var clampedKey = _telioBase.ClampKey(_privateKey);
                if (key != clampedKey)
                {
                    var areTelioKeysUpdatesEnabled = _serviceFeatureConfig.CurrentValue.TelioKeysUpdatingEnabled;
                    // Only logs the exception object together with the feature flag value; nothing
                    // is thrown here.
                    _logger.LogErrorReport(
                        new MeshnetWrongAdapterKeyException("On meshnet setup adapter key does not match with meshnet private key",
                            null, areTelioKeysUpdatesEnabled), "Provided meshnet key miss-match with adapter one");
                }
                else
                {
                    _logger.LogInformation("Keys equal after clamping");
                }
            }

            // Reached only after every step above, so any exception leaves this false and the
            // finally block picks Error.
            setupSucceeded = true;
        }
        catch (Exception ex) when (ex is TelioDeInitializedException or ResultException)
        {
            throw;
        }
        catch (Exception e)
        {
            throw new MeshnetException("Meshnet failed with setup", e);
        }
        finally
        {
            // Only a setup started by EnableMeshnet moves on from Setup: to Enabled when setup
            // succeeded, otherwise to Error.
            if (_meshnetState == MeshnetState.Setup)
            {
                _meshnetState = setupSucceeded ? MeshnetState.Enabled : MeshnetState.Error;
                _logger.LogInformation("Raising Meshnet status event {state}", _meshnetState);
                await _eventFacade.PublishAsync(new MeshnetStateEvent(_meshnetState));
                _logger.LogInformation("Meshnet event status handling finished. {state}", _meshnetState);
            }
        }
    }

    private async Task ApplyMeshnetAndVPNRoutes(string peerIpAddress)
    {
        var deviceIndex = await _telioBase.GetDeviceIndex();
        await _routeManager.RouteManager.SetRoute("0.0.0.0", "100.64.0.1", "0.0.0.0", deviceIndex.ToString());
        await _routeManager.RouteManager.SetRoute("100.64.0.0", "0.0.0.0", "255.192.0.0", deviceIndex.ToString());
    }

    /// <summary>
    /// Adds only the meshnet route, for an adapter that already has its IP set.
    /// </summary>
    private async Task ApplyMeshnetRoute(string peerIpAddress)
    {
        var deviceIndex = await _telioBase.GetDeviceIndex();
        await _routeManager.RouteManager.SetRoute("100.64.0.0", "0.0.0.0", "255.192.0.0", deviceIndex.ToString());
    }

    /// <summary>
    /// Corrects a stale Enabled to Disabled when Telio reports meshnet not running. It publishes no
    /// event for that change and returns every other state unchanged.
    /// </summary>
    public Task<MeshnetState> GetMeshnetState()
    {
        if (_meshnetState == MeshnetState.Enabled && !_telioBase.IsMeshnetRunning)
        {
            _meshnetState = MeshnetState.Disabled;
        }

        return Task.FromResult(_meshnetState);
    }

    /// <summary>
    /// Runs under the retry policy. attemptIndex is 0 on the first call and 1 on the retry.
    /// </summary>
    private async Task<Result<bool>> SetUpAdapterForMeshnetOnly(string peerIpAddress, int attemptIndex)
    {
        _logger.LogInformation("Setting configuration for meshnet only");
        _logger.LogInformation("Setting IP with Fallback");
        // IPAddress.Parse throws on a malformed address. That exception bypasses the result-only
        // retry and reaches MeshnetSetup's catch.
        var ipAddress = IPAddress.Parse(peerIpAddress);
        var netMask = IPAddress.Parse(_defaultTelioProperties.MeshnetAdapterNetMask);

        var result = await _telioBase.ConfigureAdapterIpAddressAsync(ipAddress, netMask);
        // A failed result is passed to the error parser here and also returned, so the policy can
        // retry it.
        if (!result.IsSuccess)
        {
            _logger.LogInformation("Parsing errors");
            _handleNetworkManagementErrors.ParseErrorFromSettingNetwork(
                new[] { result.ErrorMessage },
                LiberationVpnAnalyticsEventType.MeshnetFail,
                2,
                ErrorCode.WritingIpAddress);
        }

        // The retry analytics event fires on the second attempt whatever that attempt's result is.
        if (attemptIndex == 1)
        {
            _logger.LogInformation("Notify analytics");
            _telioAnalytics.NotifyAsync(
                    LiberationVpnAnalyticsEventType.MeshnetRetryFallback,
                    "Successfully retried setting up adapter from meshnet side")
                .SafeIgnore(_logger);
        }

        _logger.LogInformation("Finished setting configuration for meshnet only");

        return result;
    }

    /// <summary>
    /// The branch depends on adapter state. If the adapter lacks routes, its IP is configured, and
    /// VPN routes are added only when connected to a VPN. If it has routes but no meshnet route,
    /// only that route is added. Otherwise nothing is added. DNS cleanup then runs whenever no VPN
    /// is connected.
    /// </summary>
    private async Task SetAdapterAndApplyRoutes(string peerIpAddress, bool isConnectedToVpn)
    {
        var valsaliaAdapterState = await _valsaliaAdapterStateProvider.GetAdapterState().ConfigureAwait(false);

        _logger.LogInformation($"Valsalia adapter state is: {valsaliaAdapterState}");

        if (valsaliaAdapterState != ValsaliaAdapterState.HasRoutes)
        {
            var attemptIndex = 0;
            // attemptIndex++ passes 0 on the first attempt and 1 on the retry. The policy returns
            // the last result without throwing, so a failure after both attempts is raised
            // here.
            var adapterSetupResult = await _adapterSetupRetryPolicy.ExecuteAsync(() => SetUpAdapterForMeshnetOnly(peerIpAddress, attemptIndex++)).ConfigureAwait(false);
            // Retry failures come back as a result rather than an exception, so this call throws
            // when both attempts failed.
            adapterSetupResult.ValidateResultOrThrow();
            if (isConnectedToVpn)
            {
                await ApplyMeshnetAndVPNRoutes(peerIpAddress).ConfigureAwait(false);
            }
        }
        else if (!await _windowsRouteManager.IsRouteSetForMeshnet().ConfigureAwait(false))
        {
            _logger.LogInformation("ValsaLia already preconfigured for Meshnet. Adding Meshnet route only.");
            await ApplyMeshnetRoute(peerIpAddress).ConfigureAwait(false);
        }
        else
        {
            _logger.LogInformation("ValsaLia already preconfigured for Meshnet. Not needed to add routes.");
        }

        if (!isConnectedToVpn)
        {
            await ClearLeftoverVpnDns().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Failure to clear leftover DNS does not fail setup, except for Telio de-initialisation and
    /// result failures, which are rethrown after logging.
    /// </summary>
    private async Task ClearLeftoverVpnDns()
    {
        try
        {
            // Passes GetDeviceIndex as a method group, so the cleaner obtains the interface index
            // itself.
            await _valsaLiaDnsCleaner.ClearDnsIfIpv4Set(_telioBase.GetDeviceIndex).ConfigureAwait(false);
        }
        catch (Exception ex) when(ex is TelioDeInitializedException or ResultException)
        {
            _logger.LogWarning("Telio error while clearing leftover VPN DNS from ValsaLia adapter: {Error}", ex.Message);
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Failed to clear leftover VPN DNS from ValsaLia adapter: {Error}", ex.Message);
        }
    }

    private void RaisePeerStatusChanged(object? sender, MeshnetPeerStatusArgs state)
    {
        // Keeps the original Telio sender rather than substituting this connector.
        PeerStateChanged?.Invoke(sender, state);
    }

    /// <summary>
    /// Signature required by the WaitAndRetryAsync onRetry overload; it only logs.
    /// </summary>
    private void OnRetry(DelegateResult<Result<bool>>? outcome, TimeSpan delay, int retryCount, Context? context)
    {
        _logger.LogWarning("Retrying adapter configuration");
    }
}

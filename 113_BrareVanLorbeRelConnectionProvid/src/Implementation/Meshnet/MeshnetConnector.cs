/*
 * Drives the meshnet lifecycle on top of a Telio wrapper. EnableMeshnet stores the private key and
 * creates the adapter. MeshnetSetup then applies the peer configuration, the adapter IP, routes,
 * hosts-file rules and a key check. DisableMeshnet turns meshnet off and removes its route and
 * hosts rules. All of them share _meshnetState, which moves from Disabled to Initializing to
 * Enabled or Error, and back through Uninitializing, with changes published as MeshnetStateEvent.
 * A successful enable leaves the state at Initializing, so MeshnetSetup must follow it for the
 * state to reach Enabled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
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
using BrareVan.LorbeRel.Connection.Telio;
using BrareVan.LorbeRel.Connection.Telio.Handlers;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet.Exceptions;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Routes;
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

using BrareVan.LorbeRel.Connection.Telio.Routes;

using AdapterCreationReason = BrareVan.LorbeRel.Connection.Telio.Management.AdapterCreationReason;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet;

public class MeshnetConnector : IMeshnetConnector
{
    /// <summary>
    /// Retries come after the first attempt, so adapter setup runs at most three times.
    /// SetUpAdapterForMeshnetOnly compares its attempt index with this value to spot the last try.
    /// </summary>
    private const int AdapterSetupRetryAmount = 2;
    /// <summary>
    /// Milliseconds that EnableMeshnet waits before creating the adapter, when its caller asks for
    /// the delay.
    /// </summary>
    private const int MeshnetStartupDelayTime = 5000;
    /// <summary>
    /// Wait between adapter setup attempts. With two retries, a setup that fails every time spends
    /// about 10 seconds waiting, on top of the attempts themselves.
    /// </summary>
    private static readonly TimeSpan _adapterSetupTimeout = TimeSpan.FromSeconds(5);
    private readonly ILogger _logger;
    /// <summary>
    /// Lifecycle state read and written by enable, disable, setup and GetMeshnetState. Only
    /// EnableMeshnet's check-and-set runs under _lock.
    /// </summary>
    private MeshnetState _meshnetState;
    private readonly DefaultTelioProperties _defaultTelioProperties;
    private readonly AsyncLock _lock = new();
    private readonly ITelioBase _telioBase;
    private readonly ITelioRouteManager _routeManager;
    private readonly ITelioAnalytics _telioAnalytics;
    private readonly IHandleNetworkManagementErrors _handleNetworkManagementErrors;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
    private readonly IEventFacade _eventFacade;
    private readonly IValsaliaAdapterStateProvider _valsaliaAdapterStateProvider;
    /// <summary>
    /// Key passed to the latest EnableMeshnet call, kept so MeshnetSetup can compare it with the
    /// key the adapter actually holds.
    /// </summary>
    private string _privateKey;
    private readonly AsyncRetryPolicy<Result<bool>> _adapterSetupRetryPolicy;
    private readonly IWindowsRouteManager _windowsRouteManager;
    private readonly IValsaLiaDnsCleaner _valsaLiaDnsCleaner;

    public event EventHandler<MeshnetPeerStatusArgs> PeerStateChanged;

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
        // A result counts as failed, and is retried, when it is unsuccessful or carries false.
        // Thrown exceptions are not handled by this policy and propagate at once without a retry.
        _adapterSetupRetryPolicy =
            Policy
                .HandleResult<Result<bool>>(result => !result.IsSuccess || !result.Value)
                .WaitAndRetryAsync(
                    AdapterSetupRetryAmount,
                    _ => _adapterSetupTimeout,
                    OnRetry);

        _defaultTelioProperties = new();

        // Subscribed once here, so Telio peer updates reach PeerStateChanged for the life of this
        // object.
        _telioBase.TelioCallbacks.PeerStateChanged += RaisePeerStatusChanged;
    }

    public async Task<MeshnetKeyPair> GenerateKeys()
    {
        return (await _telioBase.GenerateKeyPair().ConfigureAwait(false)).ValidateResultOrThrow();
    }

    public async Task EnableMeshnet(string privateKey, bool needToDelayStartup)
    {
        try
        {
            // A null or blank key reaches the general handler below, which sets the state to
            // Disabled and rethrows the error wrapped in MeshnetException.
            if(string.IsNullOrWhiteSpace(privateKey))
            {
                throw new ArgumentException("In EnableMeshnet variable privateKey is not valid");
            }

            _logger.LogInformation("Setting new local privateKey variable");

            _privateKey = privateKey;
            // The lock makes the Disabled check and the move to Initializing one step for
            // concurrent enable calls, so only one of them goes on to create the adapter.
            using (await _lock.LockAsync().ConfigureAwait(false))
            {
                // Any other state returns without a change. The finally block then republishes
                // that state, because it is not Initializing.
                if(_meshnetState != MeshnetState.Disabled)
                {
                    _logger.LogInformation("Not turning on Meshnet, because the state is {state}.", _meshnetState);
                    return;
                }

                _meshnetState = MeshnetState.Initializing;
                await _eventFacade
                    .PublishAsync(new MeshnetStateEvent(_meshnetState), CancellationToken.None);

                if(needToDelayStartup)
                {
                    _logger.LogInformation("Executing meshnet startup delay");
                    // The delay runs while the lock is held, so a concurrent EnableMeshnet waits
                    // the full 5 seconds before it sees Initializing and returns.
                    await Task.Delay(MeshnetStartupDelayTime);
                }

                var updateResult = await _telioBase
                    .EnsureCreateAdapter(privateKey, AdapterCreationReason.MeshnetEnable, CancellationToken.None)
                    .ConfigureAwait(false);

                // Disabled is set before validation so that, if the failed result is raised, the
                // handlers and the finally block report Disabled.
                if(!updateResult.IsSuccess)
                {
                    _meshnetState = MeshnetState.Disabled;
                }

                updateResult.ValidateResultOrThrow();
            }
        }
        catch(Exception ex) when(ex is TelioDeInitializedException or ResultException)
        {
            _meshnetState = MeshnetState.Disabled;
            throw;
        }
        catch(Exception ex)
        {
            _meshnetState = MeshnetState.Disabled;
            throw new MeshnetException("Meshnet failed on enable", ex);
        }
        finally
        {
            // On success the state is still Initializing and was already published above, so
            // nothing is sent here. MeshnetSetup later settles it to Enabled or Error.
            if(_meshnetState != MeshnetState.Initializing)
            {
                await _eventFacade
                    .PublishAsync(new MeshnetStateEvent(_meshnetState), CancellationToken.None)
                    .ConfigureAwait(false);
            }
        }
    }

    public async Task DisableMeshnet(bool isExitNodeConnected = false)
    {
        try
        {
            _logger.LogInformation("Starting meshnet disable");
            // Returning here still runs the finally block, which publishes Disabled again.
            if(_meshnetState == MeshnetState.Disabled)
            {
                _logger.LogInformation("Meshnet already disabled");
                return;
            }

            _meshnetState = MeshnetState.Uninitializing;

            await _eventFacade.PublishAsync(new MeshnetStateEvent(_meshnetState), CancellationToken.None).ConfigureAwait(false);

            // The index is read before TurnOffMeshnet, so the route removal names the interface as
            // it was while meshnet was still on.
            var deviceIndex = await _telioBase.GetDeviceIndex().ConfigureAwait(false);

            await _telioBase.TurnOffMeshnet(isExitNodeConnected).ConfigureAwait(false);

            await _routeManager.RouteManager
                .ClearRoute("100.64.0.0",
                    "0.0.0.0",
                    "255.192.0.0",
                    deviceIndex.ToString())
                .ConfigureAwait(false);

            // Disabled is set before the hosts rules are removed. An exception from RemoveRules
            // would still go to the general handler, which sets Enabled.
            _meshnetState = MeshnetState.Disabled;

            new MeshnetHostsFileUtils().RemoveRules();
        }
        catch(Exception ex) when(ex is TelioDeInitializedException or ResultException)
        {
            _meshnetState = MeshnetState.Disabled;
            throw;
        }
        catch(MeshnetAlreadyDisabledException ex)
        {
            _meshnetState = MeshnetState.Disabled;
            throw new MeshnetAlreadyDisabledException($"Meshnet already disabled.", ex);
        }
        catch(Exception ex)
        {
            // An unexpected failure is treated as meshnet still being on, so the published state
            // goes back to Enabled rather than Disabled.
            _meshnetState = MeshnetState.Enabled;
            throw new MeshnetException($"Meshnet failed on disable", ex);
        }
        finally
        {
            // Publishes on every path, including the early return, so listeners always receive the
            // final state.
            await _eventFacade.PublishAsync(new MeshnetStateEvent(_meshnetState), CancellationToken.None);
        }
    }

    public async Task MeshnetSetup(string meshnetConfiguration,
        string peerIpAddress,
        Dictionary<string, string> dnsHost,
        bool isConnectedToVpn)
    {
        // Stays false unless the try block reaches one of its success points. As a result, any
        // exception makes the finally block report Error.
        var setupSucceeded = false;
        try
        {
            _logger.LogInformation("Setting up meshnet. Adapters before setup happened {adapters}",
                ReportingCommands.GetNetworkInterfacesStatus());

            var configurationValidation = (await _telioBase
                    .SetMeshnetConfig(meshnetConfiguration)
                    .ConfigureAwait(false))
                .ValidateResultOrThrow();

            _logger.LogInformation("Checking if adapter configured");
            // Throws if all adapter setup attempts fail. That skips the hosts file and the key
            // check, and setup ends in Error.
            await SetAdapterAndApplyRoutes(peerIpAddress, isConnectedToVpn);

            _logger.LogInformation("Configuring Meshnet Hosts file");
            var result = new MeshnetHostsFileUtils().AddRules(dnsHost);

            // A hosts-file failure is only logged and sent to analytics without awaiting. It does
            // not fail the setup.
            if(result.IsSuccess)
            {
                _logger.LogInformation("MagicDns setup was successful.");
            }
            else
            {
                _logger.LogInformation("Error: {error}.", result.ErrorMessage);
                _telioAnalytics
                    .NotifyAsync(LiberationVpnAnalyticsEventType.Error, $"Error: {result.ErrorMessage}.")
                    .SafeIgnore(_logger);
            }

            _logger.LogInformation("Checking adapter private key");
            var adapterPrivateKey = await _telioBase.GetPrivateKey().ConfigureAwait(false);

            // Example: if the adapter returns the clamped form of _privateKey, the first
            // comparison differs but the second matches, so only an informational line is logged.
            if(adapterPrivateKey != _privateKey)
            {
                var adapterPrivateKeyClamped = _telioBase.ClampKey(_privateKey);

                // A real mismatch is reported as an error, but the setup still counts as
                // successful.
                if(adapterPrivateKey != adapterPrivateKeyClamped)
                {
                    var isTelioKeysUpdatingEnabled = _serviceFeatureConfig.CurrentValue.TelioKeysUpdatingEnabled;
                    _logger.LogErrorReport(new MeshnetWrongAdapterKeyException(
                            "On meshnet setup adapter key does not match with meshnet private key",
                            null!, isTelioKeysUpdatingEnabled),
                        $"Provided meshnet key miss-match with adapter one");
                    setupSucceeded = true;
                    return;
                }

                _logger.LogInformation("Keys equal after clamping");
            }

            setupSucceeded = true;
        }
        catch(Exception ex) when(ex is TelioDeInitializedException or ResultException)
        {
            throw;
        }
        catch(Exception ex)
        {
            throw new MeshnetException("Meshnet failed with setup", ex);
        }
        finally
        {
            // Runs on success and failure alike: a state left at Initializing becomes Enabled, or
            // Error if setup threw.
            await HandleMeshnetStateChangeEvent(setupSucceeded);
        }
    }

    private async Task HandleMeshnetStateChangeEvent(bool setupSucceeded)
    {
        // Only the step from Initializing publishes here; other states are left unchanged.
        if(_meshnetState == MeshnetState.Initializing)
        {
            _meshnetState = setupSucceeded ? MeshnetState.Enabled : MeshnetState.Error;
            _logger.LogInformation("Raising Meshnet status event {state}", _meshnetState);
            await _eventFacade
                .PublishAsync(new MeshnetStateEvent(_meshnetState), CancellationToken.None)
                .ConfigureAwait(false);

            _logger.LogInformation("Meshnet event status handling finished. {state}", _meshnetState);
        }
    }

    private async Task ApplyMeshnetAndVPNRoutes()
    {
        var deviceIndex = await _telioBase.GetDeviceIndex().ConfigureAwait(false);

        await _routeManager.RouteManager
            .SetRoute("0.0.0.0",
                "100.64.0.1",
                "0.0.0.0",
                deviceIndex.ToString())
            .ConfigureAwait(false);

        await _routeManager.RouteManager
            .SetRoute("100.64.0.0",
                "0.0.0.0",
                "255.192.0.0",
                deviceIndex.ToString())
            .ConfigureAwait(false);
    }

    private async Task ApplyMeshnetRoute()
    {
        var deviceIndex = await _telioBase.GetDeviceIndex().ConfigureAwait(false);

        await _routeManager.RouteManager
            .SetRoute("100.64.0.0",
                "0.0.0.0",
                "255.192.0.0",
                deviceIndex.ToString())
            .ConfigureAwait(false);
    }

    public Task<MeshnetState> GetMeshnetState()
    {
        // Corrects a stale Enabled to Disabled when Telio reports that meshnet is not running.
        // Other states are returned as stored, and this correction is not published.
        if(_meshnetState == MeshnetState.Enabled && !_telioBase.IsMeshnetRunning)
        {
            _meshnetState = MeshnetState.Disabled;
        }

        return Task.FromResult(_meshnetState);
    }

    /// <summary>
    /// Runs one policy attempt. It parses the peer IP and the default netmask, which throw on
    /// malformed text and so bypass the retries. It then assigns them to the adapter and returns
    /// that result for the policy to judge.
    /// </summary>
    private async Task<Result<bool>> SetUpAdapterForMeshnetOnly(string peerIpAddress, int attemptIndex)
    {
        _logger.LogInformation("Setting configuration for meshnet only");

        _logger.LogInformation("Setting IP with Fallback");
        var peerAddress = System.Net.IPAddress.Parse(peerIpAddress);
        var netMask = System.Net.IPAddress.Parse(_defaultTelioProperties.MeshnetAdapterNetMask);

        var ifaceConfigResult = await _telioBase.ConfigureAdapterIpAddressAsync(
            peerAddress,
            netMask);

        if(!ifaceConfigResult.IsSuccess)
        {
            _logger.LogInformation($"Parsing errors");

            // Failures are handed to the error parser but are still returned, so the retry policy
            // decides whether to try again.
            _handleNetworkManagementErrors.ParseErrorFromSettingNetwork(
                new[] { ifaceConfigResult.ErrorMessage },
                LiberationVpnAnalyticsEventType.ConnectFailed,
                TelioConstants.FallbackAmountForIp,
                ErrorCode.TelioAdapterIpAlreadyExists);
        }

        // Index 2 is reached only after two failed attempts, so this event marks that setup went
        // on to a third try.
        if(attemptIndex == AdapterSetupRetryAmount)
        {
            _logger.LogInformation("Notify analytics");
            _telioAnalytics
                .NotifyAsync(LiberationVpnAnalyticsEventType.ConnectSucceeded, $"Successfully retried setting up " +
                                                                               $"adapter from meshnet side")
                .SafeIgnore(_logger);
        }

        _logger.LogInformation("Finished setting configuration for meshnet only");

        return ifaceConfigResult;
    }

    /// <summary>
    /// Picks one of three paths from the adapter state. An unconfigured adapter gets its IP through
    /// the retry policy and, with a VPN up, both routes. A configured adapter gets only the meshnet
    /// route, and only when Windows lacks it. Otherwise nothing changes. DNS left by a VPN is then
    /// cleared whenever no VPN is connected.
    /// </summary>
    private async Task SetAdapterAndApplyRoutes(string peerIpAddress, bool isConnectedToVpn)
    {
        var adapterState = await _valsaliaAdapterStateProvider.GetAdapterState().ConfigureAwait(false);
        _logger.LogInformation($"Valsalia adapter state is: {adapterState}");

        if(adapterState is not ValsaliaAdapterState.Configured)
        {
            var attemptIndex = 0;
            // The closure increments attemptIndex on each policy call, giving 0, 1 and 2. If every
            // attempt fails, the last result is returned and raised here.
            var adapterSetupResult = await _adapterSetupRetryPolicy.ExecuteAsync(() => SetUpAdapterForMeshnetOnly(peerIpAddress, attemptIndex++)).ConfigureAwait(false);
            adapterSetupResult.ValidateResultOrThrow();

            if(isConnectedToVpn)
            {
                await ApplyMeshnetAndVPNRoutes().ConfigureAwait(false);
            }
        }
        else if(!await _windowsRouteManager.IsRouteSetForMeshnet().ConfigureAwait(false))
        {
            _logger.LogInformation("ValsaLia already preconfigured for Meshnet. Adding Meshnet route only.");
            await ApplyMeshnetRoute().ConfigureAwait(false);
        }
        else
        {
            _logger.LogInformation("ValsaLia already preconfigured for Meshnet. Not needed to add routes.");
        }

        if(!isConnectedToVpn)
        {
            await ClearLeftoverVpnDns().ConfigureAwait(false);
        }
    }

    private async Task ClearLeftoverVpnDns()
    {
        // After rebooting, VPN connection is initiated before meshnet service starts
        // Therefore any left over VPN DNS configuration will be left untouched
        try
        {
            // The index getter is passed as a delegate, so the cleaner decides whether and when to
            // read it.
            await _valsaLiaDnsCleaner.ClearDnsIfIpv4Set(_telioBase.GetDeviceIndex).ConfigureAwait(false);
        }
        catch(Exception ex) when(ex is TelioDeInitializedException or ResultException)
        {
            _logger.LogWarning("Telio error while clearing leftover VPN DNS from ValsaLia adapter: {Error}",
                ex.Message);
            throw;
        }
        catch(Exception ex)
        {
            _logger.LogWarning("Failed to clear leftover VPN DNS from ValsaLia adapter: {Error}",
                    ex.Message);
        }
    }

    /// <summary>
    /// Forwards the original sender unchanged. Nothing is raised when there are no subscribers.
    /// </summary>
    private void RaisePeerStatusChanged(object sender, MeshnetPeerStatusArgs state)
    {
        PeerStateChanged?.Invoke(sender, state);
    }

    /// <summary>
    /// Only logs. The wait and the next attempt are scheduled by the policy itself.
    /// </summary>
    private void OnRetry(DelegateResult<Result<bool>> outcome, TimeSpan delay, int retryCount, Context context)
    {
        _logger.LogWarning("Retrying adapter configuration");
    }
}

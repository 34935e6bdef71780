/*
 * Wraps the native tunnel library behind ITelio and manages one tunnel adapter shared by the
 * exit-node VPN connection and meshnet. Every public operation first goes through UnwrapTelio,
 * which installs the library's dependencies and creates the ITelio instance lazily, and refuses
 * all work once Deinitialize has succeeded. Adapter creation is serialized by an async lock: it
 * starts the adapter, or syncs its private key if one already exists, before IP configuration
 * runs. Two running flags decide whether StopAdapter really stops the adapter, so meshnet and VPN
 * can each release it without tearing down the other. A critical library error forces the adapter
 * down and publishes an event.
 */
using BrareVan.Infrastructure.Logging.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.Network;
using BrareVan.LibTelio;
using BrareVan.LibTelio.Common;
using BrareVan.LibTelio.Entities;
using BrareVan.LibTelio.Entities.TelioFeatures;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Providers;
using BrareVan.LorbeRel.LegacyConnection.Common.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Exceptions;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Contracts.Models.Settings;
using DefaultTelioProperties = BrareVan.LibTelio.DefaultTelioProperties;
using ErrorCode = BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode;
using MeshnetExceptions = Liberation.Vpn.Telio.Meshnet.Exceptions;

namespace BrareVan.LorbeRel.Connection.Telio.Management;

/// <summary>
/// Implements IBeforeStartup so that, when the always-created adapter option is on, the library and
/// adapter are prepared before the service starts rather than on first use.
/// </summary>
public class TelioBase : ITelioBase, IBeforeStartup
{
    /// <summary>
    /// Byte length a decoded X25519 key must have for ClampKey to accept it.
    /// </summary>
    private const int KeySize = 32;
    /// <summary>
    /// Upper bound for the blocking IP-setting call in SetupInterfaceIps; when it elapses, the
    /// token cancels and the call's exception is turned into a NetworkInterfaceError result.
    /// </summary>
    private const int IpSettingTimeoutMilliseconds = 5_000;

    private readonly ITelioAnalytics _telioAnalytics;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
    private readonly TelioConfigProvider _configProvider;
    private readonly ITunnelDllManager _tunnelDllManager;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILogger _logger;
    /// <summary>
    /// Serializes only EnsureCreateAdapter, so two callers cannot both see no adapter and start
    /// one; other operations do not take it.
    /// </summary>
    private readonly AsyncLock _asyncLock = new ();
    private readonly INetworkManagement _networkManagement;
    private readonly IInterfaceManager _interfaceManager;

    /// <summary>
    /// Stays false after a failed install, so UnwrapTelio retries the install on later calls.
    /// </summary>
    private bool _dllInitialized = false;
    /// <summary>
    /// Created on first use by UnwrapTelio and reused from then on; it is never reset to null here.
    /// </summary>
    private ITelio _telioWrap;
    /// <summary>
    /// Set only after a successful dispose in Deinitialize; from then on UnwrapTelio throws, so
    /// every operation that needs the library fails.
    /// </summary>
    private bool _telioDeinitialized = false;

    public event EventHandler<ResultException> ErrorOccurred;

    public TelioBase(
        ITelioAnalytics telioAnalytics,
        IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
        TelioConfigProvider configProvider,
        ILoggerFactory loggerFactory,
        ITunnelDllManager tunnelDllManager,
        INetworkManagement networkManagement,
        IInterfaceManager interfaceManager,
        IEventFacade eventFacade,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        IAsyncDispatcherFactory dispatcherFactory)
    {
        _logger = loggerFactory.CreateLogger<TelioBase>();
        _telioAnalytics = telioAnalytics;
        _serviceFeatureConfig = serviceFeatureConfig;
        _networkManagement = networkManagement;
        _interfaceManager = interfaceManager;
        _configProvider = configProvider;
        _tunnelDllManager = tunnelDllManager;
        _eventFacade = eventFacade;
        _connectionFeatureConfig = connectionFeatureConfig;
        // The callbacks object is built here, not injected, because LoadTelio wires its handlers
        // into the library instance; the critical-error subscription is removed again in
        // Deinitialize.
        TelioCallbacks = new TelioCallbacks(
            loggerFactory,
            _serviceFeatureConfig,
            connectionFeatureConfig,
            dispatcherFactory);
        TelioCallbacks.CriticalTelioError += TelioCallbacksOnCriticalTelioError;
    }

    public async Task OnBeforeStartup()
    {
        // Without the always-created option, the adapter is created on demand by
        // EnsureCreateAdapter instead.
        if (!_serviceFeatureConfig.CurrentValue.ValsaliaAdapterAlwaysCreated)
        {
            return;
        }

        // Loading the library eagerly here surfaces install or load errors at startup rather than
        // on the first connect.
        await UnwrapTelio();

        // Uses the Startup reason, so an existing adapter keeps its current key and no adapter
        // analytics event is sent; IP configuration is skipped if creation fails.
        if (!(await EnsureCreateAdapter(Consts.DefaultValsaliaAdapterPrivateKey, AdapterCreationReason.Startup)).IsSuccess ||
                !(await ConfigureAdapterIpAddressAsync()).IsSuccess)
        {
            return;
        }
    }

    private async Task<bool> InitializeDll()
    {
        try
        {
            _logger.LogInformation("Installing telio dependencies");
            await _tunnelDllManager.InstallTelioAndDependencies();
            return true;
        }
        catch (ResultException ex)
        {
            // Install failures are reported through ErrorOccurred instead of thrown, so the caller
            // goes on to load the library anyway.
            ErrorOccurred?.Invoke(this, ex);
            return false;
        }
    }

    private async Task<ITelio> LoadTelio()
    {
        _logger.LogInformation("Setting up telio");

        // Fetched outside the try, so a failure to get the config propagates without the error log
        // below.
        ConfigProvider config = await _configProvider.GetTelioConfig();
        try
        {
            var telioLogging = new TelioLogging
            {
                LogAction = (logLevel, message) => TelioCallbacks.LogEventHandler(logLevel, message),
                LogLevel = TelioLogLevel.Info
            };
            // Off Windows the native library isn't there: its stand-in runs the tunnel's state machine.
            ITelio wrap = OperatingSystem.IsWindows() ? new TelioWrap(telioLogging) : new StandInTelio { OnLogAction = telioLogging.LogAction };
            // Handlers are attached before CreateNewTelio so events raised during creation reach
            // TelioCallbacks.
            wrap.OnEventAction = TelioCallbacks.TelioNodeEventHandler;
            wrap.OnRelayAction = TelioCallbacks.TelioRelayEventHandler;
            wrap.OnErrorAction = TelioCallbacks.TelioErrorEventHandler;

            // A creation error is only logged; the instance is still returned and cached by
            // UnwrapTelio.
            HandleTelioCreationResult(wrap.CreateNewTelio(config));
            return wrap;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error when initializing Telio with config: `{config}`.", config);
            throw;
        }
    }

    private void HandleTelioCreationResult(Result<TelioResult> result)
    {
        if (result.Value.ErrorType != TelioError.None)
        {
            _logger.LogErrorReport(new TelioException(result.Value.Message), result.Value.Message);
        }
    }

    private async Task<ITelio> UnwrapTelio()
    {
        if (_telioDeinitialized)
        {
            throw new TelioDeInitializedException(Consts.ValsaliaDeinitializedError);
        }

        // When the improvement flag is off the result is discarded, so _dllInitialized stays false
        // and the install runs again on every call.
        if (!_dllInitialized)
        {
            _logger.LogWarning("Dll was not initialized on startup! Initializing now");
            if (_serviceFeatureConfig.CurrentValue.IsTelioDllInitializingImprovementEnabled)
            {
                _dllInitialized = await InitializeDll();
            }
            else
            {
                await InitializeDll();
            }
        }

        // Reuses the instance made on an earlier call.
        if (_telioWrap != null)
        {
            return _telioWrap;
        }

        _logger.LogWarning("Telio was not loaded during startup! Loading now");
        _telioWrap = await LoadTelio();
        return _telioWrap;
    }

    /// <summary>
    /// Set by a successful ConnectToExitNode and cleared by disconnect, meshnet shutdown or a stop;
    /// StopAdapter keeps the adapter up while this or IsMeshnetRunning is true.
    /// </summary>
    public bool IsValsaliaRunning { get; private set; }

    /// <summary>
    /// Set only when EnsureCreateAdapter succeeds with the MeshnetEnable reason.
    /// </summary>
    public bool IsMeshnetRunning { get; private set; }

    public ITelioCallbacks TelioCallbacks { get; }

    public async Task<Result<bool>> EnsureCreateAdapter(
        string privateKey,
        AdapterCreationReason adapterCreationReason,
        CancellationToken ct)
    {
        // Checked before and after creation; a cancellation after the adapter was made throws
        // without setting IsMeshnetRunning.
        ct.ThrowIfCancellationRequested();
        Result<bool> result = await EnsureCreateAdapter(privateKey, adapterCreationReason);
        ct.ThrowIfCancellationRequested();

        if (!result.IsSuccess)
        {
            return result;
        }

        // Other reasons leave the flags alone; IsValsaliaRunning is set only by ConnectToExitNode.
        if (adapterCreationReason == AdapterCreationReason.MeshnetEnable)
        {
            IsMeshnetRunning = true;
        }

        return Result<bool>.Ok(true);
    }

    public async Task<Result<bool>> ConnectToExitNode(
        string publicKey,
        string allowedIps,
        string endpoint,
        bool usePostQuantumEncryption,
        CancellationToken ct)
    {
        // Any existing exit node is dropped first, whatever that call returns, so at most one exit
        // node stays connected.
        ITelio telio = await UnwrapTelio();
        await telio.DisconnectFromExitNodes();
        // Cancelling here leaves the tunnel with no exit node, since the disconnect has already
        // run.
        ct.ThrowIfCancellationRequested();

        TelioResult result;
        if (usePostQuantumEncryption)
        {
            // The single allowedIps string becomes a one-item list; it is passed through as given.
            result = await telio.ConnectToExitNodePostQuantum(publicKey, new List<string> { allowedIps }, endpoint);
        }
        else
        {
            result = await telio.ConnectToExitNode(publicKey, new List<string> { allowedIps }, endpoint);
        }

        if (result.ErrorType != TelioError.None)
        {
            _logger.LogError(
                "Fail to connect: {error} with type {errorType}",
                result.Message,
                result.ErrorType);

            return Result<bool>.Error(
                $"Connect to exit node threw an error {result.Message}, with type {result.ErrorType}",
                ErrorCode.TelioError);
        }

        // Cancellation after a successful connect skips the analytics event and leaves
        // IsValsaliaRunning unchanged even though the library is connected.
        ct.ThrowIfCancellationRequested();
        await _telioAnalytics.NotifyAsync(
            LiberationVpnAnalyticsEventType.Connection,
            "valsalia_connection_initiation");

        IsValsaliaRunning = true;
        return Result<bool>.Ok(true);
    }

    public async Task<Result<bool>> DisconnectFromAllExitNodes()
    {
        TelioResult result = await (await UnwrapTelio()).DisconnectFromExitNodes();

        if (result.ErrorType != TelioError.None)
        {
            _logger.LogError(
                "Fail to disconnect: {error} with type {errorType}",
                result.Message,
                result.ErrorType);
            return Result<bool>.Error(
                $"Disconnect from exit nodes threw an error {result.Message}, with type {result.ErrorType}",
                ErrorCode.TelioError);
        }

        // Only cleared on success, so a failed disconnect leaves StopAdapter treating the VPN as
        // running.
        IsValsaliaRunning = false;
        return Result<bool>.Ok(true);
    }

    public async Task<Result<bool>> SetMeshnetConfig(string meshnetConfig)
    {
        TelioResult result = await (await UnwrapTelio()).SetMeshnet(meshnetConfig);
        if (result.ErrorType != TelioError.None)
        {
            return Result<bool>.Error(
                $"Set meshnet config encountered an error {result.Message}, with type {result.ErrorType}",
                ErrorCode.TelioError);
        }

        return Result<bool>.Ok(true);
    }

    public async Task<Result<bool>> TurnOffMeshnet(bool isExitNodeConnected = false)
    {
        _logger.LogInformation("Stopping meshnet");

        // Meshnet is turned off in the library before any flag changes; on error both flags and
        // the adapter stay as they were.
        TelioResult result = await (await UnwrapTelio()).SetMeshnetOff();
        if (result.ErrorType != TelioError.None)
        {
            _logger.LogError(
                "Turning off meshnet hit an error {error}, with type {errorType}",
                result.Message,
                result.ErrorType);
            return Result<bool>.Error(
                $"Turning off meshnet hit an error {result.Message}, with type {result.ErrorType}",
                ErrorCode.TelioError);
        }

        IsMeshnetRunning = false;

        // Lets the caller release the VPN claim in the same step, so the StopAdapter call below
        // can stop the adapter.
        if (isExitNodeConnected)
        {
            IsValsaliaRunning = false;
        }

        _logger.LogInformation("Meshnet turned off");

        // Stops the adapter only when IsValsaliaRunning is now false; otherwise StopAdapter
        // returns Ok and the VPN keeps using it.
        return await StopAdapter();
    }

    public async Task<Result<MeshnetKeyPair>> GenerateKeyPair()
    {
        // Called outside the try, so a deinitialized library throws instead of producing the
        // generic error below.
        ITelio telio = await UnwrapTelio();
        try
        {
            string privateKey = await telio.GenerateSecretKey();
            // The public key is derived from the fresh private key, so the pair always matches.
            string publicKey = await telio.GeneratePublicKey(privateKey);

            return new MeshnetKeyPair(privateKey, publicKey).OkResult();
        }
        catch
        {
            return Result<MeshnetKeyPair>.Error("Failed to generate key pair", ErrorCode.TelioError);
        }
    }

    /// <summary>
    /// setLibtelioStopped drops the VPN claim first; forceStop ignores both claims. Example: with
    /// both running, StopAdapter(true) clears IsValsaliaRunning, finds IsMeshnetRunning still true
    /// and returns Ok without stopping.
    /// </summary>
    public async Task<Result<bool>> StopAdapter(bool setLibtelioStopped = false, bool forceStop = false)
    {
        if (setLibtelioStopped)
        {
            IsValsaliaRunning = false;
        }

        if ((IsValsaliaRunning || IsMeshnetRunning) && !forceStop)
        {
            return Result<bool>.Ok(true);
        }

        // Both flags are cleared before the library is reached, so they read false even if
        // UnwrapTelio then throws.
        IsValsaliaRunning = false;
        IsMeshnetRunning = false;

        var telioWrap = await UnwrapTelio();

        // When the adapter is always kept created, it is only stopped when forced.
        if (_serviceFeatureConfig.CurrentValue.ValsaliaAdapterAlwaysCreated)
        {
            if (!forceStop)
            {
                return Result<bool>.Ok(true);
            }

            _logger.LogInformation("Executing adapter force stop when adapter keeping enabled");
            return await telioWrap.Stop();
        }

        _logger.LogInformation("Executing stop adapter call");
        return await telioWrap.Stop();
    }

    public async Task<uint> GetDeviceIndex()
    {
        // The library reports a signed index; a negative value is mapped to 0, which
        // DisableDuplicateAddressDetection treats as not found.
        int deviceIndex = await (await UnwrapTelio()).GetDeviceIndex();
        if (deviceIndex < 0)
        {
            _logger.LogWarning("Unable to convert device index to uint. Device index: {DeviceIndex}", deviceIndex);
            return 0;
        }

        return (uint)deviceIndex;
    }

    public async Task<Result<bool>> Deinitialize()
    {
        _logger.LogInformation("Starting Deinitialize TelioBase");
        ITelio telio = await UnwrapTelio();

        _logger.LogInformation("Stopping adapter");
        // Forced stop clears both flags and stops the adapter even if it is kept always created;
        // its result is not checked.
        await StopAdapter(true, true);

        try
        {
            _logger.LogInformation("Disposing");
            // On failure the deinitialized flag stays false and the critical-error handler stays
            // subscribed, so the instance can still be used.
            await telio.Dispose();
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Dispose failed. {ex}", ex);
            return Result<bool>.Error(ex.Message, ErrorCode.TelioError);
        }

        _telioDeinitialized = true;
        TelioCallbacks.CriticalTelioError -= TelioCallbacksOnCriticalTelioError;
        _logger.LogInformation("TelioBase is deinitialized");
        return Result<bool>.Ok(true);
    }

    public async Task<string> GetPrivateKey()
    {
        ITelio telio = await UnwrapTelio();
        return await telio.GetPrivateKey();
    }

    /// <summary>
    /// Applies standard X25519 clamping to a base64 key and returns an empty string for anything
    /// that is not base64 or not 32 bytes.
    /// </summary>
    public string ClampKey(string originalKey)
    {
        try
        {
            var key = Convert.FromBase64String(originalKey);
            if (key.Length != KeySize)
            {
                return string.Empty;
            }

            // Clears the three low bits of the first byte; for example 0xFF becomes 0xF8.
            key[0] &= 248;
            // Clears the top bit of the last byte, and the next line sets bit 6: 0xFF becomes
            // 0x7F, and 0x00 becomes 0x40.
            key[31] &= 127;
            key[31] |= 64;

            return Convert.ToBase64String(key);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    private async Task<Result<bool>> EnsureCreateAdapter(
        string privateKey,
        AdapterCreationReason reason)
    {
        // The lock uses CancellationToken.None; the public overload only checks its token before
        // and after this call.
        using (await _asyncLock.LockAsync(CancellationToken.None))
        {
            _logger.LogInformation("Creating adapter if it's not created");

            if (!await IsAdapterCreated())
            {
                // The key passed in is used when starting the adapter; an already-running adapter
                // is handled inside TryStartAdapter.
                return await CreateAdapter(privateKey, reason);
            }

            _logger.LogInformation("Adapter already created");

            // At startup an existing adapter keeps its key; any other reason syncs the key to the
            // caller's.
            if (reason != AdapterCreationReason.Startup)
            {
                var updatePrivateKeyResult = await SetAdapterPrivateKey(privateKey);
                if (!updatePrivateKeyResult.IsSuccess)
                {
                    return updatePrivateKeyResult;
                }
            }

            _logger.LogInformation("Adapter creation finished");

            return Result<bool>.Ok(true);
        }
    }

    private async Task<Result<bool>> CreateAdapter(string privateKey, AdapterCreationReason reason)
    {
        Result<bool> result = await TryStartAdapter(privateKey);
        // Runs even when the start failed; a missing adapter then gives index 0 and the step only
        // logs a warning.
        if (_connectionFeatureConfig.CurrentValue.IsDuplicateAddressDetectionDisabled)
        {
            await DisableDuplicateAddressDetection().ConfigureAwait(false);
        }

        // Analytics are sent only for reasons other than meshnet enable and startup, and are
        // awaited, so a throwing notify fails creation after the adapter started.
        if (reason != AdapterCreationReason.MeshnetEnable && reason != AdapterCreationReason.Startup)
        {
            await _telioAnalytics.NotifyAsync(
                LiberationVpnAnalyticsEventType.Connection,
                ConstResources.ConnectionAnalyticsAdapterWgNT);
        }

        return result;
    }

    private async Task DisableDuplicateAddressDetection()
    {
        uint adapterIndex = await GetDeviceIndex().ConfigureAwait(false);
        if (adapterIndex == 0)
        {
            _logger.LogWarning("Unable to disable duplicate address detection, adapter index not found");
            return;
        }

        ErrorMessage result = _interfaceManager.DisableDuplicateAddressDetection(adapterIndex);
        if (result.ErrorCode != ErrorCode.Ok)
        {
            _logger.LogWarning("Failed to disable duplicate address detection: {Message}", result.Message);
            return;
        }

        _logger.LogInformation("Disabled duplicate address detection");
    }

    private async Task<Result<bool>> SetAdapterPrivateKey(string privateKey)
    {
        _logger.LogInformation("Setting adapter private key");

        // On failure a new generic error is returned in place of the one UpdatePrivateKey built;
        // success passes through unchanged.
        var result = await UpdatePrivateKey(privateKey);
        if (!result)
        {
            _logger.LogInformation("Failed to update privateKey");
            return Result<bool>.Error("Failed to update privateKey", ErrorCode.TelioError);
        }

        return result;
    }

    private async Task<Result<bool>> TryStartAdapter(string privateKey)
    {
        _logger.LogInformation("Adapter not yet created. Manually starting it");

        ITelio telio = await UnwrapTelio();
        TelioResult result = await telio.StartAdapter(privateKey);

        _logger.LogInformation(
            "Result of trying to start adapter. Result: {errorType}, Message: {message}",
            result.ErrorType,
            result.Message);

        // An adapter the library already had is reused, but its key is synced to the one
        // requested.
        if (result.ErrorType == TelioError.AlreadyStarted)
        {
            _logger.LogInformation("Telio library found already running adapter. Continuing configuration.");
            var updatePrivateKeyResult = await SetAdapterPrivateKey(privateKey);
            if (!updatePrivateKeyResult.IsSuccess)
            {
                return updatePrivateKeyResult;
            }
        }
        else if (result.ErrorType != TelioError.None)
        {
            // Analytics calls on this path are not awaited; SafeIgnore keeps their failures from
            // reaching the caller.
            _telioAnalytics.NotifyAsync(LiberationVpnAnalyticsEventType.Failed, "Fail").SafeIgnore(_logger);
            _logger.LogWarning("Failed to create telio adapter, retrying");
            // Exactly one retry; a retry that reports AlreadyStarted also counts as failure, since
            // only None passes the check below.
            result = await telio.StartAdapter(privateKey);

            if (result.ErrorType != TelioError.None)
            {
                _telioAnalytics.NotifyAsync(LiberationVpnAnalyticsEventType.Failed, "Retry fail").SafeIgnore(_logger);
                _logger.LogError("Failed to create telio adapter on retry");
                return Result<bool>.Error(
                    $"Failed to create telio adapter on retry. Error code: {result.ErrorType}.",
                    ErrorCode.TelioError);
            }
        }

        _logger.LogInformation("Success creating of adapter");
        return Result<bool>.Ok(true);
    }

    private async Task<Result<bool>> UpdatePrivateKey(string privateKey)
    {
        _logger.LogInformation("Checking private key");
        var telio = await UnwrapTelio();
        var telioPrivateKey = await telio.GetPrivateKey();

        // An empty library key is always replaced, even when key updating is disabled.
        if (string.IsNullOrWhiteSpace(telioPrivateKey))
        {
            _logger.LogInformation("Private key is empty in library. Setting new one.");
            // The result of setting the key is logged, and an error from the library is returned
            // as a failure.
            var result = await telio.SetPrivateKey(privateKey);
            _logger.LogInformation("Set private key returned error type {result}", result.ErrorType);
            if (result.ErrorType != TelioError.None)
            {
                return Result<bool>.Error(
                    $"Set private key encountered an error {result.Message}, with type {result.ErrorType}",
                    ErrorCode.TelioError);
            }

            return Result<bool>.Ok(true);
        }
        else if (!_serviceFeatureConfig.CurrentValue.TelioKeysUpdatingEnabled)
        {
            _logger.LogInformation("Telio keys updating is disabled. Returning.");
            return Result<bool>.Ok(true);
        }

        _logger.LogInformation("Checking if private keys matches");
        // Compares the strings exactly, so the same key in a different base64 form is written
        // again.
        if (privateKey != telioPrivateKey)
        {
            _logger.LogInformation("Private key is different. Setting new one.");
            var result = await telio.SetPrivateKey(privateKey);
            _logger.LogInformation("Set private key returned error type {result}", result.ErrorType);
            if (result.ErrorType != TelioError.None)
            {
                return Result<bool>.Error(
                    $"Set private key encountered an error {result.Message}, with type {result.ErrorType}",
                    ErrorCode.TelioError);
            }

            return Result<bool>.Ok(true);
        }

        _logger.LogInformation("Telio keys the same.");
        return Result<bool>.Ok(true);
    }

    private async Task<bool> IsAdapterCreated()
    {
        _logger.LogInformation("Checking adapter status");
        // A LUID of 0 means the library has no adapter.
        ulong adapterLuid = await (await UnwrapTelio()).GetDeviceLuid();
        _logger.LogInformation($"Adapter luid: {adapterLuid}");
        return adapterLuid != 0;
    }

    public async Task<Result<bool>> ConfigureAdapterIpAddressAsync(IPAddress preferredIpAddress = null, IPAddress preferredNetworkMask = null)
    {
        _logger.LogInformation("Configuring adapter IP address");

        // Missing arguments fall back to the library's default VPN adapter address and mask.
        var defaultTelioProperties = new DefaultTelioProperties();
        if (preferredIpAddress == null)
        {
            preferredIpAddress = IPAddress.Parse(defaultTelioProperties.VpnAdapterIp);
        }

        if (preferredNetworkMask == null)
        {
            // default subnet for VPN service
            preferredNetworkMask = IPAddress.Parse(defaultTelioProperties.VpnAdapterNetMask);
        }

        // No check for index 0 here; the setters receive it as is.
        uint deviceIndex = await GetDeviceIndex();
        // The blocking flow sets one address with a timeout; the other hands it to
        // SetIpWithFallback and waits for its list of errors.
        return _connectionFeatureConfig.CurrentValue.IsBlockingIpSettingFlowEnabled ?
            await SetupInterfaceIps(preferredIpAddress, preferredNetworkMask, deviceIndex) :
            await SetupNonBlockingInterfaceIps(preferredIpAddress, preferredNetworkMask, deviceIndex);
    }

    private async Task<Result<bool>> SetupInterfaceIps(IPAddress ipAddress, IPAddress networkMask, uint deviceIndex)
    {
        try
        {
            using CancellationTokenSource cts = new CancellationTokenSource(IpSettingTimeoutMilliseconds);
            ErrorMessage result = await _interfaceManager.SetIpAddressAsync(
                deviceIndex,
                ipAddress,
                networkMask,
                cts.Token);

            if (result.ErrorCode != ErrorCode.Ok)
            {
                // The interface manager's error is wrapped directly, keeping its code and message.
                return Result<bool>.Error(result);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unable to set IP address {ip} / {mask} on ValsaLia interface {interfaceIndex}", ipAddress, networkMask, deviceIndex);
            return Result<bool>.Error(ex.Message, ErrorCode.NetworkInterfaceError);
        }

        return Result<bool>.Ok(true);
    }

    private async Task<Result<bool>> SetupNonBlockingInterfaceIps(IPAddress preferredIpAddress, IPAddress preferredNetworkMask, uint deviceIndex)
    {
        var results = await _networkManagement.SetIpWithFallback(deviceIndex, preferredIpAddress.ToString(), preferredNetworkMask.ToString());
        // An empty error list means the address was set.
        if (results.Length == 0)
        {
            return Result<bool>.Ok(true);
        }

        // All messages are joined with newlines into one error result.
        var errorMessages = string.Join(Environment.NewLine, results.Select(error => error.Message));
        _logger.LogError("Unable to set IP address {ip} / {mask} on ValsaLia interface {interfaceIndex}: {messages}", preferredIpAddress, preferredNetworkMask, deviceIndex, errorMessages);
        return Result<bool>.Error(errorMessages, ErrorCode.NetworkInterfaceError);
    }

    /// <summary>
    /// Runs as an event handler, so every failure is caught and logged here rather than escaping.
    /// </summary>
    private async void TelioCallbacksOnCriticalTelioError(object sender, string message)
    {
        try
        {
            _logger.LogWarning(
                $"Critical libtelio error occured, stopping adapter. ValsaliaRunning: {IsValsaliaRunning} | MeshnetRunning: {IsMeshnetRunning}");

            // Request information about available network adapters to help debugging.
            _logger.LogInformation("Adapters: {adapters}", ReportingCommands.GetNetworkInterfacesStatus());

            // Stop the adapter on a different thread.
            await Task.Run(() => StopAdapter(true, true).SafeIgnore(_logger));

            // Inform Win GUI adapter is down and reconnect is needed.
            await _eventFacade.PublishAsync(new ValsaliaAdapterCriticalError());

            // The report is made after the stop and event publishing, so a failure there skips it
            // and only the catch below logs.
            _logger.LogErrorReport(
                new MeshnetExceptions.TelioCriticalException(message),
                message);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error while handling libtelio critical error");
        }
    }
}

/*
 * Wraps one lazily loaded libtelio instance so the service can create the tunnel adapter, set its
 * private key and IP address, connect to or leave exit nodes, switch meshnet off and tear the
 * library down. Every operation that needs the library goes through UnwrapTelio, which installs
 * the dll dependencies and loads the wrapper on first use and refuses all work once Deinitialize
 * has succeeded. IsValsaliaRunning and IsMeshnetRunning are shared flags that StopAdapter reads to
 * decide whether the adapter may really be stopped. Adapter creation is serialized by an async
 * lock, and a critical error from the callbacks forces the adapter down and publishes an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Network;
using BrareVan.LibTelio;
using BrareVan.LibTelio.Common;
using BrareVan.LibTelio.Entities;
using BrareVan.LibTelio.Entities.TelioFeatures;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management.Exceptions;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet.Exceptions;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Providers;
using BrareVan.LorbeRel.LegacyConnection.Common.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Exceptions;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using LorbeRel.Resources.Properties;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Models.Settings;
using AdapterCreationReason = BrareVan.LorbeRel.Connection.Telio.Management.AdapterCreationReason;
using IPAddress = System.Net.IPAddress;
using IEventFacade = BrareVan.Communication.InProcess.IEventFacade;

using IAsyncDispatcherFactory = BrareVan.LorbeRel.Connection.Telio.Management.IAsyncDispatcherFactory;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management
{
    /// <summary>
    /// Basic telio operations in dll module.
    /// </summary>
    public class TelioBase : ITelioBase, IBeforeStartup
    {
        /// <summary>
        /// Length in bytes that ClampKey requires after base64 decoding; X25519 keys are 32 bytes,
        /// and any other length yields an empty string.
        /// </summary>
        private const int KeySize = 32;
        /// <summary>
        /// Timeout for the blocking IP setting flow; after 5000 ms the token passed to
        /// SetIpAddressAsync is cancelled and the call is reported as an InternalWindowsError.
        /// </summary>
        private const int IpSettingTimeoutMilliseconds = 5000;

        private readonly ITelioAnalytics _telioAnalytics;
        private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
        private readonly TelioConfigProvider _configProvider;
        private readonly ITunnelDllManager _tunnelDllManager;
        private readonly IEventFacade _eventFacade;
        private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
        private readonly ILogger _logger;
        private readonly INetworkManagement _networkManagement;
        private readonly IInterfaceManager _interfaceManager;
        /// <summary>
        /// Guards only the private EnsureCreateAdapter, so the check for an existing adapter and
        /// its creation or key update run one at a time; the other methods take no lock.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();

        /// <summary>
        /// Becomes true only when IsTelioDllInitializingImprovementEnabled is on and the install
        /// succeeded; otherwise it stays false and InitializeDll runs again on every UnwrapTelio
        /// call.
        /// </summary>
        private bool _dllInitialized;
        /// <summary>
        /// Loaded once by UnwrapTelio and reused by all later calls; it is never reset to null,
        /// even after Deinitialize.
        /// </summary>
        private ITelio? _telioWrap;
        /// <summary>
        /// One-way latch set only after a successful dispose; from then on UnwrapTelio throws, so
        /// every library-facing method fails.
        /// </summary>
        private bool _telioDeinitialized = false;

        /// <summary>
        /// Raised only when installing the telio dependencies throws a ResultException; the
        /// exception is handed to subscribers instead of being rethrown.
        /// </summary>
        public event EventHandler<ResultException>? ErrorOccurred;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelioBase"/> class.
        /// </summary>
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
            // The callbacks object is built here because LoadTelio wires its log, node, relay and
            // error handlers into the wrapper.
            TelioCallbacks = new TelioCallbacks(loggerFactory, _serviceFeatureConfig, connectionFeatureConfig, dispatcherFactory);
            // Deinitialize removes this subscription, so critical errors after a successful
            // teardown no longer stop the adapter.
            TelioCallbacks.CriticalTelioError += TelioCallbacksOnCriticalTelioError;
        }

        /// <summary>
        /// Runs only when ValsaliaAdapterAlwaysCreated is on: it loads the library, creates the
        /// adapter with the Startup reason and then sets the adapter IP. If adapter creation fails,
        /// it returns quietly and skips the IP step.
        /// </summary>
        public async Task OnBeforeStartup()
        {
            if (!_serviceFeatureConfig.CurrentValue.ValsaliaAdapterAlwaysCreated)
            {
                return;
            }
            // from here libtelio should load (LoadTelio()) and always stay loaded
            await UnwrapTelio();

            // With the Startup reason an adapter that already exists keeps its current key; this
            // key is only used when a new adapter has to be started.
            var result = await EnsureCreateAdapter("<PRIVATE_KEY_STUB>", AdapterCreationReason.Startup);
            if (!result.IsSuccess)
            {
                return;
            }

            // The result is discarded, so a failed IP assignment at startup is only visible
            // through the logs of the called methods.
            await ConfigureAdapterIpAddressAsync();
        }

        /// <summary>
        /// Gets a value indicating whether valsalia is running.
        /// </summary>
        public bool IsValsaliaRunning { get; private set; }

        /// <summary>
        /// Gets a value indicating whether meshnet is running.
        /// </summary>
        public bool IsMeshnetRunning { get; private set; }

        /// <inheritdoc/>
        public ITelioCallbacks TelioCallbacks { get; }

        /// <inheritdoc />
        public async Task<Result<bool>> EnsureCreateAdapter(string privateKey, AdapterCreationReason adapterCreationReason, CancellationToken ct)
        {
            // Cancellation is checked before and after creation but not during it, because the
            // lock is taken with CancellationToken.None. A token cancelled mid-creation therefore
            // throws only after the adapter already exists.
            ct.ThrowIfCancellationRequested();

            var res = await EnsureCreateAdapter(privateKey, adapterCreationReason).ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();

            if (!res.IsSuccess)
            {
                return res;
            }

            // Only the MeshnetEnable reason marks meshnet as running; IsValsaliaRunning is set by
            // ConnectToExitNode, not here.
            if (adapterCreationReason == AdapterCreationReason.MeshnetEnable)
            {
                IsMeshnetRunning = true;
            }

            return Result<bool>.Ok(true);
        }

        /// <inheritdoc />
        public async Task<Result<bool>> ConnectToExitNode(string publicKey, string allowedIps, string endpoint, bool usePostQuantumEncryption, CancellationToken ct)
        {
            // Any current exit node is dropped first and that result is ignored, so at most one
            // exit node stays connected; cancellation is honoured only after the disconnect.
            ITelio telio = await UnwrapTelio().ConfigureAwait(false);
            await telio.DisconnectFromExitNodes().ConfigureAwait(false);

            ct.ThrowIfCancellationRequested();

            // The single allowedIps string is passed as a one-element list;
            // usePostQuantumEncryption only chooses which library call makes the connection.
            TelioResult result = usePostQuantumEncryption ?
                await telio.ConnectToExitNodePostQuantum(publicKey, new List<string>(1) { allowedIps }, endpoint).ConfigureAwait(false)
                : await telio.ConnectToExitNode(publicKey, new List<string>(1) { allowedIps }, endpoint).ConfigureAwait(false);

            if (result.ErrorType != TelioError.NoError)
            {
                _logger.LogError("Fail to connect: {error} with type {errorType}", result.Message, result.ErrorType);
                return Result<bool>.Error($"Connect to exit node threw an error {result.Message}, with type {result.ErrorType}", ErrorCode.BinaryError);
            }

            // A cancellation here leaves the tunnel connected while IsValsaliaRunning stays false.
            ct.ThrowIfCancellationRequested();

            // The analytics event is sent before the flag is set, so an exception from NotifyAsync
            // leaves the tunnel connected with IsValsaliaRunning still false.
            await _telioAnalytics.NotifyAsync(LiberationVpnAnalyticsEventType.Info, "valsalia_connection_initiation").ConfigureAwait(false);
            IsValsaliaRunning = true;
            return Result<bool>.Ok(true);
        }

        /// <inheritdoc />
        public async Task<Result<bool>> DisconnectFromAllExitNodes()
        {
            // The running flag is cleared only when the library reports NoError; on failure it
            // keeps its previous value.
            TelioResult result = await (await UnwrapTelio().ConfigureAwait(false)).DisconnectFromExitNodes().ConfigureAwait(false);
            
            if (result.ErrorType != TelioError.NoError)
            {
                _logger.LogError("Fail to disconnect: {error} with type {errorType}", result.Message, result.ErrorType);
                return Result<bool>.Error($"Disconnect from exit nodes threw an error {result.Message}, with type {result.ErrorType}", ErrorCode.BinaryError);
            }

            IsValsaliaRunning = false;
            return Result<bool>.Ok(true);
        }

        /// <summary>
        /// Passes the config straight to the library and does not touch IsMeshnetRunning, which is
        /// set by EnsureCreateAdapter with the MeshnetEnable reason.
        /// </summary>
        public async Task<Result<bool>> SetMeshnetConfig(string meshnetConfig)
        {
            TelioResult result = await (await UnwrapTelio().ConfigureAwait(false)).SetMeshnet(meshnetConfig).ConfigureAwait(false);

            return result.ErrorType == TelioError.NoError
                ? Result<bool>.Ok(true)
                : Result<bool>.Error($"Set meshnet config encountered an error {result.Message}, with type {result.ErrorType}", ErrorCode.BinaryError);
        }

        /// <inheritdoc />
        public async Task<Result<bool>> TurnOffMeshnet(bool isExitNodeConnected = false)
        {
            _logger.LogInformation("Stopping meshnet");
            // The flags change only after the library turns meshnet off without error, so a
            // failure leaves both flags and the adapter as they were.
            TelioResult result = await (await UnwrapTelio().ConfigureAwait(false)).SetMeshnetOff().ConfigureAwait(false);
            
            if (result.ErrorType != TelioError.NoError)
            {
                _logger.LogError("Turning off meshnet hit an error {error}, with type {errorType}", result.Message, result.ErrorType);
                return Result<bool>.Error($"Turning off meshnet hit an error {result.Message}, with type {result.ErrorType}", ErrorCode.BinaryError);
            }
            IsMeshnetRunning = false;
            // Callers pass true when an exit node was connected through meshnet, so clearing
            // IsValsaliaRunning lets the following StopAdapter call go ahead.
            if (isExitNodeConnected)
            {
                IsValsaliaRunning = false;
            }

            _logger.LogInformation("Meshnet turned off");

            // This non-forced stop actually stops the adapter only when both flags are now false
            // and ValsaliaAdapterAlwaysCreated is off; otherwise it returns Ok and the adapter
            // stays up.
            return await StopAdapter();
        }

        public async Task<Result<MeshnetKeyPair>> GenerateKeyPair()
        {
            // UnwrapTelio sits outside the try, so a TelioDeInitializedException or a load failure
            // propagates. Any exception from either key call becomes a BinaryError result.
            ITelio telio = await UnwrapTelio();

            try
            {
                var privateKey = await telio.GenerateSecretKey().ConfigureAwait(false);
                var publicKey = await telio.GeneratePublicKey(privateKey).ConfigureAwait(false);
                return new MeshnetKeyPair(privateKey, publicKey).OkResult();
            }
            catch
            {
                return Result<MeshnetKeyPair>.Error("Failed to generate key pair", ErrorCode.BinaryError);
            }
        }

        /// <summary>
        /// Executes a call to telio to stop setting telio state(if indicated so).
        /// Also executes a call to telio to call stop the adapter.
        /// </summary>
        /// <param name="setLibtelioStopped">When calling this method the Valsalia running state will be set to false.</param>
        /// <param name="forceStop">Will effectively stop the adapter of it's not yet stopped. If not needed, can be told not to do so by enabling the flag.</param>
        /// <returns>Success whether it did or not, or a given exception should there had been one.</returns>
        public async Task<Result<bool>> StopAdapter(bool setLibtelioStopped = false, bool forceStop = false)
        {
            // Example: with meshnet running, setLibtelioStopped true and forceStop false, only
            // IsValsaliaRunning is cleared, the meshnet flag still blocks, and Ok is returned
            // without stopping anything.
            if (setLibtelioStopped)
            {
                IsValsaliaRunning = false;
            }
            if (IsValsaliaRunning || IsMeshnetRunning)
            {
                if (!forceStop)
                {
                    return Result<bool>.Ok(true);
                }
            }

            // Both flags are cleared before the library call, so they read false even if Stop then
            // fails.
            IsValsaliaRunning = false;
            IsMeshnetRunning = false;

            ITelio telio = await UnwrapTelio();

            // When the adapter is kept alive by configuration, a non-forced stop returns Ok and
            // leaves it running; a forced stop calls Stop like the normal path.
            if (_serviceFeatureConfig.CurrentValue.ValsaliaAdapterAlwaysCreated)
            {
                if (!forceStop)
                {
                    return Result<bool>.Ok(true);
                }

                _logger.LogInformation("Executing adapter force stop when adapter keeping enabled");
                return await telio.Stop().ConfigureAwait(false);
            }

            _logger.LogInformation("Executing stop adapter call");
            return await telio.Stop().ConfigureAwait(false);
        }

        /// <summary>
        /// Gets telio adapter index.
        /// </summary>
        public async Task<uint> GetDeviceIndex()
        {
            // The library reports the index as a signed int; a negative value is logged and mapped
            // to 0, which DisableDuplicateAddressDetection reads as "adapter not found".
            int deviceIndex = await(await UnwrapTelio().ConfigureAwait(false)).GetDeviceIndex().ConfigureAwait(false);

            if (deviceIndex < 0)
            {
                _logger.LogWarning("Unable to convert device index to uint. Device index: {DeviceIndex}", deviceIndex);
                return 0;
            }

            return (uint)deviceIndex;
        }

        /// <summary>
        /// Public method to security dispose all telio related objects. Indended to call only once since it will completely kill telio, so the app should be restarted should any later calls
        /// to Telio be needed. Exception should normally never be expected, so it is secured.
        /// </summary>
        public async Task<Result<bool>> Deinitialize()
        {
            _logger.LogInformation("Starting Deinitialize TelioBase");
            // Unwrapping first makes a second Deinitialize throw TelioDeInitializedException, and
            // loads the library if it was never loaded.
            var telio = await UnwrapTelio().ConfigureAwait(false);

            _logger.LogInformation("Stopping adapter");
            // A forced stop that also clears the running flag; its result is ignored so that
            // dispose is always attempted.
            await StopAdapter(true, true).ConfigureAwait(false);

            try
            {
                _logger.LogInformation("Disposing");
                await telio.Dispose().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Dispose failed. {ex}", ex);
                return Result<bool>.Error(ex.Message, ErrorCode.BinaryError);
            }

            // The latch is set only after a successful dispose. When dispose throws, an error is
            // returned and UnwrapTelio still hands out the wrapper.
            _telioDeinitialized = true;
            TelioCallbacks.CriticalTelioError -= TelioCallbacksOnCriticalTelioError;
            _logger.LogInformation("TelioBase is deinitialized");

            return Result<bool>.Ok(true);
        }

        /// <summary>
        /// Asynchronously retrieves the private key used by the Telio library.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation, containing the private key string.</returns>
        public async Task<string> GetPrivateKey()
        {
            ITelio telio = await UnwrapTelio().ConfigureAwait(false);
            return await telio.GetPrivateKey().ConfigureAwait(false);
        }

        /// <summary>
        /// Decodes the base64 key and applies X25519 clamping: it clears the low three bits of the
        /// first byte, clears the top bit of the last byte and sets its second-highest bit.
        /// Example: a last byte of 0xFF becomes 0x7F and then stays 0x7F, a last byte of 0x00
        /// becomes 0x40, and a first byte of 0xFF becomes 0xF8. Invalid base64 or a length other
        /// than 32 returns an empty string instead of throwing.
        /// </summary>
        public string ClampKey(string originalKey)
        {
            try
            {
                byte[] key = Convert.FromBase64String(originalKey);

                if (key.Length != KeySize)
                {
                    return string.Empty;
                }

                // Clamping the key
                key[0] &= 248;
                key[31] &= 127;
                key[31] |= 64;

                return Convert.ToBase64String(key);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Perform internal dll initialization.
        /// </summary>
        private async Task<bool> InitializeDll()
        {
            // Returns false only when a ResultException is caught and reported through
            // ErrorOccurred; any other exception propagates to UnwrapTelio's caller.
            try
            {
                _logger.LogInformation("Installing telio dependencies");
                await _tunnelDllManager.InstallTelioAndDependencies().ConfigureAwait(false);
                return true;
            }
            catch (ResultException ex)
            {
                ErrorOccurred?.Invoke(this, ex);
            }

            return false;
        }

        /// <summary>
        /// Performs internal telio initialization by using local dll.
        /// </summary>
        private async Task<TelioWrap> LoadTelio()
        {
            _logger.LogInformation("Setting up telio");

            // The config is read outside the try, so a failure here is not covered by the error
            // log below.
            var config = await _configProvider.GetTelioConfig().ConfigureAwait(false);

            try
            {
                // Library log lines at Info level and above are forwarded to TelioCallbacks, as
                // are node, relay and error events, so the callbacks object must already exist.
                var telio = new TelioWrap(new TelioLogging
                {
                    LogAction = (logLevel, message) => { TelioCallbacks.LogEventHandler(logLevel, message); },
                    LogLevel = TelioLogLevel.Info
                })
                {
                    OnEventAction = TelioCallbacks.TelioNodeEventHandler,
                    OnRelayAction = TelioCallbacks.TelioRelayEventHandler,
                    OnErrorAction = TelioCallbacks.TelioErrorEventHandler
                };

                // An error from creating the library instance is only reported; the wrapper is
                // still returned and cached by UnwrapTelio.
                HandleTelioCreationResult(telio.CreateNewTelio(config));

                return telio;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error when initializing Telio with config: `{config}`.", config);
                throw;
            }
        }

        /// <summary>
        /// Reads result.Value directly and reports a TelioException whenever the library's error
        /// type is not NoError.
        /// </summary>
        private void HandleTelioCreationResult(Result<TelioResult> result)
        {
            if (result.Value.ErrorType != TelioError.NoError)
            {
                _logger.LogErrorReport(new TelioException(result.Value.Message), result.Value.Message);
            }
        }

        /// <summary>
        /// Extracts avaialable dll wrap form nullable.
        /// </summary>
        /// <returns>Telio interface to work with.</returns>
        /// <exception cref="TelioDeInitializedException">When calling after <see cref="Deinitialize"/> method was already executed.</exception>
        private async Task<ITelio> UnwrapTelio()
        {
            // Order: the deinitialized check comes first, then the dependency install when needed,
            // then the one-time load, so a torn-down instance never reinstalls or reloads.
            if (_telioDeinitialized)
            {
                throw new TelioDeInitializedException("Valsalia is de-initialized already. Please reconnect or restart the service.");
            }
            if (!_dllInitialized)
            {
                _logger.LogWarning("Dll was not initialized on startup! Initializing now");
                if (_serviceFeatureConfig.CurrentValue.IsTelioDllInitializingImprovementEnabled)
                {
                    _dllInitialized = await InitializeDll().ConfigureAwait(false);
                }
                else
                {
                    await InitializeDll().ConfigureAwait(false);
                }
            }

            if (_telioWrap != null)
            {
                return _telioWrap;
            }

            _logger.LogWarning("Telio was not loaded during startup! Loading now");
            // The loaded wrapper is cached, so later calls skip loading unless this throws, in
            // which case the next call tries again.
            _telioWrap = await LoadTelio().ConfigureAwait(false);

            return _telioWrap;
        }

        /// <summary>
        /// Checks if lock is initialized. Adapter creation is locked because of the calls made from different threads from different places
        /// in the libtelio dll. After the adapter creation called once, it can be called several times even when already created.
        /// </summary>
        /// <param name="privateKey">Private key</param>
        /// <param name="reason">AdapterCreationReason reason</param>
        private async Task<Result<bool>> EnsureCreateAdapter(string privateKey, AdapterCreationReason reason)
        {
            // Flow under the lock: with no adapter it is created; with an existing one the private
            // key is checked and updated unless the reason is Startup.
            using (await _asyncLock.LockAsync(CancellationToken.None).ConfigureAwait(false))
            {
                _logger.LogInformation("Creating adapter if it's not created");
                if (!await IsAdapterCreated().ConfigureAwait(false))
                {
                    return await CreateAdapter(privateKey, reason).ConfigureAwait(false);
                }

                _logger.LogInformation("Adapter already created");

                if (reason != AdapterCreationReason.Startup)
                {
                    var result = await SetAdapterPrivateKey(privateKey).ConfigureAwait(false);
                    if (!result.IsSuccess)
                    {
                        return result;
                    }
                }

                _logger.LogInformation("Adapter creation finished");

                return Result<bool>.Ok(true);
            }
        }

        /// <summary>
        /// Disabling duplicate address detection and sending analytics run whether or not the start
        /// succeeded; the start result is returned unchanged.
        /// </summary>
        private async Task<Result<bool>> CreateAdapter(string privateKey, AdapterCreationReason reason)
        {
            var result = await TryStartAdapter(privateKey);

            if (_connectionFeatureConfig.CurrentValue.IsDuplicateAddressDetectionDisabled)
            {
                await DisableDuplicateAddressDetection().ConfigureAwait(false);
            }

            // Analytics are sent only for reasons other than MeshnetEnable and Startup.
            if (reason != AdapterCreationReason.MeshnetEnable && reason != AdapterCreationReason.Startup)
            {
                await _telioAnalytics.NotifyAsync(LiberationVpnAnalyticsEventType.Info, ConstResources.ConnectionAnalyticsAdapterWgNT);
            }

            return result;
        }

        /// <summary>
        /// Needs a nonzero device index, so it does nothing when the library gives a negative or
        /// zero index.
        /// </summary>
        private async Task DisableDuplicateAddressDetection()
        {
            var deviceIndex = await GetDeviceIndex().ConfigureAwait(false);
            
            if (deviceIndex == 0)
            {
                _logger.LogWarning("Unable to disable duplicate address detection, adapter index not found");
                return;
            }

            var result = _interfaceManager.DisableDuplicateAddressDetection(deviceIndex);

            if (result.ErrorCode != ErrorCode.Success)
            {
                _logger.LogWarning("Failed to disable duplicate address detection: {Message}", result.Message);
                return;
            }

            _logger.LogInformation("Disabled duplicate address detection");
        }

        /// <summary>
        /// Wraps UpdatePrivateKey and turns any failure into a generic BinaryError, dropping the
        /// original message.
        /// </summary>
        private async Task<Result<bool>> SetAdapterPrivateKey(string privateKey)
        {
            _logger.LogInformation("Setting adapter private key");
            var result = await UpdatePrivateKey(privateKey);
            if (result)
            {
                return result;
            }

            _logger.LogInformation("Failed to update privateKey");
            return Result<bool>.Error("Failed to update privateKey", ErrorCode.BinaryError);
        }

        /// <summary>
        /// An AdapterExists answer counts as success once the private key is applied. Any other
        /// error triggers exactly one retry, and only a second failure is returned as an error.
        /// </summary>
        private async Task<Result<bool>> TryStartAdapter(string privateKey)
        {
            _logger.LogInformation("Adapter not yet created. Manually starting it");
            var telio = await UnwrapTelio();
            var result = await telio.StartAdapter(privateKey);

            _logger.LogInformation("Result of trying to start adapter. Result: {errorType}, Message: {message}", result.ErrorType, result.Message);

            if (result.ErrorType == TelioError.AdapterExists)
            {
                _logger.LogInformation("Telio library found already running adapter. Continuing configuration.");
                var setPrivateKeyResult = await SetAdapterPrivateKey(privateKey);
                if (!setPrivateKeyResult.IsSuccess)
                {
                    return setPrivateKeyResult;
                }
            }
            else if (result.ErrorType != TelioError.NoError)
            {
                // The analytics notifications are not awaited; SafeIgnore logs their failures so
                // they cannot break the retry.
                _telioAnalytics.NotifyAsync(LiberationVpnAnalyticsEventType.Error, "Fail").SafeIgnore(_logger);

                _logger.LogWarning("Failed to create telio adapter, retrying");
                result = await telio.StartAdapter(privateKey);

                if (result.ErrorType != TelioError.NoError)
                {
                    _telioAnalytics.NotifyAsync(LiberationVpnAnalyticsEventType.Error, "Retry fail").SafeIgnore(_logger);

                    _logger.LogError("Failed to create telio adapter on retry");
                    return Result<bool>.Error($"Failed to create telio adapter on retry. Error code: {result.ErrorType}.", ErrorCode.BinaryError);
                }
            }

            _logger.LogInformation("Success creating of adapter");
            return Result<bool>.Ok(true);
        }

        /// <summary>
        /// Compares the library's current key with the requested one and writes it only when it is
        /// needed and allowed.
        /// </summary>
        private async Task<Result<bool>> UpdatePrivateKey(string privateKey)
        {
            _logger.LogInformation("Checking private key");
            ITelio telio = await UnwrapTelio();
            var key = await telio.GetPrivateKey();

            // A library with no key always takes the new one, even when key updating is disabled;
            // an error from SetPrivateKey is logged and returned as a failure.
            if (string.IsNullOrWhiteSpace(key))
            {
                _logger.LogInformation("Private key is empty in library. Setting new one.");
                var result = await telio.SetPrivateKey(privateKey);
                _logger.LogInformation("Set private key returned error type {result}", result.ErrorType);
                return result.ErrorType == TelioError.NoError
                    ? Result<bool>.Ok(true)
                    : Result<bool>.Error($"Set private key encountered an error {result.Message}, with type {result.ErrorType}", ErrorCode.BinaryError);
            }

            // With updating disabled, a non-empty key already in the library is kept even when it
            // differs from the requested one.
            if (!_serviceFeatureConfig.CurrentValue.TelioKeysUpdatingEnabled)
            {
                _logger.LogInformation("Telio keys updating is disabled. Returning.");
                return Result<bool>.Ok(true);
            }

            _logger.LogInformation("Checking if private keys matches");

            // A differing key replaces the library's key; as above, a failing set is logged and
            // returned as a failure.
            if (privateKey != key)
            {
                _logger.LogInformation("Private key is different. Setting new one.");
                var result = await telio.SetPrivateKey(privateKey);
                _logger.LogInformation("Set private key returned error type {result}", result.ErrorType);
                return result.ErrorType == TelioError.NoError
                    ? Result<bool>.Ok(true)
                    : Result<bool>.Error($"Set private key encountered an error {result.Message}, with type {result.ErrorType}", ErrorCode.BinaryError);
            }

            _logger.LogInformation("Telio keys the same.");
            return Result<bool>.Ok(true);
        }

        /// <summary>
        /// A LUID of 0 is taken to mean the library has no adapter; any nonzero LUID counts as
        /// created.
        /// </summary>
        private async Task<bool> IsAdapterCreated()
        {
            _logger.LogInformation("Checking adapter status");
            var telio = await UnwrapTelio();
            var adapterLuid = await telio.GetDeviceLuid();
            _logger.LogInformation($"Adapter luid: {adapterLuid}");
            return adapterLuid != 0;
        }

        /// <summary>
        /// Missing address or mask values come from DefaultTelioProperties.
        /// IsBlockingIpSettingFlowEnabled chooses between a single timed attempt and the network
        /// manager's fallback flow.
        /// </summary>
        public async Task<Result<bool>> ConfigureAdapterIpAddressAsync(IPAddress? preferredIpAddress = null, IPAddress? preferredNetworkMask = null)
        {
            _logger.LogInformation("Configuring adapter IP address");
            var defaultTelioProperties = new DefaultTelioProperties();
            preferredIpAddress ??= IPAddress.Parse(defaultTelioProperties.VpnAdapterIp);
            preferredNetworkMask ??= IPAddress.Parse(defaultTelioProperties.VpnAdapterNetMask);

            var deviceIndex = await GetDeviceIndex();

            if (_connectionFeatureConfig.CurrentValue.IsBlockingIpSettingFlowEnabled)
            {
                return await SetupInterfaceIps(preferredIpAddress, preferredNetworkMask, deviceIndex);
            }

            return await SetupNonBlockingInterfaceIps(preferredIpAddress, preferredNetworkMask, deviceIndex);
        }

        /// <summary>
        /// When the timeout fires, the cancellation exception is caught here and returned as an
        /// InternalWindowsError with its message, like any other failure.
        /// </summary>
        private async Task<Result<bool>> SetupInterfaceIps(IPAddress ipAddress, IPAddress networkMask, uint deviceIndex)
        {
            try
            {
                using var cts = new CancellationTokenSource(IpSettingTimeoutMilliseconds);

                var result = await _interfaceManager.SetIpAddressAsync(deviceIndex, ipAddress, networkMask, cts.Token);

                if (result.ErrorCode != ErrorCode.Success)
                {
                    return Result<bool>.Error(result);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unable to set IP address {ip} / {mask} on ValsaLia interface {interfaceIndex}", ipAddress, networkMask, deviceIndex);
                return Result<bool>.Error(ex.Message, ErrorCode.InternalWindowsError);
            }

            return Result<bool>.Ok(true);
        }

        /// <summary>
        /// SetIpWithFallback returns a list of errors, and an empty list means success; otherwise
        /// all messages are joined with newlines into one error.
        /// </summary>
        private async Task<Result<bool>> SetupNonBlockingInterfaceIps(IPAddress preferredIpAddress, IPAddress preferredNetworkMask, uint deviceIndex)
        {
            var result = await _networkManagement.SetIpWithFallback(deviceIndex, preferredIpAddress.ToString(), preferredNetworkMask.ToString());

            if (result.Length == 0)
            {
                return Result<bool>.Ok(true);
            }

            var messages = string.Join(Environment.NewLine, result.Select(error => error.Message));
            _logger.LogError("Unable to set IP address {ip} / {mask} on ValsaLia interface {interfaceIndex}: {messages}", preferredIpAddress, preferredNetworkMask, deviceIndex, messages);
            return Result<bool>.Error(messages, ErrorCode.InternalWindowsError);
        }

        /// <summary>
        /// An async void event handler, so the try/catch is the only place its exceptions are
        /// handled. Order: log the state, start a forced stop that clears both flags, publish
        /// ValsaliaAdapterCriticalError and report the message.
        /// </summary>
        private async void TelioCallbacksOnCriticalTelioError(object? sender, string message)
        {
            try
            {
                _logger.LogWarning(
                    $"Critical libtelio error occured, stopping adapter. ValsaliaRunning: {IsValsaliaRunning} | MeshnetRunning: {IsMeshnetRunning}");
                _logger.LogInformation("Adapters: {adapters}", ReportingCommands.GetNetworkInterfacesStatus());
                await Task.Run(() =>
                {
                    // StopAdapter is started inside Task.Run but its task is not awaited, so the
                    // event below can be published before the adapter has stopped; SafeIgnore logs
                    // any failure.
                    StopAdapter(true, true).SafeIgnore(_logger);
                });
                await _eventFacade.PublishAsync(new ValsaliaAdapterCriticalError());
                _logger.LogErrorReport(new TelioCriticalException(message), message);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error while handling libtelio critical error");
            }
        }
    }
}

/*
 * Wraps a native telio binding behind ITelio and turns most TelioException failures into
 * TelioResult values instead of throwing them. CreateNewTelio builds the Instance that nearly
 * every other member dereferences with the null-forgiving operator, so it must run first.
 * SetLogging must run before CreateNewTelio, because that method logs through _telioLogging. The
 * event callbacks live on one TelioEventHandler that is made in the constructor and passed to each
 * Telio this class builds. Device lookups convert the adapter LUID to a Windows interface index
 * and return -1 or a caller-supplied fallback name when that fails.
 */
using BrareVan.LibTelio.Common;
using BrareVan.LibTelio.Entities;
using BrareVan.LibTelio.Handlers;
using BrareVan.LorbeRel.NetworkConfiguration.Dns;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using uniffi.telio;
using ErrorCode = BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode;
using ITelio = BrareVan.LibTelio.Common.ITelio;
using TelioFeatures = BrareVan.LibTelio.Entities.TelioFeatures;

namespace BrareVan.LibTelio;

public abstract class TelioInstance : ITelio
{
    /// <summary>
    /// Null until SetLogging runs; CreateNewTelio and GetDeviceIndex call it with the
    /// null-forgiving operator, so they throw if it was never set.
    /// </summary>
    private ITelioLogging? _telioLogging;
    /// <summary>
    /// Created once and readonly; the same handler is passed to every Telio built by
    /// CreateNewTelio, and the four callback properties read and write it directly.
    /// </summary>
    private readonly TelioEventHandler _eventHandler;

    /// <summary>
    /// Assigned only by CreateNewTelio; until then, the members that use it throw
    /// NullReferenceException.
    /// </summary>
    private Telio? Instance { get; set; }

    public TelioInstance()
    {
        _eventHandler = new TelioEventHandler();
    }

    protected void SetLogging(ITelioLogging telioLogging)
    {
        _telioLogging = telioLogging;
        // The log level is cast numerically into the binding's enum, so both enums must keep
        // matching underlying values; InternalLogger forwards native log output to the given
        // logging object.
        TelioMethods.SetGlobalLogger(
            (uniffi.telio.TelioLogLevel)telioLogging.LogLevel, new InternalLogger(telioLogging));
    }

    public Result<Entities.TelioResult> CreateNewTelio(TelioFeatures.ConfigProvider featureConfig)
    {
        // Starts as a success with an empty message; only the catch replaces it, and even then it
        // stays Ok while carrying BadConfig, so callers must inspect the inner TelioResult.
        var result = Result<Entities.TelioResult>.Ok(new Entities.TelioResult(TelioError.None, ""));
        Features deserializedFeatures;
        try
        {
            // A null or empty config yields defaults with three features switched on; a non-empty
            // string goes through the binding's deserializer, which may throw TelioException.
            deserializedFeatures = string.IsNullOrEmpty(featureConfig.Config)
                ? new FeaturesDefaultsBuilder().EnableNurse().EnableDirect().EnableLinkDetection().Build()
                : TelioMethods.DeserializeFeatureConfig(featureConfig.Config);
            if (!string.IsNullOrEmpty(featureConfig.DatabasePath))
            {
                // The with-expression copies the features and replaces only lana, so a database
                // path overrides any lana setting from the config.
                deserializedFeatures = deserializedFeatures with
                {
                    lana = new FeatureLana(featureConfig.DatabasePath, featureConfig.IsProd)
                };
            }
        }
        catch (TelioException exception)
        {
            _telioLogging!.Log(Entities.TelioLogLevel.Error,
                "Failed to deserialize feature config, going back to default one");
            // The fallback comes from the binding's defaults, and the database path override is
            // skipped on this path because it sits after the throwing call inside the try.
            result = Result<Entities.TelioResult>.Ok(
                new Entities.TelioResult(TelioError.BadConfig,
                    $"Failed to deserialize feature config, going back to default one. With error {exception.Message}"));
            deserializedFeatures = TelioMethods.GetDefaultFeatureConfig();
        }

        _telioLogging!.Log(Entities.TelioLogLevel.Info, $"Telio features {deserializedFeatures.ToJson()}");
        // This is outside the try, so a failure while constructing Telio propagates to the caller.
        Instance = new Telio(deserializedFeatures, _eventHandler);

        return result;
    }

    /// <summary>
    /// Stores nothing itself; the value lives on _eventHandler, the object the native instance was
    /// given.
    /// </summary>
    public Action<Entities.TelioLogLevel, string>? OnLogAction
    {
        get => _eventHandler.OnLogAction;
        set => _eventHandler.OnLogAction = value;
    }

    public Action<Entities.TelioNodeEvent>? OnEventAction
    {
        get => _eventHandler.OnEventAction;
        set => _eventHandler.OnEventAction = value;
    }

    public Action<Entities.TelioRelayEvent>? OnRelayAction
    {
        get => _eventHandler.OnRelayAction;
        set => _eventHandler.OnRelayAction = value;
    }

    public Action<Entities.TelioErrorEvent>? OnErrorAction
    {
        get => _eventHandler.OnErrorAction;
        set => _eventHandler.OnErrorAction = value;
    }

    /// <summary>
    /// None of these async wrappers awaits anything, so each runs to completion synchronously;
    /// success returns None with an empty message, and only TelioException is mapped, so other
    /// exceptions propagate.
    /// </summary>
    public async Task<Entities.TelioResult> ConnectToExitNode(string publicKey, List<string> allowedIps,
        string endpoint)
    {
        try
        {
            Instance!.ConnectToExitNode(publicKey, allowedIps, endpoint);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    public async Task<Entities.TelioResult> ConnectToExitNodePostQuantum(string publicKey,
        List<string> allowedIps, string endpoint)
    {
        try
        {
            Instance!.ConnectToExitNodePostquantum(null, publicKey, allowedIps, endpoint);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    /// <summary>
    /// Takes the public key of the exit node to drop, while DisconnectFromExitNodes below takes no
    /// key.
    /// </summary>
    public async Task<Entities.TelioResult> DisconnectFromExitNode(string currentConnectedPublicKey)
    {
        try
        {
            Instance!.DisconnectFromExitNode(currentConnectedPublicKey);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    public async Task<Entities.TelioResult> DisconnectFromExitNodes()
    {
        try
        {
            Instance!.DisconnectFromExitNodes();
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    public async Task<Entities.TelioResult> SetMeshnet(string meshnetConfig)
    {
        try
        {
            // Deserialization sits inside the try, so malformed meshnet JSON that makes the
            // binding throw TelioException comes back as a result rather than an exception.
            var config = TelioMethods.DeserializeMeshnetConfig(meshnetConfig);
            Instance!.SetMeshnet(config);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    public async Task<Entities.TelioResult> SetMeshnetOff()
    {
        try
        {
            Instance!.SetMeshnetOff();
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    /// <summary>
    /// Unlike the other wrappers, this returns Result&lt;bool&gt;; a failure becomes an Error with
    /// ErrorCode.Unknown, and its message embeds the mapped message and error type.
    /// </summary>
    public async Task<Result<bool>> Stop()
    {
        try
        {
            Instance!.Stop();
            return Result<bool>.Ok(true);
        }
        catch (TelioException exception)
        {
            var telioResult = MapTelioExceptionToTelioResult(exception);
            return Result<bool>.Error($"Stopping telio threw an error with message {telioResult.Message}, error type {telioResult.ErrorType}", ErrorCode.Unknown);
        }
    }

    /// <summary>
    /// No try here, so any exception from the native dispose propagates.
    /// </summary>
    public async Task Dispose()
    {
        Instance!.Dispose();
    }

    /// <summary>
    /// These key helpers call the binding statically and never touch Instance, so they work before
    /// CreateNewTelio.
    /// </summary>
    public async Task<string> GenerateSecretKey()
    {
        return TelioMethods.GenerateSecretKey();
    }

    public async Task<string> GeneratePublicKey(string privateKey)
    {
        return TelioMethods.GeneratePublicKey(privateKey);
    }

    public async Task<Entities.TelioResult> SetPrivateKey(string privateKey)
    {
        try
        {
            Instance!.SetSecretKey(privateKey);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    /// <summary>
    /// Returns -1 as a sentinel for failure; it catches every exception type, not just
    /// TelioException, and logs it.
    /// </summary>
    public async Task<int> GetDeviceIndex()
    {
        try
        {
            var luid = Instance!.GetAdapterLuid();
            // A zero return is treated as success; any other value falls through to the -1 result.
            if (WinPlatform.ConvertInterfaceLuidToIndex(ref luid, out var interfaceIndex) == 0)
            {
                return (int)interfaceIndex;
            }
        }
        catch (Exception ex)
        {
            _telioLogging!.Log(Entities.TelioLogLevel.Error, $"Failed to get device index with error {ex.Message}");
        }

        return -1;
    }

    /// <summary>
    /// Every failure path returns fallbackName: a non-zero conversion result, any exception, and
    /// the WMI lookup itself, which also receives the fallback.
    /// </summary>
    public async Task<string> GetDeviceName(string fallbackName)
    {
        try
        {
            var luid = Instance!.GetAdapterLuid();
            if (WinPlatform.ConvertInterfaceLuidToIndex(ref luid, out var interfaceIndex) != 0)
            {
                return fallbackName;
            }

            return WmiDns.InterfaceIndexToName(interfaceIndex, fallbackName);
        }
        catch
        {
            return fallbackName;
        }
    }

    /// <summary>
    /// No exception handling here, so binding errors reach the caller directly.
    /// </summary>
    public async Task<ulong> GetDeviceLuid()
    {
        return Instance!.GetAdapterLuid();
    }

    public async Task<string> GetPrivateKey()
    {
        return Instance!.GetSecretKey();
    }

    /// <summary>
    /// All three start variants fix the adapter type to WindowsNativeTun; the named variants also
    /// pass the adapter name, and the filtered one passes the interface list.
    /// </summary>
    public async Task<Entities.TelioResult> StartAdapter(string privateKey)
    {
        try
        {
            Instance!.Start(privateKey, TelioAdapterType.WindowsNativeTun);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    public async Task<Entities.TelioResult> StartNamedAdapter(string privateKey, string adapterName)
    {
        try
        {
            Instance!.StartNamed(privateKey, TelioAdapterType.WindowsNativeTun, adapterName);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    public async Task<Entities.TelioResult> StartNamedFilteredAdapter(string privateKey, string adapterName,
        List<string> interfaces)
    {
        try
        {
            Instance!.StartNamedExtIfFilter(privateKey, TelioAdapterType.WindowsNativeTun, adapterName, interfaces);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    public async Task<Entities.TelioResult> SetTunnelSrcIp(List<string> srcIps)
    {
        try
        {
            Instance!.SetTunnelSrcIp(srcIps);
            return new Entities.TelioResult(TelioError.None, "");
        }
        catch (TelioException exception)
        {
            return MapTelioExceptionToTelioResult(exception);
        }
    }

    public void EnableTpLiteStatsCollection(Entities.TpLiteStatsOptions options, ITpLiteStatsCallback callback)
    {
        // Copies each entity option into the binding's record; DnsServerIps is materialized with
        // ToList because the record takes a list.
        var tpLiteStatsOptions = new uniffi.telio.TpLiteStatsOptions(options.DnsServerIps.ToList(), options.BlockedDomainsBufferSize, options.CallbackIntervalS,
            options.CacheSize, options.MaxOpenRequests, options.ForcePlaintextDns);
        // The callback is wrapped in a proxy for the binding; this void method has no try, so
        // TelioException propagates.
        Instance!.EnableTpLiteStatsCollection(tpLiteStatsOptions, new TpLiteStatsCallbackProxy(callback));
    }

    public void DisableTpLiteStatsCollection()
    {
        Instance!.DisableTpLiteStatsCollection();
    }

    public async Task StartCustom(string secretKey, ITelioCustomAdapter adapter)
    {
        // The custom adapter is wrapped in a proxy before being handed to the binding, and
        // exceptions are not mapped.
        Instance!.StartCustom(secretKey, new TelioCustomAdapterProxy(adapter));
    }

    private static Entities.TelioResult MapTelioExceptionToTelioResult(TelioException exception)
    {
        // Each listed subtype maps to the TelioError of the same name, except UnknownException,
        // which maps to Unknown; the discard arm sends any other subtype to Unknown too, and every
        // arm keeps the exception message.
        return exception switch
        {
            TelioException.InvalidKey => new Entities.TelioResult(TelioError.InvalidKey,
                exception.Message),
            TelioException.AlreadyStarted => new Entities.TelioResult(TelioError.AlreadyStarted,
                exception.Message),
            TelioException.NotStarted => new Entities.TelioResult(TelioError.NotStarted,
                exception.Message),
            TelioException.BadConfig => new Entities.TelioResult(TelioError.BadConfig,
                exception.Message),
            TelioException.InvalidString => new Entities.TelioResult(TelioError.InvalidString,
                exception.Message),
            TelioException.LockException => new Entities.TelioResult(TelioError.LockException,
                exception.Message),
            TelioException.UnknownException => new Entities.TelioResult(TelioError.Unknown,
                exception.Message),
            _ => new Entities.TelioResult(TelioError.Unknown, exception.Message),
        };
    }
}

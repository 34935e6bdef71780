/*
 * Wraps a native web-monitoring library behind ILibmangler: most public methods call one exported
 * native function and, where a native string comes back, read it, free it through LibMangler_Free
 * and map its JSON payload to the service's model types. Init must run first, since it creates the
 * function pointers for the four callbacks that native code calls back into for logging, token
 * renewal and hourly statistics. A category mapping filled by UpdateCategoryMapping turns
 * ManglerCategory values into the native numeric ids that the filter, stats and toggle calls use.
 * Start, Stop, Shutdown and Init also record the monitor's state in the state registry under
 * "tp.WebMonitor".
 */
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.States;
using ThreatProtection.Wrapper.Configuration;
using ThreatProtection.Wrapper.Extensions;
using ThreatProtection.Wrapper.WebMonitor.Abstract;
using ThreatProtection.Wrapper.WebMonitor.Native;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Core.Models.WebProtection;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;
using CategoryInfo = ThreatProtectionService.Core.Models.WebMonitor.CategoryInfo;
using HourlyCategoryStats = ThreatProtectionService.Core.Models.WebMonitor.HourlyCategoryStats;
using LibReferrer = ThreatProtection.Wrapper.Contracts.WebMonitor.Referrer;
using LibReferrerInfo = ThreatProtection.Wrapper.Contracts.WebMonitor.ReferrerInfo;
using ManglerCategory = ThreatProtection.Contracts.WebProtection.ManglerCategory;
using Referrer = ThreatProtection.Contracts.WebMonitor.Referrer;
using ReferrerInfo = ThreatProtectionService.Core.Models.WebMonitor.ReferrerInfo;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;
using WrapperWebCategory = ThreatProtection.Wrapper.Contracts.WebMonitor.WrapperWebCategory;

namespace ThreatProtection.Wrapper.WebMonitor;

public class Libmangler : ILibmangler
{
    /// <summary>
    /// Signature shared by both logging callbacks: a native level value and a pointer to the
    /// message text.
    /// </summary>
    private delegate void DelegateCallback(nint level, nint message);

    /// <summary>
    /// Token renewal callback: receives the old token and a status code, writes the renewed token
    /// into the buffer at newToken, and returns the token service's result.
    /// </summary>
    private delegate int DelegateRenewTokenCallback(nint oldToken, int statusCode, nint newToken);

    /// <summary>
    /// Receives an array of hourly records with its length, plus the user data pointer that was
    /// passed to LibMangler_Stats_GetHourlyDetectedCount.
    /// </summary>
    private delegate void DelegateHourlyStatsCallback(nint hourlyData, nuint hourlyDataSize, nint userData);

    private readonly ILogger<Libmangler> _log;
    private readonly IPerformanceLogger _performanceLogger;
    private readonly ILibmanglerLogger _libmanglerLogger;
    private readonly ITokenService _tokenService;
    private readonly IStateRegistry _stateRegistry;

    /// <summary>
    /// Function pointers handed to native code. They stay zero until Init runs, so
    /// SetRenewTokenCallback and GetHourlyStats pass a zero pointer if they are called earlier.
    /// </summary>
    private nint _logCallbackPointer;
    private nint _initCallbackPointer;
    private nint _renewTokenCallbackPointer;
    private nint _hourlyStatsCallbackPointer;

    /// <summary>
    /// Each pointer comes from the delegate in the matching field, which keeps that delegate
    /// reachable for as long as this instance lives while native code may still call it.
    /// </summary>
    private DelegateCallback _logCallbackDelegate;
    private DelegateCallback _initCallbackDelegate;
    private DelegateRenewTokenCallback _renewTokenCallbackDelegate;
    private DelegateHourlyStatsCallback _hourlyStatsCallbackDelegate;

    /// <summary>
    /// Minimum level that LoggerCallback forwards; only SetCallbackLevel changes it.
    /// </summary>
    private InternalLogLevel _logLevelToSupport = InternalLogLevel.Error;
    /// <summary>
    /// Maps ManglerCategory to the native category id. It stays empty until UpdateCategoryMapping
    /// runs, and until then every category-based call sends an empty id list, while
    /// SetCategoryEnable sends nothing.
    /// </summary>
    private Dictionary<ManglerCategory, int> _categoryMapping = new();
    /// <summary>
    /// Set true at the end of Init and false by Shutdown; it is read only through IsInitialized.
    /// </summary>
    private bool _isInitialized;

    public Libmangler(
        ILogger<Libmangler> log,
        IPerformanceLogger performanceLogger,
        ILibmanglerLogger libmanglerLogger,
        ITokenService tokenService,
        IStateRegistry stateRegistry)
    {
        _log = log;
        _performanceLogger = performanceLogger;
        _libmanglerLogger = libmanglerLogger;
        _tokenService = tokenService;
        _stateRegistry = stateRegistry;
    }

    /// <summary>
    /// Resumes the native monitor and records it as Running.
    /// </summary>
    public void Start()
    {
        LogExecutionTime(LibmanglerWrapper.LibMangler_Go, nameof(LibmanglerWrapper.LibMangler_Go));
        _stateRegistry.Set("tp.WebMonitor", "Running", true);
    }

    /// <summary>
    /// Pauses native monitoring; the registry then records the monitor as Initialized rather than
    /// Running, because the library stays set up.
    /// </summary>
    public void Stop()
    {
        LogExecutionTime(LibmanglerWrapper.LibMangler_Pause, nameof(LibmanglerWrapper.LibMangler_Pause));
        _stateRegistry.Set("tp.WebMonitor", "Initialized", true);
    }

    /// <summary>
    /// Deinitializes the native library, records Stopped and clears the flag, so IsInitialized
    /// reports false and Init is needed again before further use.
    /// </summary>
    public void Shutdown()
    {
        LogExecutionTime(LibmanglerWrapper.LibMangler_Deinit, nameof(LibmanglerWrapper.LibMangler_Deinit));
        _stateRegistry.Set("tp.WebMonitor", "Stopped", true);
        _isInitialized = false;
    }

    /// <summary>
    /// Calls Version first for the log line. The callback pointers are built before LibMangler_Init
    /// because that call receives the log and init-log pointers.
    /// </summary>
    public void Init(string configLocation, int updateInterval, string analyticsDatabasePath, string appVersion, string appName, bool isProd)
    {
        _log.LogInformation("Libmangler - Initializing {Directory} {Version}", Environment.CurrentDirectory, Version());
        _logCallbackDelegate = LoggerCallback;
        _logCallbackPointer = _logCallbackDelegate.AsIntPtr();
        _initCallbackDelegate = InitLoggerCallback;
        _initCallbackPointer = _initCallbackDelegate.AsIntPtr();
        _renewTokenCallbackDelegate = RenewTokenCallback;
        _renewTokenCallbackPointer = _renewTokenCallbackDelegate.AsIntPtr();
        _hourlyStatsCallbackDelegate = HourlyStatsCallback;
        _hourlyStatsCallbackPointer = _hourlyStatsCallbackDelegate.AsIntPtr();
        // A backslash is appended to the config directory, so "C:\cfg" is passed as "C:\cfg\", and
        // isProd is sent as 1 or 0.
        var result = LogExecutionTime(
            () => LibmanglerWrapper.LibMangler_Init(
                (configLocation + @"\").AsIntPtr(),
                updateInterval,
                analyticsDatabasePath.AsIntPtr(),
                appName.AsIntPtr(),
                appVersion.AsIntPtr(),
                isProd ? 1 : 0,
                _logCallbackPointer,
                _initCallbackPointer),
            nameof(LibmanglerWrapper.LibMangler_Init));
        // The flag is set whatever result string came back; only an exception thrown by the call
        // leaves it unchanged.
        _isInitialized = true;
        _log.LogInformation("Libmangler - Initialize result: {Result}", result);
        _stateRegistry.Set("tp.WebMonitor", "Initialized", true);
    }

    public bool IsInitialized()
    {
        return _isInitialized;
    }

    /// <summary>
    /// Sends the configuration string to native code; the validated response is discarded.
    /// </summary>
    public void SetFeatureConfig(string config)
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_SetFeatureConfig(config.AsIntPtr()));
    }

    public void SetLanguage(string language)
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_SetLang(language.AsIntPtr()));
    }

    /// <summary>
    /// Logs begin and success around the native call; on failure the exception is logged and
    /// rethrown, so LogExecutionTime and the caller still see it. RenewTokenCallback also hands
    /// this method to the token service.
    /// </summary>
    public void SetToken(string token)
    {
        LogExecutionTime(
            () =>
            {
                try
                {
                    _log.LogInformation("Set Token begin");
                    var result = LibmanglerWrapper.LibMangler_SetToken(token.AsIntPtr());
                    _log.LogInformation("Set Token SUCCESS");
                    return result;
                }
                catch (Exception ex)
                {
                    _log.LogError(ex, "Set Token FAILED");
                    throw;
                }
            },
            nameof(LibmanglerWrapper.LibMangler_SetToken));
    }

    public void SetEndpoint(string apiEndpoint)
    {
        LogExecutionTime(() => LibmanglerWrapper.LibMangler_SetEndpoint(apiEndpoint.AsIntPtr()), nameof(LibmanglerWrapper.LibMangler_SetEndpoint));
    }

    /// <summary>
    /// Unmapped categories are dropped from the id list, and a null response maps to an empty array
    /// rather than null.
    /// </summary>
    public Referrer[] GetReferrersList(ManglerCategory[] categories)
    {
        return (GetDataFromJson<LibReferrer[]>(GetManglerStringAndFree(LibmanglerWrapper.LibMangler_Stats_GetReferersList(ConvertCategoryNamesToIdsJson(categories)))) ?? Array.Empty<LibReferrer>()).MapArray();
    }

    /// <summary>
    /// The current category mapping is passed to Map; a null or unparsable response gives an empty
    /// array.
    /// </summary>
    public ReferrerInfo[] GetReferrer(int referrerId)
    {
        var result = GetDataFromJson<LibReferrerInfo>(GetManglerStringAndFree(LibmanglerWrapper.LibMangler_Stats_GetReferer(referrerId)));
        if (result == null)
        {
            return Array.Empty<ReferrerInfo>();
        }

        return result.Map(_categoryMapping);
    }

    public WebCategory[] GetCategories()
    {
        return (GetDataFromJson<WrapperWebCategory[]>(GetManglerStringAndFree(LibmanglerWrapper.LibMangler_Categories_Get())) ?? Array.Empty<WrapperWebCategory>()).MapArray();
    }

    /// <summary>
    /// Unlike the other getters, an empty or unparsable response throws MappingErrorException
    /// instead of returning an empty value.
    /// </summary>
    public Count GetStatsCounters(ManglerCategory[] categories)
    {
        var result = GetDataFromJson<Count>(GetManglerStringAndFree(LibmanglerWrapper.LibMangler_Stats_GetCounters(ConvertCategoryNamesToIdsJson(categories))));
        if (result == null)
        {
            throw new MappingErrorException("Response was empty");
        }

        return result;
    }

    /// <summary>
    /// The result list is wrapped in a GCHandle whose pointer goes to native code as user data;
    /// HourlyStatsCallback resolves it back and appends one entry per hour. The handle is freed in
    /// finally even when the call fails, and a nonzero result code throws
    /// InvalidOperationException.
    /// </summary>
    public List<HourlyCategoryStats> GetHourlyStats(DateTime from, DateTime to)
    {
        var hourlyStats = new List<HourlyCategoryStats>();
        var handle = GCHandle.Alloc(hourlyStats);
        try
        {
            // Both bounds are sent as Unix seconds in UTC; see ToUnixTimestamp.
            var fromUnix = ToUnixTimestamp(from);
            var toUnix = ToUnixTimestamp(to);
            var result = LibmanglerWrapper.LibMangler_Stats_GetHourlyDetectedCount(fromUnix, toUnix, _hourlyStatsCallbackPointer, GCHandle.ToIntPtr(handle));

            if (result != 0)
            {
                throw new InvalidOperationException($"Failed to get hourly detected threat count from libmangler, error code: {result}");
            }
        }
        finally
        {
            handle.Free();
        }

        return hourlyStats;
    }

    /// <summary>
    /// Runs the native call through the performance logger for timing, then reads, frees and
    /// validates the returned string; a zero pointer gives null without validation.
    /// </summary>
    private string? LogExecutionTime(Func<nint> func, string methodName)
    {
        var data = GetManglerStringAndFree(_performanceLogger.LogExecutionTime(func, methodName));
        if (data == null)
        {
            return null;
        }

        return data.ValidateLowLevelFunctionResponse();
    }

    /// <summary>
    /// Parses the response as a data envelope and returns its Data member; a null response and a
    /// failed parse both give null.
    /// </summary>
    private static T? GetDataFromJson<T>(string? response)
        where T : class
    {
        if (response == null)
        {
            return null;
        }

        var categories = response.MapDataResponseToT<T>();
        if (categories == null)
        {
            return null;
        }

        return categories.Data;
    }

    /// <summary>
    /// Same steps as LogExecutionTime but without timing: call, read, free, validate.
    /// </summary>
    private static string? ExecuteAndFreeMemory(Func<nint> func)
    {
        var data = GetManglerStringAndFree(func());
        if (data == null)
        {
            return null;
        }

        return data.ValidateLowLevelFunctionResponse();
    }

    /// <summary>
    /// The text is read before the native buffer is released, since it can no longer be read after
    /// LibMangler_Free; a zero pointer is never passed to LibMangler_Free.
    /// </summary>
    private static string? GetManglerStringAndFree(nint pText)
    {
        var result = pText.GetString();

        if (pText != IntPtr.Zero)
        {
            LibmanglerWrapper.LibMangler_Free(pText);
        }

        return result;
    }

    /// <summary>
    /// Builds a JSON array of native ids: categories mapped to 3 and 7 give "[3,7]", and an empty
    /// or wholly unmapped input gives "[]".
    /// </summary>
    private string ConvertCategoryNamesToIdsJson(ManglerCategory[] categories)
    {
        return "[" + string.Join(",", GetCategoryIds(categories)) + "]";
    }

    /// <summary>
    /// ToUniversalTime treats Local and Unspecified values as local time; a UTC value of 1970-01-01
    /// 00:01:00 gives 60.
    /// </summary>
    private static long ToUnixTimestamp(DateTime dt)
    {
        return new DateTimeOffset(dt.ToUniversalTime()).ToUnixTimeSeconds();
    }

    /// <summary>
    /// Without a mapping entry the call is only logged as an error and native code is not called,
    /// so UpdateCategoryMapping must have run first.
    /// </summary>
    public void SetCategoryEnable(ManglerCategory category, bool enabled)
    {
        if (!_categoryMapping.TryGetValue(category, out var categoryId))
        {
            _log.LogError("Missing category. Cannot toggle category {Category} to {Enabled}", category, enabled);
            return;
        }

        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_Categories_SetEnable(categoryId, enabled));
    }

    /// <summary>
    /// The filter state is converted to its native form by Map before the per-URL filter call.
    /// </summary>
    public void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state)
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_UserFilter_SetNarrow(referrerId, urlId, state.Map()));
    }

    /// <summary>
    /// Category ids are sent as a JSON array built by ConvertCategoryNamesToIdsJson, so unmapped
    /// categories are silently left out.
    /// </summary>
    public void SetMultipleCategoriesReferrerUrlFilter(
        int referrerId,
        int urlId,
        ManglerCategory[] categories,
        bool enabled)
    {
        ExecuteAndFreeMemory(
            () => LibmanglerWrapper.LibMangler_UserFilter_SetMultipleCategoriesForUrl(
                referrerId,
                urlId,
                ConvertCategoryNamesToIdsJson(categories),
                enabled));
    }

    public void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state)
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_UserFilter_UpdateAllNarrowForReferrer(referrerId, state.Map()));
    }

    public void SetReferrerFilter(int referrerId, ReferrerFilterState state)
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_UserFilter_SetWide(referrerId, state.Map()));
    }

    public void SetMultipleCategoriesReferrerFilter(int referrerId, ManglerCategory[] categories, bool enabled)
    {
        ExecuteAndFreeMemory(
            () => LibmanglerWrapper.LibMangler_UserFilter_SetMultipleCategoriesForReferrer(
                referrerId,
                ConvertCategoryNamesToIdsJson(categories),
                enabled));
    }

    public void ClearFilters()
    {
        ExecuteAndFreeMemory(LibmanglerWrapper.LibMangler_UserFilter_Clear);
    }

    /// <summary>
    /// Per-referrer variant of ClearFilters; the parameterless overload clears all user filters.
    /// </summary>
    public void ClearFilters(int referrerId)
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_UserFilter_ClearOne(referrerId));
    }

    public void ClearFiltersByCategories(
        int referrerId,
        ManglerCategory[] categories)
    {
        ExecuteAndFreeMemory(
            () => LibmanglerWrapper.LibMangler_UserFilter_ClearCategoriesForOne(referrerId, ConvertCategoryNamesToIdsJson(categories)));
    }

    public void ClearBlockedAttempts()
    {
        ExecuteAndFreeMemory(LibmanglerWrapper.LibMangler_Stats_ClearBlockedAttempts);
    }

    public void ClearBlockedAttemptsByCategories(ManglerCategory[] categories)
    {
        ExecuteAndFreeMemory(
            () => LibmanglerWrapper.LibMangler_Stats_ClearBlockedAttemptsByCategories(ConvertCategoryNamesToIdsJson(categories)));
    }

    public void ClearStats()
    {
        ExecuteAndFreeMemory(LibmanglerWrapper.LibMangler_Stats_Clear);
    }

    public void ClearStats(int referrerId)
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_Stats_ClearOne(referrerId));
    }

    public void ClearCategoriesStats(int referrerId, ManglerCategory[] categories)
    {
        ExecuteAndFreeMemory(
            () => LibmanglerWrapper.LibMangler_Stats_ClearCategoriesForOne(referrerId, ConvertCategoryNamesToIdsJson(categories)));
    }

    /// <summary>
    /// Passes the retention count straight through; no range check is made here.
    /// </summary>
    public void ClearTTLHistory(int daysToKeep)
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_Stats_ClearTTL(daysToKeep));
    }

    /// <summary>
    /// Switches developer error logging inside the native library on or off; the validated response
    /// is discarded.
    /// </summary>
    public void ToggleDeveloperEvents(bool enable)
    {
        if (enable)
        {
            ExecuteAndFreeMemory(LibmanglerWrapper.LibMangler_EnableErrorLogging);
        }
        else
        {
            ExecuteAndFreeMemory(LibmanglerWrapper.LibMangler_DisableErrorLogging);
        }
    }

    public void ToggleExtendedErrorLogging(bool enable)
    {
        if (enable)
        {
            ExecuteAndFreeMemory(LibmanglerWrapper.LibMangler_EnableExtendedErrorLogging);
        }
        else
        {
            ExecuteAndFreeMemory(LibmanglerWrapper.LibMangler_DisableExtendedErrorLogging);
        }
    }

    /// <summary>
    /// Strips one leading 'v', so "v1.2.3" becomes "1.2.3"; a missing response or Version field
    /// yields "0".
    /// </summary>
    public string Version()
    {
        var version = GetDataFromJson<Contracts.WebMonitor.WrapperVersion>(GetManglerStringAndFree(LibmanglerWrapper.LibMangler_Version()))?.Version;
        if (version == null)
        {
            return "0";
        }

        return version.StartsWith('v') ? version.Substring(1) : version;
    }

    /// <summary>
    /// The level is stored before the native call, so LoggerCallback filters by it even if native
    /// code still sends lower levels.
    /// </summary>
    public void SetCallbackLevel(InternalLogLevel level)
    {
        _logLevelToSupport = level;
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_SetReporterCallbackLevel(level.Map()));
    }

    /// <summary>
    /// Registers the renew pointer created in Init; calling this before Init registers a zero
    /// pointer.
    /// </summary>
    public void SetRenewTokenCallback()
    {
        ExecuteAndFreeMemory(() => LibmanglerWrapper.LibMangler_SetRenewTokenCallback(_renewTokenCallbackPointer));
    }

    public void EnableTokenSelfHealing()
    {
        ExecuteAndFreeMemory(LibmanglerWrapper.LibMangler_EnableTokenSelfHealing);
    }

    /// <summary>
    /// Output order follows the input and duplicates are kept; categories without a mapping are
    /// skipped rather than causing a failure.
    /// </summary>
    public int[] GetCategoryIds(ManglerCategory[] categories)
    {
        return categories.Where(_categoryMapping.ContainsKey).Select(key => _categoryMapping[key]).ToArray();
    }

    /// <summary>
    /// Reads the boolean change flag for the given categories from the native JSON response.
    /// </summary>
    public bool StatsHaveChanged(ManglerCategory[] categories)
    {
        return GetManglerStringAndFree(LibmanglerWrapper.LibMangler_Stats_HaveChanges(ConvertCategoryNamesToIdsJson(categories))).MapDataResponseToBool();
    }

    /// <summary>
    /// Replaces the mapping with a new dictionary instead of editing the old one, so entries from a
    /// previous list disappear; if two entries map to the same ManglerCategory, the later id wins.
    /// </summary>
    public void UpdateCategoryMapping(WebCategory[] categories)
    {
        _categoryMapping = new Dictionary<ManglerCategory, int>(categories.Length);
        foreach (var category in categories)
        {
            _categoryMapping[category.Category.ToManglerCategory()] = category.Id;
        }
    }

    /// <summary>
    /// Receives native log messages after Init. Levels are compared as integers, so with the
    /// default Error setting any level whose value is below Error's is dropped.
    /// </summary>
    private void LoggerCallback(nint level, nint data)
    {
        var libmanglerLogLevel = ((Contracts.WebMonitor.LibmanglerLogLevel)level.ToInt32()).Map();
        if ((int)_logLevelToSupport > (int)libmanglerLogLevel)
        {
            // Skip unwanted log levels
            return;
        }

        if (data == IntPtr.Zero)
        {
            return;
        }

        var message = data.GetString();

        // Debug is logged as Info and Fatal as Error; any level outside these five cases is not
        // logged.
        switch (libmanglerLogLevel)
        {
            case InternalLogLevel.Info:
            case InternalLogLevel.Debug:
                _libmanglerLogger.Log(LoggingLevel.Info, message);
                return;
            case InternalLogLevel.Warn:
                _libmanglerLogger.Log(LoggingLevel.Warning, message);
                return;
            case InternalLogLevel.Error:
            case InternalLogLevel.Fatal:
                _libmanglerLogger.Log(LoggingLevel.Error, message);
                return;
        }
    }

    /// <summary>
    /// Init-time log callback. Unlike LoggerCallback it applies no level filter, and it prefixes
    /// the raw numeric level, so level 2 gives "[2] text". Debug and Info go out as Info, Warn as
    /// Error, and every other level is dropped.
    /// </summary>
    private void InitLoggerCallback(nint level, nint data)
    {
        var message = data.GetString();
        if (message == null)
        {
            return;
        }

        var formattedMessage = $"[{level}] {message}";
        switch ((Contracts.WebMonitor.LibmanglerLogLevel)level.ToInt32())
        {
            case Contracts.WebMonitor.LibmanglerLogLevel.Debug:
            case Contracts.WebMonitor.LibmanglerLogLevel.Info:
                _libmanglerLogger.Log(LoggingLevel.Info, formattedMessage);
                return;
            case Contracts.WebMonitor.LibmanglerLogLevel.Warn:
                _libmanglerLogger.Log(LoggingLevel.Error, formattedMessage);
                return;
        }
    }

    /// <summary>
    /// Returns the token service's result to native code. The new token is written to newToken as
    /// UTF-8 with a terminating zero byte, so "abc" becomes four bytes; SetToken is passed as a
    /// further callback for the service.
    /// </summary>
    private int RenewTokenCallback(nint oldToken, int statusCode, nint newToken)
    {
        return _tokenService.RenewManglerAccessToken(
            statusCode,
            oldToken.GetString(),
            accessToken =>
            {
                var data = System.Text.Encoding.UTF8.GetBytes(accessToken + "\0");
                Marshal.Copy(data, 0, newToken, data.Length);
            },
            SetToken);
    }

    /// <summary>
    /// Logs an error and returns if userData does not resolve to the list from GetHourlyStats.
    /// </summary>
    private void HourlyStatsCallback(nint hourlyData, nuint hourlyDataSize, nint userData)
    {
        var handle = GCHandle.FromIntPtr(userData);
        if (handle.Target is not List<HourlyCategoryStats> hourlyStats)
        {
            _log.LogError("HourlyStatsCallback received invalid or null userData");
            return;
        }

        // Each native record holds a timestamp and its own array of per-category counts. A record
        // with categories (5, 2) and (9, 1) becomes {5: 2, 9: 1}, and a repeated category id keeps
        // its last count.
        var count = (int)hourlyDataSize.ToUInt32();
        var statsData = hourlyData.ToArray<Contracts.WebMonitor.LibmanglerHourlyStatsData>(count);

        foreach (var hourStats in statsData)
        {
            var categoryCount = (int)hourStats.categories_size;
            var categories = hourStats.categories.ToArray<Contracts.WebMonitor.LibmanglerCategoryDetectedCount>(categoryCount);

            var statsPerCategory = new Dictionary<uint, uint>(categoryCount);
            foreach (var category in categories)
            {
                statsPerCategory[category.category_id] = category.count;
            }

            var hourlyCategoryStats = new HourlyCategoryStats
            {
                UnixTimestampUtc = hourStats.unix_timestamp_utc,
                CategoryCounts = statsPerCategory,
            };

            hourlyStats.Add(hourlyCategoryStats);
        }
    }
}

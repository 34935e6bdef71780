/*
 * Filters and deduplicates exceptions before passing them to the Bugsnag reporter along with
 * diagnostic extras. SendException returns early unless logging consent and the Bugsnag feature
 * flag are both on. It then refreshes the ignored-type list from remote config and skips ignored
 * types. It sends only when the exception's hash key is newly added to a five-minute cache. The
 * extras are architecture, uptimes, the current stack, in-memory service logs, and app logs
 * fetched through a pipe query. Any failure along this path is logged, never rethrown.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Errors;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public class CrashReporting : ICrashReporting
{
    private readonly IBugsnagCrashReporting _bugsnagCrashReporting;

    private readonly IHealthStatisticsProvider _healthStatisticsProvider;
    private readonly IQuerySource _querySource;
    private readonly ILogger<CrashReporting> _logger;

    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly IOptions<RemoteConfigDto> _remoteConfig;

    /// <summary>
    /// Deduplication window: an identical exception is reported at most once in each five-minute
    /// span after its first report.
    /// </summary>
    private readonly TimeSpan _exceptionTimeout = TimeSpan.FromMinutes(5);
    /// <summary>
    /// Cache keyed by exception hash. Entries expire at an absolute time, not on a sliding basis.
    /// </summary>
    private readonly MemoryCache _cache = new MemoryCache("RecentlyReportedExceptions");
    /// <summary>
    /// Serializes cache inserts across concurrent SendException calls.
    /// </summary>
    private readonly object _lock = new object();
    /// <summary>
    /// Starts empty, so nothing is ignored until the first refresh. It is replaced on every send.
    /// </summary>
    private IEnumerable<string>? _bugsnagIgnoredExceptionTypes = [];

    public CrashReporting(
        IBugsnagCrashReporting bugsnagCrashReporting,
        IHealthStatisticsProvider healthStatisticsProvider,
        IQuerySource querySource,
        ILogger<CrashReporting> logger,
        IOptions<RemoteConfigDto> remoteConfig,
        IOptionsMonitor<ThreatProtectionSettings> settings,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
    {
        _bugsnagCrashReporting = bugsnagCrashReporting;
        _healthStatisticsProvider = healthStatisticsProvider;
        _querySource = querySource;
        _logger = logger;
        _settings = settings;
        _featureConfig = featureConfig;
        _remoteConfig = remoteConfig;
    }

    public async Task SendException(Exception e)
    {
        try
        {
            // CurrentValue is read on each call, so changes to consent or the flag apply to the
            // next exception.
            if (!_settings.CurrentValue.LoggingConsentEnabled
                || !_featureConfig.CurrentValue.BugsnagCrashReportingEnabled)
            {
                return;
            }

            // The list is re-parsed from remote config on every report, before the skip check uses
            // it.
            UpdateBugsnagIgnoredExceptionTypes();
            if (ShouldSkipReporting(e))
            {
                return;
            }

            // False means the key is already cached and unexpired, so the repeat is dropped and no
            // additional info is gathered.
            if (AddExceptionToCache(e))
            {
                _bugsnagCrashReporting.SendException(e, "ADDITIONAL INFO",
                    await GatherAdditionalInfo(), true);
            }
        }
        catch (Exception ex)
        {
            // Keeps a failure in reporting from propagating to the code that reported the
            // exception.
            _logger.LogError(ex, ex.Message);
        }
    }

    private async Task<Dictionary<string, object>> GatherAdditionalInfo()
    {
        Dictionary<string, object> info = new();
        info.Add("Architecture", RuntimeInformation.ProcessArchitecture.ToString());
        info.Add("ProcessUptimeInMinutes", _healthStatisticsProvider.ProcessUptimeInMinutes());
        info.Add("OsUptimeInMinutes", _healthStatisticsProvider.OsUptimeInMinutes(Environment.TickCount));
        // This is the stack of the reporting call, not the exception's own stack.
        info.Add("LocalStackTrace", Environment.StackTrace);
        // Log entries are concatenated with no separator.
        info.Add("TpServiceLogs", string.Join(string.Empty, MemoryLogCache.GetAll()));
        info.Add("AppLogs", await GetAppLogs());

        return info;
    }

    private async Task<string> GetAppLogs()
    {
        try
        {
            string? appLogs = await _querySource.Query<GetAppLogs, string>(new GetAppLogs(), error => error.LastException, CancellationToken.None);
            // A null or empty reply becomes an empty string.
            return string.IsNullOrEmpty(appLogs) ? string.Empty : appLogs;
        }
        catch (PipeException ex)
        {
            // Only pipe failures are absorbed here. Other exceptions reach SendException's catch,
            // and the report is then not sent.
            _logger.LogError(ex, "Failed to fetch logs from the app");
            return string.Empty;
        }
    }

    private bool ShouldSkipReporting(Exception exceptionToSend)
    {
        // NOTE: we must check the actual exception type of instance, rather than generic type
        var exTypeName = exceptionToSend.GetType().Name;
        // Matches on the runtime type's short Name, so "IOException" in the list ignores
        // System.IO.IOException but not its subclasses. A null list ignores nothing.
        if (_bugsnagIgnoredExceptionTypes?.Contains(exTypeName) ?? false)
        {
            _logger.LogInformation("Exception of type {ExceptionToSend} not reported to bugsnag due to being ignored",
                exTypeName);
            return true;
        }

        return false;
    }

    private void UpdateBugsnagIgnoredExceptionTypes()
    {
        // Expects a JSON array of type names, e.g. ["TaskCanceledException"]. If parsing fails or
        // yields null, the default list is used.
        _bugsnagIgnoredExceptionTypes =
            ParseExceptionTypes(_remoteConfig.Value.ThreatProtectionErrorsToIgnoreBugsnag)
            ?? KnownExceptionsDefaults.DefaultIgnoredExceptionTypes;

        _logger.LogInformation("Crash reporting ignored exception types: {BugsnagIgnoredExceptionTypes}",
            string.Join(", ", _bugsnagIgnoredExceptionTypes));
    }

    private string[]? ParseExceptionTypes(string remoteExceptions)
    {
        try
        {
            return JsonSerializer.Deserialize<string[]>(remoteExceptions);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to parse {RemoteExceptions}", remoteExceptions);
            // Returns null so the caller falls back to the defaults.
            return default;
        }
    }

    private bool AddExceptionToCache(Exception ex)
    {
        // The key combines full type name, message and stack trace, so the same throw site with
        // the same message maps to the same key. SHA-256 yields 32 bytes, which become 64 hex
        // characters, for a 67-character key with the prefix.
        string GetExceptionCacheKey(Exception s)
        {
            // Include full stack trace for better deduplication
            var exceptionString = $"{s.GetType().FullName}|{s.Message}|{s.StackTrace}";

            // Use SHA256 for more collision-resistant hash
            var hashBytes = SHA256.HashData(Encoding.UTF8.GetBytes(exceptionString));
            var cacheKey = "ex_" + Convert.ToHexString(hashBytes); // Hex encoding for cache key safety

            return cacheKey;
        }

        var cacheKey = GetExceptionCacheKey(ex);
        // Expiry is fixed at five minutes from the first report, and repeats do not extend it.
        var expiration = DateTimeOffset.UtcNow.Add(_exceptionTimeout);

        lock (_lock)
        {
            // MemoryCache.Add inserts only when the key is absent and returns whether it did.
            return _cache.Add(cacheKey, true, expiration);
        }
    }
}

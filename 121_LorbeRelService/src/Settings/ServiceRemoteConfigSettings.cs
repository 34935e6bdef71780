/*
 * Answers settings queries by reading the current RemoteConfigDto from the options monitor on
 * every call, so it returns the latest remote values without caching them. Each result comes back
 * as an already completed task. Raw config values are parsed by the GetEnumArray, GetStringArray
 * and GetStringTuples helpers. Each getter has its own fallback. Some return built-in defaults
 * when a value is null or empty, and the blocked-domain, date, time and midday getters also catch
 * any exception, log it and return their defaults.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Settings;

namespace LorbeRel.Service.Settings;

[Obsolete("Use IOptionsMonitor<T> directly.")]
internal class ServiceRemoteConfigSettings : IServiceRemoteConfigSettings, IBlockedDomainSettings
{
    private readonly ILogger _log;
    /// <summary>
    /// Default ignore lists are captured once at construction and returned whenever the Bugsnag
    /// settings parse to nothing.
    /// </summary>
    private readonly KnownExceptions[] _ignoredKnownExceptionsDefault;
    private readonly string[] _ignoredExceptionTypesDefault;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;

    public ServiceRemoteConfigSettings(
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        ILogger<ServiceRemoteConfigSettings> log)
    {
        _log = log;
        _ignoredKnownExceptionsDefault = KnownExceptionsDefaults.DefaultIgnoredKnownExceptions;
        _ignoredExceptionTypesDefault = KnownExceptionsDefaults.DefaultIgnoredExceptionTypes;
        _remoteConfig = remoteConfig;
    }

    /// <summary>
    /// KnownExceptions.None is passed as the parse fallback and then filtered out, so the result
    /// never contains None. An empty result is returned as is, with no defaults.
    /// </summary>
    public Task<KnownExceptions[]> GetFendaToIgnoredExceptions()
    {
        return Task.FromResult(
            _remoteConfig.CurrentValue.ErrorsToIgnoreFendaTo
                .GetEnumArray(KnownExceptions.None)
                .Where(x => x != KnownExceptions.None)
                .ToArray());
    }

    public Task<KnownExceptions[]> GetBugsnagIgnoredExceptions()
    {
        var errorsToIgnoreBugsnag = _remoteConfig.CurrentValue.ErrorsToIgnoreBugsnag
            .GetEnumArray(KnownExceptions.None)
            .Where(x => x != KnownExceptions.None)
            .ToArray();

        // The Bugsnag list falls back to the defaults when the filter leaves nothing. For example,
        // if every configured entry comes out as None, the length is 0 and the default known
        // exceptions are returned.
        return Task.FromResult(errorsToIgnoreBugsnag.Length == 0
            ? _ignoredKnownExceptionsDefault
            : errorsToIgnoreBugsnag);
    }

    public Task<string[]> GetFendaToIgnoredExceptionTypes()
    {
        // A null parse result means nothing is ignored for FendaTo, while Bugsnag falls back to
        // defaults.
        return Task.FromResult(_remoteConfig.CurrentValue.ExceptionTypesToIgnoreFendaTo.GetStringArray() ?? Array.Empty<string>());
    }

    public Task<string[]> GetBugsnagIgnoredExceptionTypes()
    {
        // Only a null parse result triggers the defaults, because ?? does not react to an empty
        // array. An empty array is returned unchanged.
        return Task.FromResult(_remoteConfig.CurrentValue.ExceptionTypesToIgnoreBugsnag.GetStringArray() ?? _ignoredExceptionTypesDefault);
    }

    public Task<TimeSpan> GetBugsnagCrashReportingTimeout()
    {
        return Task.FromResult(_remoteConfig.CurrentValue.BugsnagCrashReportingTimeout);
    }

    public Task<string> GetApplyticsUrl()
    {
        return Task.FromResult(_remoteConfig.CurrentValue.AnalyticsEndpoint);
    }

    public Task<string[]> GetBlockedDomains()
    {
        // Failures while reading or parsing are logged, and the method then falls through to the
        // same default domains that a null value or a null parse result produces.
        try
        {
            var result = _remoteConfig.CurrentValue.BlockedEndpoints?.GetStringArray() ?? Consts.DefaultBlockedDomains;
            return Task.FromResult(result);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to retrieve/parse blocked endpoints");
        }

        return Task.FromResult(Consts.DefaultBlockedDomains);
    }

    public Task<string[]> GetKnownDateFormats()
    {
        try
        {
            // Any exception from this parse goes to the catch below and ends in the Consts
            // defaults.
            var result = _remoteConfig.CurrentValue.KnownDateFormats.GetStringArray() ?? Consts.KnownDateFormats;
            return Task.FromResult(result);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to retrieve/parse known date formats");
        }

        return Task.FromResult(Consts.KnownDateFormats);
    }

    public Task<string[]> GetKnownTimeFormats()
    {
        try
        {
            var result = _remoteConfig.CurrentValue.KnownTimeFormats?.GetStringArray() ?? Consts.KnownTimeFormats;
            return Task.FromResult(result);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to retrieve/parse known time formats");
        }

        return Task.FromResult(Consts.KnownTimeFormats);
    }

    public Task<Tuple<string, string>[]> GetKnownMiddayDesignators()
    {
        // Both the null case and the failure path resolve to Consts.KnownMiddayDesignators.
        var knownMiddays = Consts.KnownMiddayDesignators;
        try
        {
            var result = _remoteConfig.CurrentValue.KnownMiddayDesignators?.GetStringTuples() ?? knownMiddays;
            return Task.FromResult(result);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to retrieve/parse known midday designators");
        }

        return Task.FromResult(Consts.KnownMiddayDesignators);
    }
}

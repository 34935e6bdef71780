/*
 * Exposes the web protection operations to the UI by turning each call into a command object from
 * WebProtectionCommands and sending it over the guarded pipe. Reads go through Query with a
 * default of matching type (false, an empty array or "Unknown") and resolve to a (Success, Value)
 * pair. Actions go through Command and resolve to a bool. Every call also passes one of two
 * readiness conditions and a factory that turns a PipeError into WebProtectionException or one of
 * its subclasses. The class holds no state beyond the pipe.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using ThreatProtection.Contracts.WebProtection;
using Referrer = ThreatProtection.Contracts.Ipc.Models.WebMonitor.Referrer;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;

internal sealed class WebProtectionApi : IWebProtectionApi
{
    /// <summary>
    /// Used by IsStarted, GetLibmanglerVersion and every command method; these need only the
    /// service to be up.
    /// </summary>
    private static readonly ReadinessCondition _serviceUpPolicy = ReadinessPolicy.ServiceUp;
    /// <summary>
    /// Used by the five data reads (categories, referrers, limited referrers, referrer info, daily
    /// summary), which need web protection itself to be initialized.
    /// </summary>
    private static readonly ReadinessCondition _featureInitializedPolicy = ReadinessPolicy.WebProtectionInitialized;
    private readonly IGuardedPipe _pipe;

    public WebProtectionApi(IGuardedPipe pipe)
    {
        _pipe = pipe;
    }

    public Task<(bool Success, bool Value)> IsStarted()
    {
        return _pipe.Query(
            new WebProtectionCommands.GetWebProtectionState(),
            false,
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to check if started"));
    }

    public Task<(bool Success, WebCategory[] Value)> GetCategories()
    {
        return _pipe.Query(
            new WebProtectionCommands.GetWebProtectionCategories(),
            Array.Empty<WebCategory>(),
            _featureInitializedPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to get threat categories"));
    }

    /// <summary>
    /// Because categories is params, a call with only a date sends an empty category array.
    /// Failures map through WebProtectionGetReferrersException, so a server-side error yields that
    /// referrer-specific type while other errors fall back to the base mapping.
    /// </summary>
    public Task<(bool Success, Referrer[] Value)> GetReferrers(DateTime startDate, params ManglerCategory[] categories)
    {
        return _pipe.Query(
            new WebProtectionCommands.GetReferrers(startDate, categories),
            Array.Empty<Referrer>(),
            _featureInitializedPolicy,
            err => WebProtectionGetReferrersException.FromPipeError(err, "Unable to get referrers"));
    }

    /// <summary>
    /// take and the other arguments go into the command as given; no range check is made here.
    /// </summary>
    public Task<(bool Success, Referrer[] Value)> GetReferrersLimited(DateTime startDate, int take,
        ManglerCategory[] categories)
    {
        return _pipe.Query(
            new WebProtectionCommands.GetReferrersLimited(startDate, take, categories),
            Array.Empty<Referrer>(),
            _featureInitializedPolicy,
            err => WebProtectionGetReferrersException.FromPipeError(err, "Unable to get limited referrers"));
    }

    public Task<(bool Success, ReferrerInfo[] Value)> GetReferrerInfo(int referrerId, DateTime startDate,
        ManglerCategory[] categories)
    {
        return
            _pipe.Query(
                new WebProtectionCommands.GetReferrerInfo(referrerId, startDate, categories),
                Array.Empty<ReferrerInfo>(),
                _featureInitializedPolicy,
                err => WebProtectionException.FromPipeError(err, "Unable to get referrer info"));
    }

    public Task<(bool Success, string Value)> GetLibmanglerVersion()
    {
        return _pipe.Query(
            new WebProtectionCommands.GetLibmanglerVersion(),
            "Unknown",
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to get LibMangler version"));
    }

    /// <summary>
    /// dateFrom and dateTo are sent as given; their order is not checked here.
    /// </summary>
    public Task<(bool Success, WebProtectionDailySummary[] Value)> GetDailySummary(
        DateTime dateFrom, DateTime dateTo)
    {
        return _pipe.Query(
            new WebProtectionCommands.GetWebProtectionDailySummary(dateFrom, dateTo),
            Array.Empty<WebProtectionDailySummary>(),
            _featureInitializedPolicy,
            err => WebProtectionStatisticsException.FromPipeError(err, "Unable to get daily summary"));
    }

    /// <summary>
    /// Start is the only command marked isRetryable; the access token travels inside the command
    /// object.
    /// </summary>
    public Task<bool> Start(string accessToken)
    {
        return _pipe.Command(
            new WebProtectionCommands.WebProtectionStart(accessToken),
            _serviceUpPolicy,
            err => WebProtectionStartException.FromPipeError(err, "Unable to start web protection"),
            isRetryable: true);
    }

    public Task<bool> Stop()
    {
        return _pipe.Command(
            new WebProtectionCommands.WebProtectionStop(),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to stop web protection"));
    }

    public Task<bool> SetCategoryEnabled(ManglerCategory category, bool enabled)
    {
        // The error message carries the requested value, e.g. "Unable to set category enabled to
        // True".
        return _pipe.Command(
            new WebProtectionCommands.SetCategoryEnabled(category, enabled),
            _serviceUpPolicy,
            err => WebProtectionSetCategoryException.FromPipeError(err,
                $"Unable to set category enabled to {enabled}"));
    }

    /// <summary>
    /// The three referrer filter setters differ by command. This one targets a single urlId under
    /// the referrer. SetAllReferrerUrlFilters sends SetAllCategoriesReferrerUrlFilter with no
    /// urlId. SetReferrerFilter sets the filter on the referrer itself.
    /// </summary>
    public Task<bool> SetReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories, bool isBlocked)
    {
        return _pipe.Command(
            new WebProtectionCommands.SetMultipleCategoriesReferrerUrlFilter(referrerId, urlId, categories, isBlocked),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to set referrer url filter"));
    }

    public Task<bool> SetAllReferrerUrlFilters(int referrerId, ManglerCategory[] categories, bool isBlocked)
    {
        return _pipe.Command(
            new WebProtectionCommands.SetAllCategoriesReferrerUrlFilter(referrerId, categories, isBlocked),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to set all referrer url filters"));
    }

    public Task<bool> SetReferrerFilter(int referrerId, ManglerCategory[] categories, bool isBlocked)
    {
        return _pipe.Command(
            new WebProtectionCommands.SetMultipleCategoriesReferrerFilter(referrerId, categories, isBlocked),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to set referrer filter"));
    }

    public Task<bool> ClearHistory()
    {
        return _pipe.Command(
            new WebProtectionCommands.WebProtectionClearHistory(),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to clear history"));
    }

    /// <summary>
    /// ClearStats sends only the categories, while ClearReferrerStats narrows the clearing to one
    /// referrerId.
    /// </summary>
    public Task<bool> ClearStats(ManglerCategory[] categories)
    {
        return _pipe.Command(
            new WebProtectionCommands.ClearStatsByCategories(categories),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to clear stats"));
    }

    public Task<bool> ClearReferrerStats(int referrerId, ManglerCategory[] categories)
    {
        return _pipe.Command(
            new WebProtectionCommands.ClearCategoriesStats(referrerId, categories),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to clear referrer stats"));
    }

    /// <summary>
    /// config is passed as a raw string; no parsing or validation happens here.
    /// </summary>
    public Task<bool> SetFeatureConfig(string config)
    {
        return _pipe.Command(
            new WebProtectionCommands.WebProtectionSetFeatureConfig(config),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to set feature config"));
    }

    public Task<bool> SetLanguage(string language)
    {
        return _pipe.Command(
            new WebProtectionCommands.SetLanguage(language),
            _serviceUpPolicy,
            err => WebProtectionException.FromPipeError(err, "Unable to set language"));
    }
}

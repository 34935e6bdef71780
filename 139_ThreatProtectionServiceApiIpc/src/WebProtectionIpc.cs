/*
 * Routes inter-process web protection commands and queries to the IWebProtection service. The
 * constructor registers one handler for each command type on the ICommandTarget and one for each
 * request type on IQuery, and Dispose removes the same 11 commands and 8 queries, so a handler
 * added in one place needs its matching entry in the other. Each handler logs, passes the message
 * fields to _webProtection, and returns the result wrapped in a Task. On failure it logs the
 * exception, tags it, and rethrows it with its original stack trace.
 */
namespace ThreatProtectionService.Api.Ipc;

using Core.Interfaces.WebMonitor;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using Domain.Services.WebProtection.Exceptions;
using WebProtectionCommands = ThreatProtection.Contracts.WebProtection.WebProtectionCommands;
using ThreatProtectionService.Infrastructure.Extensions;
using ThreatProtectionService.Core.Models.WebMonitor;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;

public class WebProtectionIpc : IDisposable
{
    /// <summary>
    /// Query registry. It is used only to register handlers in the constructor and to unregister
    /// them in Dispose.
    /// </summary>
    private readonly IQuery _query;
    private readonly ILogger<WebProtectionIpc> _logger;
    private readonly IWebProtection _webProtection;
    /// <summary>
    /// Command registry. Like _query, it is used only by the constructor and Dispose.
    /// </summary>
    private readonly ICommandTarget _commandTarget;
    /// <summary>
    /// Used only when starting web protection is canceled, to report that event; no other failure
    /// is sent here.
    /// </summary>
    private readonly IDeveloperAnalytics _developerAnalytics;

    public WebProtectionIpc(
        ILogger<WebProtectionIpc> logger,
        IWebProtection webProtection,
        ICommandTarget commandTarget,
        IQuery query,
        IDeveloperAnalytics developerAnalytics)
    {
        _query = query;
        _logger = logger;
        _webProtection = webProtection;
        _commandTarget = commandTarget;
        _developerAnalytics = developerAnalytics;

        // Start is passed as a method group because it is the only handler that uses the
        // cancellation token. The other commands are wrapped in lambdas that discard the token,
        // since their methods take only the command.
        _commandTarget.Add<WebProtectionCommands.WebProtectionStart>(Start);
        _commandTarget.Add<WebProtectionCommands.WebProtectionStop>((c, _) => Stop(c));
        _commandTarget.Add<WebProtectionCommands.SetCategoryEnabled>((c, _) => SetCategoryEnable(c));
        _commandTarget.Add<WebProtectionCommands.WebProtectionClearHistory>((c, _) => ClearHistory(c));
        _commandTarget.Add<WebProtectionCommands.WebProtectionSetFeatureConfig>((c, _) => SetFeatureConfig(c));
        _commandTarget.Add<WebProtectionCommands.SetLanguage>((c, _) => SetLanguage(c));
        _commandTarget.Add<WebProtectionCommands.SetMultipleCategoriesReferrerUrlFilter>(
            (c, _) => HandleMultipleCategoriesReferrerUrlFilter(c));
        _commandTarget.Add<WebProtectionCommands.SetMultipleCategoriesReferrerFilter>(
            (c, _) => HandleMultipleCategoriesReferrerFilter(c));
        _commandTarget.Add<WebProtectionCommands.ClearCategoriesStats>(
            (c, _) => ClearCategoriesStats(c));
        _commandTarget.Add<WebProtectionCommands.SetAllCategoriesReferrerUrlFilter>(
            (c, _) => HandleAllCategoriesReferrerUrlFilter(c));
        _commandTarget.Add<WebProtectionCommands.ClearStatsByCategories>(
            (c, _) => ClearStatsByCategories(c));

        // Each query is registered with its request type and response type as a generic pair.
        // Dispose must unregister with exactly the same pair, or the registration stays in place.
        _query.TryRegister<WebProtectionCommands.GetWebProtectionState, bool>(
            QueryState, default);
        _query.TryRegister<WebProtectionCommands.GetReferrers, Referrer[]>(
            QueryReferrers, default);
        _query.TryRegister<WebProtectionCommands.GetReferrersLimited, Referrer[]>(
            QueryReferrersLimited, default);
        _query.TryRegister<WebProtectionCommands.GetReferrerInfo, ReferrerInfo[]>(
            QueryReferrerInfo, default);
        _query.TryRegister<WebProtectionCommands.GetWebProtectionCategories, WebCategory[]>(
            QueryCategories, default);
        _query.TryRegister<WebProtectionCommands.GetLibmanglerVersion, string>(
            QueryLibmanglerVersion, default);
        _query.TryRegister<WebProtectionCommands.GetWebProtectionDailySummary, WebProtectionDailySummary[]>(
            GetDailySummary, default);
        _query.TryRegister<WebProtectionCommands.WebStatsHaveChanged, bool>(QueryStatsHaveChanged, default);
    }

    /// <summary>
    /// Forwards the access token and the caller's cancellation token to the service, so a canceled
    /// start surfaces here as an exception and not as a result.
    /// </summary>
    private async Task Start(
        WebProtectionCommands.WebProtectionStart command, CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to start web protection...");
            await _webProtection.Start(command.AccessToken, ct);
        }
        catch (WebProtectionStartCanceledException wpe)
        {
            // The canceled exception must be caught before the general Exception clause, because
            // C# rejects a specific catch placed after a broader one. This path tags the exception
            // with its own reason, reports it to analytics and logs it, but skips WithNgReason.
            // The bare throw keeps the original exception and stack trace.
            wpe.WithReason("Start Canceled");
            _developerAnalytics.SendExceptionEvent(
                "Web protection start canceled", wpe);
            _logger.LogError(wpe, "Web protection start canceled");
            throw;
        }
        catch (Exception ex)
        {
            // Any other start failure is logged with its message, tagged with WithNgReason and
            // rethrown; the same three steps close every handler below.
            _logger.LogErrorReport(ex, ex.Message);
            ex.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// Awaits the service's Stop, so errors from the returned task are caught here as well as
    /// errors thrown before it starts.
    /// </summary>
    private async Task Stop(WebProtectionCommands.WebProtectionStop command)
    {
        try
        {
            _logger.LogDebug("Command to stop web protection...");
            await _webProtection.Stop();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// Reads IsStarted synchronously and has no try/catch, so any exception from the property
    /// reaches the caller without being logged or tagged.
    /// </summary>
    private Task<bool> QueryState(
        WebProtectionCommands.GetWebProtectionState request)
    {
        _logger.LogDebug("Querying state for Web protection...");
        return Task.FromResult(_webProtection.IsStarted);
    }

    private Task<Referrer[]> QueryReferrers(
        WebProtectionCommands.GetReferrers request)
    {
        try
        {
            _logger.LogDebug("Querying referrers list...");
            // ToArray enumerates the referrers inside the try block, so an error raised while the
            // sequence is being produced goes through the log-and-rethrow path below.
            return Task.FromResult(
                _webProtection.GetReferrers(request.StartDate, request.Categories)
                    .ToArray());
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<Referrer[]> QueryReferrersLimited(
        WebProtectionCommands.GetReferrersLimited request)
    {
        try
        {
            // Since uses the round-trip "o" format, so the logged start date keeps its full
            // precision and offset. Categories are joined with commas, so a request for categories
            // a and b logs "a,b".
            _logger.LogDebug(
                "Querying referrers list (limited): take={Take}, since={Since:o}, categories={Categories}",
                request.Take,
                request.StartDate,
                string.Join(",", request.Categories));

            // Take and StartDate are passed to the service as given; this method does not
            // range-check or clamp them. ToArray again keeps enumeration inside the try.
            return Task.FromResult(
                _webProtection.GetReferrersLimited(request.StartDate, request.Take, request.Categories)
                    .ToArray());
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<bool> QueryStatsHaveChanged(WebProtectionCommands.WebStatsHaveChanged request)
    {
        try
        {
            // Building the log message calls string.Join on Categories. If the list is null,
            // string.Join throws inside the try, and that exception is logged and rethrown like a
            // service failure.
            _logger.LogDebug(
                "Querying StatsHaveChanged for categories {Categories}", string.Join(",", request.Categories));

            // Returns the service's answer for the given categories as a completed task; this
            // method does no caching or comparison of its own.
            return Task.FromResult(
                _webProtection.StatsHaveChanged(request.Categories));
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<ReferrerInfo[]> QueryReferrerInfo(
        WebProtectionCommands.GetReferrerInfo request)
    {
        try
        {
            _logger.LogDebug("Querying referrer info...");
            // Logs the categories joined with ", " and the referrer id at information level, in
            // addition to the debug line above, before the lookup runs.
            _logger.LogInformation(
                "Returning details for {Categories} Referrer '{ReferrerId}'",
                string.Join(", ", request.Categories),
                request.ReferrerId);

            // The service returns the array directly, so no ToArray copy is made here, unlike the
            // referrer list queries.
            return Task.FromResult(
                _webProtection.GetReferrerInfo(request.ReferrerId, request.StartDate, request.Categories));
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<WebCategory[]> QueryCategories(
        WebProtectionCommands.GetWebProtectionCategories request)
    {
        try
        {
            _logger.LogDebug("Querying categories for Web protection...");

            return Task.FromResult(
                _webProtection.GetCategories());
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// Like the other non-async handlers below, this returns Task.CompletedTask after a synchronous
    /// call. A service exception is therefore thrown when the method is called, not stored in a
    /// returned faulted task.
    /// </summary>
    private Task SetCategoryEnable(WebProtectionCommands.SetCategoryEnabled command)
    {
        try
        {
            _logger.LogDebug("Command to set category enabled...");
            _logger.LogInformation(
                "Changing category '{CategoryId}' enabled state to {Enabled}",
                command.CategoryId,
                command.Enabled);
            _webProtection.SetCategoryEnable(command.CategoryId, command.Enabled);

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task ClearHistory(WebProtectionCommands.WebProtectionClearHistory command)
    {
        try
        {
            _logger.LogDebug("Command to clear web protection history...");
            // The information message states that stats are cleared and filters reset to defaults,
            // but this method only calls ClearHistory and leaves that behaviour to the service.
            _logger.LogInformation("Clearing all stats and defaulting all filters");
            _webProtection.ClearHistory();

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task SetFeatureConfig(
        WebProtectionCommands.WebProtectionSetFeatureConfig command)
    {
        try
        {
            // Only a fixed message is logged here; the contents of command.Config never appear in
            // the log.
            _logger.LogInformation("Setting feature config...");
            _webProtection.SetFeatureConfig(command.Config);

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task SetLanguage(WebProtectionCommands.SetLanguage command)
    {
        try
        {
            _logger.LogDebug("Command to set language...");
            _logger.LogInformation(
                "Setting language: {Language}", command.Language);

            _webProtection.SetLanguage(command.Language);
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// This is the only query handler declared async, because the service returns the version as a
    /// task; awaiting it inside the try lets the catch below handle a faulted task too.
    /// </summary>
    private async Task<string> QueryLibmanglerVersion(WebProtectionCommands.GetLibmanglerVersion request)
    {
        try
        {
            _logger.LogDebug("Query libmangler version...");
            return await _webProtection.LibraryVersion();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task HandleMultipleCategoriesReferrerUrlFilter(
        WebProtectionCommands.SetMultipleCategoriesReferrerUrlFilter command)
    {
        try
        {
            _logger.LogDebug("Command to set multiple categories referrers url filter...");

            // For categories [a, b], referrer r and URL u enabled, the message reads "Changing
            // referrers url filter for category: 'a,b'. Referrer 'r' URL 'u'. Enabled : True".
            _logger.LogInformation(
                "Changing referrers url filter for category: '{categories}'. Referrer '{ReferrerId}' URL '{UrlId}'. Enabled : {Enabled}",
                string.Join(',', command.Categories),
                command.ReferrerId,
                command.UrlId,
                command.Enabled);

            // The argument order here is referrer, URL, categories, enabled; the two sibling
            // filter handlers omit the URL but keep the same order for the rest.
            _webProtection.SetMultipleCategoriesReferrerUrlFilter(
                command.ReferrerId, command.UrlId, command.Categories, command.Enabled
            );
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task HandleMultipleCategoriesReferrerFilter(
        WebProtectionCommands.SetMultipleCategoriesReferrerFilter command)
    {
        try
        {
            _logger.LogDebug("Command to set multiple categories referrers filter...");

            _logger.LogInformation(
                "Changing multiple referrers filter for category: '{categories}'. Referrer '{ReferrerId}'. Enabled : {Enabled}",
                string.Join(',', command.Categories),
                command.ReferrerId,
                command.Enabled);

            // Sets the filter state for the referrer as a whole across the listed categories,
            // without a URL id.
            _webProtection.SetMultipleCategoriesReferrerFilter(
                command.ReferrerId, command.Categories, command.Enabled
            );
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task ClearCategoriesStats(WebProtectionCommands.ClearCategoriesStats command)
    {
        try
        {
            _logger.LogDebug("Command to clear categories stats...");

            _logger.LogInformation(
                "Clearing categories stats for category: '{categories}'. Referrer '{ReferrerId}'.",
                string.Join(',', command.Categories),
                command.ReferrerId);

            // Clears stats for a single referrer within the given categories.
            // ClearStatsByCategories below takes no referrer.
            _webProtection.ClearCategoriesStats(
                command.ReferrerId, command.Categories
            );
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task HandleAllCategoriesReferrerUrlFilter(
        WebProtectionCommands.SetAllCategoriesReferrerUrlFilter command)
    {
        try
        {
            _logger.LogDebug("Command to set all categories referrers url filter...");

            _logger.LogInformation(
                "Setting referrer all urls for category: '{categories}'. Referrer '{ReferrerId}'. Enabled : {Enabled}",
                string.Join(',', command.Categories),
                command.ReferrerId,
                command.Enabled);

            // Passes referrer, categories and enabled flag; the "all URLs" scope is chosen by
            // calling the service method, not by any value in the command.
            _webProtection.SetAllCategoriesReferrerUrlFilter(
                command.ReferrerId, command.Categories, command.Enabled
            );
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task ClearStatsByCategories(WebProtectionCommands.ClearStatsByCategories command)
    {
        try
        {
            // This uses the same debug text as ClearCategoriesStats, so only the information line
            // that follows shows which of the two commands ran.
            _logger.LogDebug("Command to clear categories stats...");
            _logger.LogInformation(
                "Clearing advanced browsing protection stats for following categories : {categories}",
                string.Join(", ", command.Categories));

            // Clears stats for whole categories with no referrer filter; the joined category list
            // logged above is the only record of what was cleared.
            _webProtection.ClearStatsByCategories(command.Categories);

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<WebProtectionDailySummary[]> GetDailySummary(
        WebProtectionCommands.GetWebProtectionDailySummary arg)
    {
        try
        {
            _logger.LogDebug("Querying WebProtection daily summaries");
            // From and To are passed through unchanged, so their order and inclusiveness are
            // whatever the service defines.
            return Task.FromResult(_webProtection.GetDailySummaries(arg.From, arg.To));
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// Removes every command and query that the constructor registered, so the channel no longer
    /// calls into this instance. Keep this list in step with the constructor whenever a handler is
    /// added or removed.
    /// </summary>
    public void Dispose()
    {
        _commandTarget.Remove<WebProtectionCommands.WebProtectionStart>();
        _commandTarget.Remove<WebProtectionCommands.WebProtectionStop>();
        _commandTarget.Remove<WebProtectionCommands.SetCategoryEnabled>();
        _commandTarget.Remove<WebProtectionCommands.WebProtectionClearHistory>();
        _commandTarget.Remove<WebProtectionCommands.WebProtectionSetFeatureConfig>();
        _commandTarget.Remove<WebProtectionCommands.SetLanguage>();
        _commandTarget.Remove<WebProtectionCommands.SetMultipleCategoriesReferrerUrlFilter>();
        _commandTarget.Remove<WebProtectionCommands.SetMultipleCategoriesReferrerFilter>();
        _commandTarget.Remove<WebProtectionCommands.ClearCategoriesStats>();
        _commandTarget.Remove<WebProtectionCommands.SetAllCategoriesReferrerUrlFilter>();
        _commandTarget.Remove<WebProtectionCommands.ClearStatsByCategories>();

        _query.Unregister<WebProtectionCommands.GetWebProtectionState, bool>();
        _query.Unregister<WebProtectionCommands.GetReferrers, Referrer[]>();
        _query.Unregister<WebProtectionCommands.GetReferrersLimited, Referrer[]>();
        _query.Unregister<WebProtectionCommands.GetReferrerInfo, ReferrerInfo[]>();
        _query.Unregister<WebProtectionCommands.GetWebProtectionCategories, WebCategory[]>();
        _query.Unregister<WebProtectionCommands.GetLibmanglerVersion, string>();
        _query.Unregister<WebProtectionCommands.GetWebProtectionDailySummary, WebProtectionDailySummary[]>();
        _query.Unregister<WebProtectionCommands.WebStatsHaveChanged, bool>();
    }
}

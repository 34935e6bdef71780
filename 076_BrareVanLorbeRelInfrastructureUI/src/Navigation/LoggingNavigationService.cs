/*
 * Wraps another navigation service and adds debug logging and timing around its calls. Each call
 * is forwarded to the wrapped service unchanged. Only the two NavigateTo overloads and the
 * zone-object registration write log entries. Because the log statements are not in a finally
 * block, a call that throws logs its start but not its finish.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public class LoggingNavigationService(ILogger<LoggingNavigationService> logger,
    INavigationService decorated) : INavigationService
{
    private readonly ILogger _logger = logger;
    private readonly INavigationService _decorated = decorated;

    public async Task NavigateTo(NavigationUri uri)
    {
        _logger.LogDebug("Navigating to {Uri}", uri.ToString());
        // The stopwatch spans the whole awaited navigation, including any asynchronous work in the
        // wrapped service.
        Stopwatch st = Stopwatch.StartNew();
        await _decorated.NavigateTo(uri);
        st.Stop();
        _logger.LogDebug(
            "Finished navigation to {Uri}, took {Time}ms",
            uri.ToString(),
            st.ElapsedMilliseconds);
    }

    /// <summary>
    /// The source appears only in the start message; the finish message has the same shape as the
    /// single-argument overload.
    /// </summary>
    public async Task NavigateTo(NavigationUri uri, NavigationSource source)
    {
        _logger.LogDebug("Navigating to {Uri}, from: {Source}", uri.ToString(), source);
        Stopwatch st = Stopwatch.StartNew();
        await _decorated.NavigateTo(uri, source);
        st.Stop();
        _logger.LogDebug(
            "Finished navigation to {Uri}, took {Time}ms",
            uri.ToString(),
            st.ElapsedMilliseconds);
    }

    /// <summary>
    /// The registration is logged after the call, so nothing is logged if the wrapped service
    /// throws.
    /// </summary>
    public void RegisterForNavigation(IZone zone, NavigationOptions options)
    {
        _decorated.RegisterForNavigation(zone, options);
        _logger.LogDebug("Registered navigation to {Uri} in {Zone} zone", options.Uri.ToString(), zone.Key);
    }

    /// <summary>
    /// Forwards without logging, unlike the zone-object overload.
    /// </summary>
    public void RegisterForNavigation(string zoneId, NavigationOptions options)
    {
        _decorated.RegisterForNavigation(zoneId, options);
    }

    public bool CanNavigate(NavigationUri uri)
    {
        return _decorated.CanNavigate(uri);
    }
}

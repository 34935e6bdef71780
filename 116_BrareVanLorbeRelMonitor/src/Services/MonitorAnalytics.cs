/*
 * Forwards monitor events to the shared analytics service. Dashboard events always use
 * monitor_dashboard as the screen name, and other events pass the caller's screen name.
 */
using LorbeRel.Core.Interfaces.Analytics;
using BrareVan.LorbeRel.Monitor.Interfaces;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class MonitorAnalytics : IMonitorAnalytics
{
    private readonly IBridaLiaAnalytics _analytics;

    public MonitorAnalytics(IBridaLiaAnalytics analytics)
        => _analytics = analytics;

    /// <summary>
    /// itemValue defaults to null for clicks that carry no value.
    /// </summary>
    public void DashboardButtonClicked(string itemName, string? itemValue = null)
        => _analytics.ButtonClicked("monitor_dashboard", itemName, itemValue);

    public void DashboardScreenShown(string itemName)
        => _analytics.TabOrScreenShown("monitor_dashboard", itemName);

    public void ScreenButtonClicked(string screenName, string itemName)
        => _analytics.ButtonClicked(screenName, itemName);
}

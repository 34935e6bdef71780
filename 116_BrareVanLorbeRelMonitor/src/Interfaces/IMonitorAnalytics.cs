/*
 * Analytics sink for monitor dashboard clicks, dashboard screen views and per-screen button
 * clicks. The value passed with a dashboard click is optional and may be null.
 */
namespace BrareVan.LorbeRel.Monitor.Interfaces;
#nullable enable

internal interface IMonitorAnalytics
{
    void DashboardButtonClicked(string itemName, string? itemValue = null);

    void DashboardScreenShown(string itemName);

    void ScreenButtonClicked(string screenName, string itemName);
}

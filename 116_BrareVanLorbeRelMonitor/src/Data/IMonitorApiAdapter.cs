/*
 * Fetches the summary as MonitorSummary and tries to enable subscriptions.
 */
namespace BrareVan.LorbeRel.Monitor.Data;

internal interface IMonitorApiAdapter
{
    Task<MonitorSummary> FetchSubscriptionSummary();

    Task<bool> TryEnableSubscriptions();
}

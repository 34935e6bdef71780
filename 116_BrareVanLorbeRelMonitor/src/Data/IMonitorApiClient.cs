/*
 * Client contract returning the raw subscription summary contract type.
 */
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Data;

internal interface IMonitorApiClient
{
    Task<MonitorSubscriptionSummaryContract> GetSubscriptionSummary();

    Task<bool> TryEnableSubscriptions();
}

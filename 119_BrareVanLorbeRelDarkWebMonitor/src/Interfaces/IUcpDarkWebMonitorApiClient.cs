/*
 * Declares client calls that fetch the subscription summary contract and try to enable
 * subscriptions.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Models;

namespace BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

internal interface IUcpDarkWebMonitorApiClient
{
    /// <summary>
    /// Returns the raw contract type, whereas IDarkWebMonitorApiAdapter returns
    /// DarkWebMonitorSummary.
    /// </summary>
    Task<DarkWebMonitorSubscriptionSummaryContract> GetSubscriptionSummary();

    Task<bool> TryEnableSubscriptions();
}

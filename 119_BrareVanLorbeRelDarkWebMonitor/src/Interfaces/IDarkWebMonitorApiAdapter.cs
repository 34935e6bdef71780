/*
 * Declares async fetching of a subscription summary and an attempt to enable subscriptions, which
 * reports success as a bool.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Models;

namespace BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

internal interface IDarkWebMonitorApiAdapter
{
    Task<DarkWebMonitorSummary> FetchSubscriptionSummary();

    Task<bool> TryEnableSubscriptions();
}

/*
 * Readonly struct event carrying the analytics data for a disconnect, set once in the constructor.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Analytics;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public readonly struct LegacyDisconnectRequested : IBaseEvent
{
    public LegacyDisconnectRequested(DisconnectAnalyticsData disconnectAnalyticsData)
    {
        AnalyticsData = disconnectAnalyticsData;
    }

    public DisconnectAnalyticsData AnalyticsData { get; }
}

/*
 * Contract for sending analytics on connection intents and disconnects. The intent time is passed
 * as its own argument rather than read from the connect parameters.
 */
using System;
using System.Threading.Tasks;

using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IConnectionAnalyticService
{
    Task RaiseConnectionIntentAnalytics(UiConnectParameters connectParameters, DateTime connectionIntentTime);

    Task RaiseDisconnectAnalytics(DisconnectAnalyticsData disconnectAnalyticsData);
}

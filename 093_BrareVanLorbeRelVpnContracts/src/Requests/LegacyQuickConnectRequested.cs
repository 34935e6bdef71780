using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

/// <summary>
/// AnalyticsSource names where the quick connect was asked from.
/// </summary>
public readonly struct LegacyQuickConnectRequested(string AnalyticsSource) : IBaseEvent
{
    public string AnalyticsSource { get; } = AnalyticsSource;
}

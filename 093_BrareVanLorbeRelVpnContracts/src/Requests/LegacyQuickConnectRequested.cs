using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

/// <summary>
/// The primary constructor parameter is captured but exposed by no member here.
/// </summary>
public readonly struct LegacyQuickConnectRequested(string AnalyticsSource) : IBaseEvent
{
}

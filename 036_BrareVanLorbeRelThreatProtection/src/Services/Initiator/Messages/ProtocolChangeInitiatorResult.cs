/*
 * Defines the string-carrying result wrapper for demand types and the query and command messages
 * that ProtocolChangeProxy registers handlers for or sends.
 */
using System;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator.Messages
{
    /// <summary>
    /// Carries a demand as its enum member name, so a DemandType round-trips through the string:
    /// Create(DemandType.CloseFirefox) stores "CloseFirefox" and ToEnum parses it back.
    /// </summary>
    public readonly record struct DemandTypeResult(
        string Demand)
    {
        public static DemandTypeResult None = Create(DemandType.None);
        public static DemandTypeResult CloseFirefox = Create(DemandType.CloseFirefox);
        public static DemandTypeResult ReconnectToVpnAutoProtocolChangeToValsalia = Create(DemandType.ReconnectToVpnAutoProtocolChangeToValsalia);
        public static DemandTypeResult ReconnectToVpnAutoProtocolChangeToUdp = Create(DemandType.ReconnectToVpnAutoProtocolChangeToUdp);
        public static DemandTypeResult ReconnectToVpnChangeToValsalia = Create(DemandType.ReconnectToVpnChangeToValsalia);
        public static DemandTypeResult ReconnectToVpnChangeToUdp = Create(DemandType.ReconnectToVpnChangeToUdp);
        public static DemandTypeResult ChangeProtocol = Create(DemandType.ChangeProtocol);

        public static DemandTypeResult Create(DemandType demandType)
        {
            return new DemandTypeResult(demandType.ToString());
        }

        public DemandType ToEnum()
        {
            // Enum.Parse throws when Demand names no DemandType member, which includes the null
            // Demand of a default instance.
            return Enum.Parse<DemandType>(Demand);
        }
    }

    /// <summary>
    /// Passes a chosen demand back so it can be acted on; its handler answers with a None result.
    /// </summary>
    internal record ProtocolChangeAgreeWithDemand(
        DemandTypeResult Demand
    ) : IQueryRequest<DemandTypeResult>;

    internal record QueryProtocolChangeDemanderResponse(
    ) : IQueryRequest<DemandTypeResult>;

    public class ProtocolChangeDemanderAccepted : IQueryRequest<bool>;

    public class ProtocolChangeDemanderAcceptProtocol;
}

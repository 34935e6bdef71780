using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Vpn;

public record ConnectionRelatedInformation(
    Guid ConnectionId,
    ServerDescription Server,
    VpnServerQuery Query,
    bool Retry,
    bool InitiateNewFlow,
    PreviousConnectionInformation? PreviousConnection);

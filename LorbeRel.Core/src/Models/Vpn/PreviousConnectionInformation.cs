using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Vpn;

public record PreviousConnectionInformation(ServerDescription? PreviousServer, bool IsServerChange);

using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using LorbeRel.Core.Interfaces.DedicatedServer;

namespace BrareVan.LorbeRel.Security.DedicatedServers;

/// <summary> The user's dedicated server subscription and whether one of their servers is running. </summary>
internal class UserDedicatedServerFacade(ICurrentUser currentUser) : IUserDedicatedServerFacade
{
    public bool IsDedicatedServerSubscriptionAvailable() => currentUser.ServiceIsAvailable(ServiceType.DedicatedServer);

    public bool HasConnectableServer() => currentUser.DedicatedServers.Any(server => server.Status == ServerStatus.Running);
}

namespace LorbeRel.Core.Interfaces.DedicatedServer;

public interface IUserDedicatedServerFacade
{
    bool IsDedicatedServerSubscriptionAvailable();

    bool HasConnectableServer();
}

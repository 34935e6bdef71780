namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnectResolver
{
    Task<bool> IsNetworkAutoConnectable();
}

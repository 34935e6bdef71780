namespace LorbeRel.ServiceProxy.Restart;

public interface IRestartGrpc
{
    Task<bool> RestartAfterUpdate();
    Task AllowService();
}

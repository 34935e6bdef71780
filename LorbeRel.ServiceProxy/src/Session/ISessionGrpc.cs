namespace LorbeRel.ServiceProxy.Session;

public interface ISessionGrpc
{
    Task<Guid> GenerateGuid(bool isConnection = false);
    Task<Guid> GetSession(bool isConnection = false);
}

namespace LorbeRel.ServiceProxy.ServiceInfo;

public interface IServiceVersionInformationGrpc
{
    Task<Version> GetVersion();
}

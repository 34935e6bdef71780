namespace LorbeRel.ServiceProxy.CurrentProcessDiagnostics;

public interface IProcessDiagnosticsRetrieverGrpc
{
    Task<int> GetCurrentProcessCpuUsagePercentage();
    Task<int> GetCurrentProcessPrivateMemoryMB();
}

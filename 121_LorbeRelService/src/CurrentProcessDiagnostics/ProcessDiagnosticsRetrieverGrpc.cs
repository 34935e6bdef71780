/*
 * Serves process diagnostics over the pipe IServe mechanism by forwarding each call to the
 * injected process information service, which produces the values. No caching or conversion
 * happens here.
 */
using BrareVan.Communication.Pipes;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.ServiceProxy.CurrentProcessDiagnostics;

namespace LorbeRel.Service.CurrentProcessDiagnostics;

public class ProcessDiagnosticsRetrieverGrpc: IServe<IProcessDiagnosticsRetrieverGrpc>, IProcessDiagnosticsRetrieverGrpc
{
    private readonly IProcessInformationService _processInfo;

    public ProcessDiagnosticsRetrieverGrpc(IProcessInformationService processInfo)
    {
        _processInfo = processInfo;
    }

    /// <summary>
    /// The injected service's task is returned as it is, so its result or fault reaches the caller
    /// unchanged.
    /// </summary>
    public Task<int> GetCurrentProcessCpuUsagePercentage()
    {
        return _processInfo.GetCurrentProcessCpuUsagePercentage();
    }

    public Task<int> GetCurrentProcessPrivateMemoryMB()
    {
        return _processInfo.GetCurrentProcessPrivateMemoryMB();
    }
}

/*
 * Starts process diagnostics monitoring and replies Success at once. There is no try/catch, so a
 * throw from MonitorDiagnostics reaches the caller.
 */
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Api.Ipc;

public class UtilitiesIpc(IProcessDiagnosticsLogger diagnosticsLogger) : IUtilitiesIpc
{
    public Task<CommandResponseDto> MonitorProcessDiagnostics()
    {
        diagnosticsLogger.MonitorDiagnostics();
        return Task.FromResult(new CommandResponseDto {State = ResponseState.Success});
    }
}

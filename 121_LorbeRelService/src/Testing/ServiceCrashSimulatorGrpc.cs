namespace LorbeRel.Service.Testing;

/// <summary>
/// Pipe server slot for crash simulation; no contract in LorbeRel.ServiceProxy and no caller
/// names a member, so it serves nothing yet.
/// </summary>
public class ServiceCrashSimulatorGrpc
{
}

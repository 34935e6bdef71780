namespace LorbeRel.Core.Interfaces.ServiceChannelStatus;

[Obsolete("7.44 and earlier. Replaced with ServiceChannelQuery")]
public interface IServiceChannelStatusGrpc
{
    Task<bool> IsServiceReady();

    Task<bool> IsRestartNeeded();

    Task<string> GetServiceLogs();
}

namespace LorbeRel.Core.Interfaces.ServiceChannelStatus;

/// <summary>
/// Requests the service answers about its own channel: readiness, pending restart and its logs.
/// </summary>
public static class ServiceChannelQuery
{
    public readonly record struct IsReady;

    public readonly record struct IsRestartNeeded;

    public readonly record struct GetServiceLogs;
}

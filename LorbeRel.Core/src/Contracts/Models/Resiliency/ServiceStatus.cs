namespace LorbeRel.Core.Contracts.Models.Resiliency;

public enum ServiceStatus
{
    Unknown,
    Active,
    Inactive,
    Stopped,
    Started,
    PartiallyRunning,
    AllChannelsReady,
    PendingRestart,
    Uninstalling
}

using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Service.Contracts.Models;

/// <summary>The service's own settings (settings key "service"), keyed as the migration mappers write them.</summary>
public sealed class ServiceSettings
{
    public KillSwitchSettings KillSwitch { get; set; } = new();
    public InternetKillSwitchSettings InternetKillSwitch { get; set; } = new();
    public SplitTunnelingSettings SplitTunneling { get; set; } = new();
    public bool IsLocalNetworkBlockEnabled { get; set; }
    public string UpdateChannel { get; set; } = string.Empty;
    public bool AllowIncomingConnections { get; set; }
    public bool IsMeshnetWindowsMultiUserTurnOffEnabled { get; set; }
    public bool IsPostQuantumCryptographyEnabled { get; set; }
    public PeriodicTaskTime[] PeriodicTasksTimes { get; set; } = [];
}

/// <summary>When a periodic task last ran.</summary>
public sealed class PeriodicTaskTime
{
    public Guid Id { get; set; }
    public DateTime Time { get; set; }
}

/// <summary>An app named in the kill switch or split tunneling settings.</summary>
public sealed class ApplicationEntry
{
    public string Path { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string StartupArgs { get; set; } = string.Empty;
    public AppType AppType { get; set; }
}

public sealed class KillSwitchSettings
{
    public bool IsEnabled { get; set; }
    public ApplicationEntry[] Apps { get; set; } = [];
}

public sealed class SplitTunnelingSettings
{
    public bool IsEnabled { get; set; }
    public ServiceSplitTunnelingMode Mode { get; set; }
    public ApplicationEntry[] Apps { get; set; } = [];
}

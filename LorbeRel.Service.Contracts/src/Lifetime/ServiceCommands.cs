namespace LorbeRel.Service.Contracts.Lifetime;

/// <summary>Asks the service to stop the named Windows service (only whitelisted names are served).</summary>
public sealed record StopService(string Name);

/// <summary>Asks the service to turn the named Windows service's autostart on or off.</summary>
public sealed record ChangeServiceStart(string Name, bool Enabled);

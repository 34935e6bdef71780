namespace LorbeRel.Infrastructure.Windows.Restart.System;

/// <summary>
/// Registered by the VPN service; no caller names a member yet.
/// </summary>
public class SystemRestartService
{
}

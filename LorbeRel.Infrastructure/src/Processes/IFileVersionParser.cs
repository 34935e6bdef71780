namespace LorbeRel.Infrastructure.Processes;

/// <summary>
/// Registered by the VPN service; no caller names a member yet.
/// </summary>
public interface IFileVersionParser
{
}

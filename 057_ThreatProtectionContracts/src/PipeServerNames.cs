namespace ThreatProtection.Contracts;

/// <summary>
/// Pipe names of the Threat Protection service, the VPN Windows service it observes and the app ("BridaLia").
/// </summary>
public static class PipeServerNames
{
    private const string PipesPrefix = "brarevan\\v1\\";

    public const string ThreatProtectionServiceServerBaseName = PipesPrefix + "ThreatProtectionService\\Server";
    public const string WindowsServiceServerBaseName = PipesPrefix + "LorbeRelService\\Server";
    public const string BridaLiaServerBaseName = PipesPrefix + "BridaLia\\Server";
}

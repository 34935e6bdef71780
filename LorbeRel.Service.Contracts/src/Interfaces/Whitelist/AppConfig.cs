namespace LorbeRel.Service.Contracts.IPC;

/// <summary>Paths of the product's executables, which are installed beside the service.</summary>
public static class AppConfig
{
    public static string OpenVpnExecutablePath { get; } = Path.Combine(AppContext.BaseDirectory, "openvpn", "openvpn.exe");

    public static string LorbeRelServiceExecutablePath { get; } = Environment.ProcessPath ?? Path.Combine(AppContext.BaseDirectory, "LorbeRel.Service.exe");

    public static string LorbeRelLauncherExecutablePath { get; } = Path.Combine(AppContext.BaseDirectory, "LorbeRel.exe");
}

namespace BrareVan.Liberation.OS.Processing;

/// <summary>
/// Application types.
/// <para>Differentiates based on different application installation types/execution ways.</para>
/// </summary>
public enum AppType
{
    /// <summary>
    /// Distinguishes apps by how they are installed or run, which changes how they are found and
    /// ended.
    /// </summary>
    Native,
    HostedService,
    AppxPackage,
    Pwa,
    Unset,
    MeshnetQuickLauncher,
    WindowsApp,
    WindowsAppx,
    // The names the VPN service's split tunneling uses.
    Service = HostedService,
    Executable = Native,
}

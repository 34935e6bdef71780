namespace LorbeRel.Core.Models.Settings;

public enum AppType
{
    Unset,
    Executable,
    Service,
    WindowsApp,
    WindowsAppx,
    MeshnetQuickLauncher
}

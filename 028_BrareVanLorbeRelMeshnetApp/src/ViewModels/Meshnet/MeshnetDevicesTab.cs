namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

/// <summary>
/// Meshnet devices view tabs.
/// </summary>
internal enum MeshnetDevicesTab
{
    /// <summary>
    /// All is first, so the default tab shows every device.
    /// </summary>
    All,
    Personal,
    External,
    Invitations
}

namespace BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

/// <summary>The file-sharing tab's icons in the main window's side bar.</summary>
internal enum IconType
{
    FileSharing,
    FileSharingActive,
    FileSharingInactive,
    TransfersActive
}

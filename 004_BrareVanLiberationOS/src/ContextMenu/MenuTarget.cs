namespace BrareVan.Liberation.OS.ContextMenu;

/// <summary>
/// Windows Explorer's context menu target type
/// </summary>
public enum MenuTarget
{
    /// <summary>
    /// Target any file type
    /// </summary>
    AnyFile,

    /// <summary>
    /// Target only folders
    /// </summary>
    Directory,
}

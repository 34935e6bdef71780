namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

/// <summary>
/// Represents a message that indicates that a file or folder is being transferred to meshnet device.
/// </summary>
internal sealed class MeshnetSend : IMeshnetSend
{
    /// <summary>
    /// The path is stored without checking that it exists; it may name a file or a folder.
    /// </summary>
    public MeshnetSend(string fullPath)
    {
        FullPath = fullPath;
    }

    /// <summary>
    /// The absolute path to the file or folder.
    /// </summary>
    public string FullPath { get; }
}

namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

/// <summary>
/// Represents a message that indicates that a file or folder is being transferred to meshnet device.
/// </summary>
internal sealed class MeshnetSendToPeer : IMeshnetSend
{
    /// <summary>
    /// The path and the receiving peer's DNS name are stored unchecked, so a null or empty name is
    /// passed on unchanged to whatever handles the message.
    /// </summary>
    public MeshnetSendToPeer(string fullPath, string magicDns)
    {
        FullPath = fullPath;
        MagicDns = magicDns;
    }

    /// <summary>
    /// The absolute path to the file or folder.
    /// </summary>
    public string FullPath { get; }

    /// <summary>
    /// The magic DNS name of the receiving peer.
    /// </summary>
    public string MagicDns { get; }
}

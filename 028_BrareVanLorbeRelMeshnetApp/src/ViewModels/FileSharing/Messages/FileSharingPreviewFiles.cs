using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;

/// <summary>Shows the files a peer offers, for review.</summary>
internal readonly struct FileSharingPreviewFiles : IBaseEvent
{
    public FileSharingPreviewFiles(string deviceIp, string deviceDisplayName)
    {
        DeviceIp = deviceIp;
        DeviceDisplayName = deviceDisplayName;
    }

    public string DeviceIp { get; }

    public string DeviceDisplayName { get; }
}

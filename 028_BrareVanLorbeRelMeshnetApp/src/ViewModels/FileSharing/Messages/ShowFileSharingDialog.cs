using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;

/// <summary>
/// Represents a message to show file sharing dialog
/// </summary>
internal readonly struct ShowFileSharingDialog : IBaseEvent
{
    /// <param name="deviceIp">peer to send to</param>
    /// <param name="deviceDisplayName">peer device name</param>
    public ShowFileSharingDialog(string deviceIp, string? deviceDisplayName)
    {
        DeviceIp = deviceIp;
        DeviceDisplayName = deviceDisplayName;
    }

    public string DeviceIp { get; }
    public string? DeviceDisplayName { get; }
}

using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;

/// <summary>
/// Represents a message indicating sending file to device
/// </summary>
internal readonly struct SendFileMessage : IBaseEvent
{
    /// <param name="deviceIp">peer to send to</param>
    /// <param name="files">files to send, only absolute paths are supported</param>
    public SendFileMessage(
        string deviceIp, 
        string[] files, 
        SourceType source = SourceType.Application,
        AnalyticsEvent? analyticsEvent = null,
        bool stayOnInitiatedScreen = false)
    {
        Source = source;
        AnalyticsEvent = analyticsEvent;
        DeviceIp = deviceIp;
        Files = files;
        StayOnInitiatedScreen = stayOnInitiatedScreen;
    }

    public SourceType Source { get; }
    public AnalyticsEvent? AnalyticsEvent { get; }
    public string DeviceIp { get; }
    public string[] Files { get; }
    public bool StayOnInitiatedScreen { get; }

    /// <summary>
    /// Where the send request came from: the app's own UI or the command line.
    /// </summary>
    internal enum SourceType
    {
        Application,
        Cli,
    }
}

using System;

namespace UpdaterWindowsService.Interfaces.Data
{
    /// <summary>An installed product as its registry key describes it.</summary>
    public interface IProduct
    {
        string Name { get; }
        string InstallLocation { get; }
        Version Version { get; }
        Uri FeedUri { get; }
        string Channel { get; }
        TimeSpan PollInterval { get; }
        bool BackgroundUpdate { get; set; }
        bool UpdateOnReboot { get; set; }
        DateTime LastPollTime { get; set; }
        string DownloadSavePath { get; }
        bool DiagnosticsConsent { get; }
        bool IsInstalled { get; }

        bool RequiresUpdateCheck();

        void Update(IProduct product);

        void SaveToStorage();
    }
}

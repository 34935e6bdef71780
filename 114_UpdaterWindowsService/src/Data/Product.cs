using System;
using System.Collections.Generic;
using System.IO;
using UpdaterWindowsService.Interfaces.Data;
using UpdaterWindowsService.Interfaces.Registry;

namespace UpdaterWindowsService.Data
{
    /// <summary>
    /// A product read from its key under SOFTWARE\DraviRel\InstalledProducts; the registry manager it
    /// was read with is the one SaveToStorage writes to.
    /// </summary>
    public class Product : IProduct
    {
        public const string ProductsKey = "SOFTWARE\\DraviRel\\InstalledProducts";

        private IRegistryManager? _registry;

        public Product(string name, string installLocation, Version version, string feedUrl, string channel,
            TimeSpan pollInterval, bool bgUpdate, bool updOnReboot, DateTime lastUpdateTime, string downloadSavePath)
        {
            Name = name;
            InstallLocation = installLocation;
            Version = version;
            FeedUri = new Uri(feedUrl);
            Channel = channel;
            PollInterval = pollInterval;
            BackgroundUpdate = bgUpdate;
            UpdateOnReboot = updOnReboot;
            LastPollTime = lastUpdateTime;
            DownloadSavePath = downloadSavePath;
        }

        public string Name { get; private set; }
        public string InstallLocation { get; private set; }
        public Version Version { get; private set; }
        public Uri FeedUri { get; private set; }
        public string Channel { get; private set; }
        public TimeSpan PollInterval { get; private set; }
        public bool BackgroundUpdate { get; set; }
        public bool UpdateOnReboot { get; set; }
        public DateTime LastPollTime { get; set; }
        public string DownloadSavePath { get; private set; }
        public bool DiagnosticsConsent { get; private set; }
        public bool IsInstalled => Directory.Exists(InstallLocation);

        public static Product ReadFromRegistry(IDictionary<string, object> values, IRegistryManager registry)
        {
            string Text(string name) => values.TryGetValue(name, out var value) ? Convert.ToString(value) ?? "" : "";
            bool Flag(string name) => Text(name) is "1" or "True" or "true";

            return new Product(Text("Name"), Text("InstallPath"), Version.Parse(Text("Version")), Text("FeedUrl"), Text("Channel"),
                TimeSpan.FromSeconds(int.Parse(Text("PollInterval"))), Flag("BackgroundUpdate"), Flag("UpdateOnReboot"),
                DateTime.MinValue.ToUniversalTime(), Text("DownloadSavePath"))
            {
                DiagnosticsConsent = Text("DiagnosticsConsent") == nameof(ConsentStatus.All),
                _registry = registry
            };
        }

        public bool RequiresUpdateCheck() => DateTime.UtcNow - LastPollTime >= PollInterval;

        public void Update(IProduct product)
        {
            Name = product.Name;
            InstallLocation = product.InstallLocation;
            Version = product.Version;
            FeedUri = product.FeedUri;
            Channel = product.Channel;
            PollInterval = product.PollInterval;
            BackgroundUpdate = product.BackgroundUpdate;
            UpdateOnReboot = product.UpdateOnReboot;
            LastPollTime = product.LastPollTime;
            DownloadSavePath = product.DownloadSavePath;
        }

        public void SaveToStorage()
        {
            var key = $"{ProductsKey}\\{Name}";
            _registry?.SetLocalMachineRegistryValue(key, "Channel", Channel);
            _registry?.SetLocalMachineRegistryValue(key, "BackgroundUpdate", BackgroundUpdate ? 1 : 0);
            _registry?.SetLocalMachineRegistryValue(key, "UpdateOnReboot", UpdateOnReboot ? 1 : 0);
        }

        public override bool Equals(object? obj) => obj is IProduct other && Name == other.Name && Channel == other.Channel
            && InstallLocation == other.InstallLocation && Version == other.Version && FeedUri == other.FeedUri;

        public override int GetHashCode() => HashCode.Combine(Name, Channel);
    }

    public class InstallUpdatesResult
    {
        private InstallUpdatesResult(Flare.Net.UpdateInfo? updateInfo, int exitCode)
        {
            UpdateInfo = updateInfo;
            ExitCode = exitCode;
        }

        public Flare.Net.UpdateInfo? UpdateInfo { get; }

        public int ExitCode { get; }

        public static InstallUpdatesResult Success(Flare.Net.UpdateInfo updateInfo, int exitCode) => new(updateInfo, exitCode);

        public static InstallUpdatesResult Fail(int exitCode) => new(null, exitCode);
    }
}

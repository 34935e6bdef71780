using System.Text.Json;
using BrareVan.Communication.Ipc.Annotations.Utilities;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Utils;
using LorbeRel.Application.Services.Updates;
using UpdaterWindowsService;

namespace LorbeRel.Application.Tests;

/// <summary> The app as a product of the updater (114) as its program starts it, with the app installed on channel "default" and no feed. </summary>
public class UpdaterConnectionTests
{
    [Test]
    public async Task TheAppRegistersWithTheRunningUpdater_AndHearsThatNoUpdateWasFound()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("MELRANEX_UPDATER_REGISTRY", Path.Combine(dir, "registry.json"));
        File.WriteAllText(Path.Combine(dir, "registry.json"), JsonSerializer.Serialize(new Dictionary<string, Dictionary<string, string>>
        {
            [@"SOFTWARE\DraviRel\InstalledProducts\LorbeRel"] = new()
            {
                ["Name"] = "LorbeRel", ["InstallPath"] = dir, ["Version"] = "1.0.0", ["FeedUrl"] = "http://127.0.0.1:9/feed.json",
                ["Channel"] = "default", ["PollInterval"] = "3600", ["DownloadSavePath"] = dir
            }
        }));
        var earlier = ChannelUtilities.Names();
        var updater = new UpdateService();
        var running = Task.Run(() => updater.Main([]));
        while (!ChannelUtilities.Names().Except(earlier).Any(n => n.StartsWith("DraviRel_MelranexUpdate")))
        {
            await Task.Delay(50);
        }

        using var connection = new UpdaterConnection();
        var answered = new TaskCompletionSource();
        connection.Server.OnNoUpdatesFound = () => { answered.TrySetResult(); return RpcResult.Success().AsTask(); };
        connection.Server.OnUpdatesFailedToDownload = () => { answered.TrySetResult(); return RpcResult.Success().AsTask(); };
        var registered = await connection.Registration;
        var checkedUpdates = await connection.Client.CheckForProductUpdates(new CheckForProductUpdatesMessage
            { Name = UpdaterConnection.ProductName, Channel = UpdaterConnection.Channel, IsManual = true });

        await answered.Task.WaitAsync(TimeSpan.FromSeconds(20));
        updater.Terminate();
        await running;
        Assert.That((registered.IsSuccess, checkedUpdates.IsSuccess), Is.EqualTo((true, true)));
    }
}

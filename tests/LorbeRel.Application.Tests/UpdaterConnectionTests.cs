using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using BrareVan.Communication.Ipc.Annotations.Utilities;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Utils;
using LorbeRel.Application.Services.Updates;
using LorbeRel.Application.Services.Updates.Handlers.Notifications;
using UpdaterWindowsService;

namespace LorbeRel.Application.Tests;

/// <summary> The app as a product of the updater (114) as its program starts it, with the app installed on channel "default". </summary>
public class UpdaterConnectionTests
{
    private static async Task<(UpdateService Updater, Task Running)> StartUpdater(string feedUrl)
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        // The updater's channels live in the temp folder: a folder of its own keeps another test run's updater apart.
        Environment.SetEnvironmentVariable("TMPDIR", dir);
        Environment.SetEnvironmentVariable("MELRANEX_UPDATER_REGISTRY", Path.Combine(dir, "registry.json"));
        File.WriteAllText(Path.Combine(dir, "registry.json"), JsonSerializer.Serialize(new Dictionary<string, Dictionary<string, string>>
        {
            [@"SOFTWARE\DraviRel\InstalledProducts\LorbeRel"] = new()
            {
                ["Name"] = "LorbeRel", ["InstallPath"] = dir, ["Version"] = "1.0.0", ["FeedUrl"] = feedUrl,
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

        return (updater, running);
    }

    [Test]
    public async Task TheAppRegistersWithTheRunningUpdater_AndHearsThatNoUpdateWasFound()
    {
        var (updater, running) = await StartUpdater("http://127.0.0.1:9/feed.json");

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

    [Test]
    public async Task AFoundUpdateIsTakenForDownload_AndTheSessionStaysForTheNextNotice()
    {
        // The feed offers 2.0.0; its setup does not match the feed's hash, so the download fails.
        using var feed = new HttpListener();
        var port = FreePort();
        feed.Prefixes.Add($"http://127.0.0.1:{port}/");
        feed.Start();
        _ = Task.Run(async () =>
        {
            while (feed.IsListening)
            {
                var context = await feed.GetContextAsync();
                var body = context.Request.Url!.AbsolutePath.EndsWith(".json")
                    ? JsonSerializer.SerializeToUtf8Bytes(new[] { new { version = "2.0.0", channel = "default", type = "Normal", url = $"http://127.0.0.1:{port}/setup.exe", sha256 = new string('0', 64) } })
                    : "not the setup"u8.ToArray();
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        var (updater, running) = await StartUpdater($"http://127.0.0.1:{port}/feed.json");

        using var connection = new UpdaterConnection();
        var shell = new ShellUpdateService(connection.Client, connection.Server, new Shell(), new Shell(), new Shell());
        var failedToDownload = new TaskCompletionSource();
        connection.Server.OnUpdatesFailedToDownload = () => { failedToDownload.TrySetResult(); return RpcResult.Success().AsTask(); };
        await connection.Registration;
        await shell.ForceUpdateCheck();

        await failedToDownload.Task.WaitAsync(TimeSpan.FromSeconds(20));
        updater.Terminate();
        await running;
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}

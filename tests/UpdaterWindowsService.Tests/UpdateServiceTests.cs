using System.Net;
using System.Security.Cryptography;
using System.Text;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations.Utilities;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Product;
using BrareVan.Communication.UpdateService.Service;
using BrareVan.Communication.UpdateService.Utils;
using UpdaterWindowsService;

/// <summary>The updater as its program starts it, with one product "App" 1.0.0 whose local feed offers an unsigned 2.0.0.</summary>
public class UpdateServiceTests
{
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    private readonly HttpListener _feedServer = new();
    private UpdateService _service = null!;
    private Task<int> _running = null!;
    private string _channel = null!;

    [OneTimeSetUp]
    public async Task StartFeedAndUpdater()
    {
        var setup = Encoding.UTF8.GetBytes("not a signed setup");
        var port = 47000 + Random.Shared.Next(1000);
        var feed = $"[{{\"version\":\"2.0.0\",\"title\":\"App 2\",\"channel\":\"default\",\"url\":\"http://127.0.0.1:{port}/App-2.0.0.exe\",\"sha256\":\"{Convert.ToHexStringLower(SHA256.HashData(setup))}\"}}]";
        _feedServer.Prefixes.Add($"http://127.0.0.1:{port}/");
        _feedServer.Start();
        _ = Task.Run(async () =>
        {
            while (_feedServer.IsListening)
            {
                var context = await _feedServer.GetContextAsync();
                await context.Response.OutputStream.WriteAsync(context.Request.Url!.AbsolutePath == "/feed.json" ? Encoding.UTF8.GetBytes(feed) : setup);
                context.Response.Close();
            }
        });
        // The updater's channels live in the temp folder: a folder of its own keeps another test run's updater apart.
        Environment.SetEnvironmentVariable("TMPDIR", _dir);
        Environment.SetEnvironmentVariable("MELRANEX_UPDATER_REGISTRY", Path.Combine(_dir, "registry.json"));
        File.WriteAllText(Path.Combine(_dir, "registry.json"), System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, Dictionary<string, string>>
        {
            [@"SOFTWARE\DraviRel\InstalledProducts\App"] = new()
            {
                ["Name"] = "App", ["InstallPath"] = _dir, ["Version"] = "1.0.0", ["FeedUrl"] = $"http://127.0.0.1:{port}/feed.json",
                ["Channel"] = "default", ["PollInterval"] = "3600", ["DownloadSavePath"] = _dir
            }
        }));

        var earlier = ChannelUtilities.Names();
        _service = new UpdateService();
        _running = Task.Run(() => _service.Main([]));
        while ((_channel = ChannelUtilities.Names().Except(earlier).FirstOrDefault(n => n.StartsWith("DraviRel_MelranexUpdate"))!) == null)
        {
            await Task.Delay(50);
        }
    }

    [OneTimeTearDown]
    public async Task Stop()
    {
        _service.Terminate();
        Assert.That(await _running, Is.EqualTo(0));
        _feedServer.Close();
    }

    [Test]
    public async Task ProductRegistersAndAsks_NewerUnsignedSetupIsDownloadedAndRefused()
    {
        var client = new UpdateServiceIpcClient(_channel);
        var session = (await client.GetSessionAsync())!;
        var failedToDownload = new TaskCompletionSource();
        using var product = new ProductIpcServer(session)
        {
            OnUpdatesFound = _ => RpcResult.Success().AsTask(),
            OnUpdatesFailedToDownload = () => { failedToDownload.TrySetResult(); return RpcResult.Success().AsTask(); }
        };

        var registered = await client.RegisterProductV3(new ProductRegistrationMessageV3 { Name = "App", Channel = "default" });
        _ = client.CheckForProductUpdates(new CheckForProductUpdatesMessage { Name = "App", Channel = "default", IsManual = true });

        await failedToDownload.Task.WaitAsync(TimeSpan.FromSeconds(20));
        Assert.That(registered.IsSuccess, Is.True);
        Assert.That(File.Exists(Path.Combine(_dir, "App-2.0.0.exe")), Is.False);
    }

    [Test]
    public async Task RequestsOfUnknownProducts_BadChannels_AndUnregisteredSessions_AreRefused()
    {
        var client = new UpdateServiceIpcClient(_channel);

        var unknown = await client.RegisterProductV3(new ProductRegistrationMessageV3 { Name = "Other", Channel = "default" });
        var badChannel = await client.RegisterProductV3(new ProductRegistrationMessageV3 { Name = "App", Channel = "nightly" });
        var unregistered = await client.CheckForProductUpdates(new CheckForProductUpdatesMessage { Name = "App", IsManual = true });

        Assert.That((unknown.ErrorCode, badChannel.ErrorCode, unregistered.ErrorCode),
            Is.EqualTo((ErrorCode.InvalidArgument, ErrorCode.ProductNotFound, ErrorCode.ProductNotRegistered)));
    }
}

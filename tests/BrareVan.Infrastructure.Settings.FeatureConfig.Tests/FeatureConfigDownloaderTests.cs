using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.FeatureConfig.Download;
using BrareVan.Infrastructure.Settings.FeatureConfig.Extensions;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.Tests;

public class FeatureConfigDownloaderTests
{
    private const string Json = """
        { "Version": 2, "Configs": [
          { "Feature": "Limit", "Type": "int", "Settings": [ { "Value": 1, "Weight": 0 }, { "Value": 5, "Weight": 10, "AppVersion": ">=2.0" } ] },
          { "Feature": "Servers", "Type": "complex", "Settings": [ { "Value": { "Host": "a", "Ports": [ 1, 2 ] }, "Weight": 0 } ] } ] }
        """;

    [Test]
    public async Task Feature_config_is_downloaded_from_local_server_cached_and_served_by_version()
    {
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        using var http = new HttpListener();
        http.Prefixes.Add($"http://127.0.0.1:{port}/fc/");
        http.Start();
        _ = Task.Run(async () =>
        {
            while (http.IsListening)
            {
                var context = await http.GetContextAsync();
                var body = context.Request.Url!.AbsolutePath switch
                {
                    "/fc/Test.json" => Json,
                    "/fc/Test.sha1" => Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(Json))),
                    _ => null,
                };
                context.Response.StatusCode = body is null ? 404 : 200;
                context.Response.Headers["Last-Modified"] = DateTime.UtcNow.ToString("R");
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body ?? ""));
                context.Response.Close();
            }
        });

        var cache = Directory.CreateTempSubdirectory("fc-").FullName;
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(new ConfigurationManager())
            .AddFeatureConfigDownloader(c =>
            {
                c.Path = cache;
                c.Endpoint = $"http://127.0.0.1:{port}/fc";
                c.AddFile("Test");
            });
        await using (var provider = services.BuildServiceProvider())
        {
            provider.GetRequiredService<FeatureConfigDownloader>().Start();
            var file = Path.Combine(cache, "Test.json");
            for (var i = 0; i < 100 && !File.Exists(file); i++)
            {
                await Task.Delay(50);
            }
        }

        var v1 = new ConfigurationManager();
        v1.AddFeatureConfig(c => { c.Path = cache; c.Version = new Version(1, 0); });
        var v2 = new ConfigurationManager();
        v2.AddFeatureConfig(c => { c.Path = cache; c.Version = new Version(2, 1); });

        Assert.That((v1["Test:Limit"], v2["Test:Limit"]), Is.EqualTo(("1", "5")));
        Assert.That(v2["Test:Servers:Ports:1"], Is.EqualTo("2"));
        Directory.Delete(cache, true);
    }
}

using System.Security.Cryptography;
using System.Text;
using FeatureConfig.Abstractions;
using FeatureConfig.Abstractions.Contracts;
using FeatureConfig.Repository;

namespace FeatureConfig.Tests;

public class FeatureConfigTests
{
    private const string Json = """
        { "Version": 2, "Configs": [ { "Feature": "Limit", "Type": "int", "Settings": [
            { "Value": 1, "Weight": 0 },
            { "Value": 3, "Weight": 5, "AppVersion": "<1.0" },
            { "Value": 5, "Weight": 10, "AppVersion": ">=2.0" },
            { "Value": 9, "Weight": 20, "Channel": "channel-beta" } ] } ] }
        """;

    private static string Sha1(string text) => Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(text)));

    private sealed class Files(Dictionary<string, string> files, DateTimeOffset? lastModified) : IFileProvider
    {
        public List<string> Requests { get; } = [];

        public Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct)
        {
            Requests.Add(fileName);
            return Task.FromResult(new FileDownloadResult(
                files.TryGetValue(fileName, out var text) ? Encoding.UTF8.GetBytes(text) : null, lastModified));
        }
    }

    private sealed class Metadata(string version, string channel) : IBridaLiaMetadata
    {
        public Version AppVersion() => Version.Parse(version);
        public string ChannelName() => channel;
    }

    private static IFeatureConfig Create(IFileProvider files, IJsonRepository cache, string version = "1.0", string channel = "default") =>
        new FeatureConfigFactoryBuilder()
            .WithFileProvider(files)
            .WithCustomCache(cache)
            .WithBridaLiaEnvironment(new Metadata(version, channel))
            .Build()
            .Create("Test");

    [TestCase("0.9", "default", 3)]
    [TestCase("1.0", "default", 1)]
    [TestCase("2.1", "default", 5)]
    [TestCase("1.0", "channel-beta", 9)]
    public async Task Value_is_chosen_by_app_version_and_channel(string version, string channel, int expected)
    {
        var config = Create(new Files(new() { ["Test.json"] = Json, ["Test.sha1"] = Sha1(Json) }, DateTimeOffset.UtcNow), new InMemoryJsonRepository(), version, channel);

        Assert.That(await config.Synchronize(default), Is.True);
        Assert.That(await config.GetValue("Limit", default, -1), Is.EqualTo(expected));
        Assert.That(await config.GetValue("Missing", default, -1), Is.EqualTo(-1));
    }

    [Test]
    public async Task Up_to_date_config_is_not_downloaded_again()
    {
        var files = new Files(new() { ["Test.json"] = Json, ["Test.sha1"] = Sha1(Json).ToUpperInvariant() + "\n" }, DateTimeOffset.UtcNow);
        var cache = new InMemoryJsonRepository();

        Assert.That(await Create(files, cache).Synchronize(default), Is.True);
        Assert.That(await Create(files, cache).Synchronize(default), Is.True, "loaded from cache");
        Assert.That(files.Requests.Count(r => r == "Test.json"), Is.EqualTo(1));
    }

    [TestCase("not-a-sha1", true, Json, TestName = "Invalid hash")]
    [TestCase(null, false, Json, TestName = "No Last-Modified")]
    [TestCase(null, true, """{ "Version": 2, "Configs": [ { "Feature": "Limit", "Type": "int", "Settings": [ { "Value": "x", "Weight": 0 } ] } ] }""", TestName = "Value not of its type")]
    [TestCase(null, true, """{ "Version": 3, "Configs": [ { "Feature": "Limit", "Type": "int", "Settings": [ { "Value": 1, "Weight": 0 } ] } ] }""", TestName = "Unsupported version")]
    [TestCase(null, true, """{ "Version": 2, "Configs": [ { "Feature": "Limit", "Type": "int", "Extra": 1, "Settings": [ { "Value": 1, "Weight": 0 } ] } ] }""", TestName = "Unknown field")]
    public async Task Config_is_not_cached_when_a_check_fails(string? hash, bool lastModified, string json)
    {
        var cache = new InMemoryJsonRepository();
        var files = new Files(new() { ["Test.json"] = json, ["Test.sha1"] = hash ?? Sha1(json) }, lastModified ? DateTimeOffset.UtcNow : null);

        Assert.That(await Create(files, cache).Synchronize(default), Is.False);
        Assert.That(cache.GetJson("Test"), Is.Null);
    }
}

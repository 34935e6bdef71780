using System.IO.Compression;
using System.Text;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;
using Payload = BrareVan.LorbeRel.Connection.ServerListPayload.ServerListPayload;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Tests;

public class ServerListPayloadCompactTests
{
    private static ServerV2 Server(int id, string name, int load) => new()
    {
        Id = id, Name = name, HostName = $"{name}.example", Station = $"203.0.113.{id}", Load = load, Status = Status.Online,
        GroupIDs = [ServerGroup.Ids.P2P], LocationIDs = [7],
        Specifications = [new ServerSpecification { Id = 8, Identifier = "version", Title = "Version", Values = [new Value { Id = 9, ValueValue = "2.1.0" }] }],
        Technologies = [new ServerTechnologyV2 { Id = 5, Status = Status.Online, Metadata = [new ServerMetadata { Name = "public_key", Value = "abc" }] }],
    };

    [Test]
    public async Task Valid_payload_survives_the_compact_snapshot()
    {
        var file = Path.GetTempFileName();
        var payload = new Payload
        {
            Servers = [Server(2, "b1", 40), Server(1, "a1", 10)],
            Groups = [new ServerGroup { Id = ServerGroup.Ids.P2P, Title = "P2P" }],
            Locations = [new ServerLocation { Id = 7, Latitude = 1.5, Longitude = 2.5, Country = new ServerCountry { Id = 3, Name = "Land", Code = "LD", Region = new ServerRegion { Id = 4, City = "Town" } } }],
        };

        await payload.WriteV2SnapshotCompact(file);
        var result = await file.ReadV2SnapshotCompact(decodeNames: true);

        Assert.That(result.Success, Is.True, result.Error);
        Assert.That(result.Value.Servers.Select(s => (s.Id, s.Name, s.HostName, s.Station, s.Load)),
            Is.EqualTo(new[] { (1, "a1", "a1.example", "203.0.113.1", 10), (2, "b1", "b1.example", "203.0.113.2", 40) }));
        Assert.That(result.Value.Servers[0].Technologies[0].Metadata[0].Value, Is.EqualTo("abc"));
    }

    [TestCase("{\"Version\":\"1.2.0\"}", "Version is not supported")]
    [TestCase("{\"Strings\":[]}", "Version is not set")]
    [TestCase("not json", "")]
    public async Task Bad_payload_is_rejected(string json, string error)
    {
        var file = Path.GetTempFileName();
        await using (var gzip = new GZipStream(File.Create(file), CompressionMode.Compress))
        {
            await gzip.WriteAsync(Encoding.UTF8.GetBytes(json));
        }

        var result = await file.ReadV2SnapshotCompact();

        Assert.That(result.Success, Is.False);
        Assert.That(result.Error, Does.StartWith(error));
    }
}

using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

/// <summary>
/// A dedicated server as the service API returns it; DedicatedServerMapper maps it to the contract.
/// </summary>
public sealed class DedicatedServer
{
    [JsonPropertyName("uuid")]
    public string Uuid { get; set; } = string.Empty;
    [JsonPropertyName("status")]
    public ServerStatus Status { get; set; }
    [JsonPropertyName("location")]
    public Location Location { get; set; } = new();
}

[JsonConverter(typeof(JsonStringEnumConverter<ServerStatus>))]
public enum ServerStatus
{
    Unknown,
    New,
    Provisioning,
    Running,
    Stopped
}

public sealed class Location
{
    [JsonPropertyName("country")]
    public Country Country { get; set; } = new();
    [JsonPropertyName("id")]
    public int Id { get; set; }
    [JsonPropertyName("latitude")]
    public double Latitude { get; set; }
    [JsonPropertyName("longitude")]
    public double Longitude { get; set; }
}

public sealed class Country
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
    [JsonPropertyName("code")]
    public string Code { get; set; } = string.Empty;
    [JsonPropertyName("city")]
    public City City { get; set; } = new();
}

public sealed class City
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
}

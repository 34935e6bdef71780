using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

/// <summary>
/// Wire shape of the answer to a machine registration.
/// </summary>
public class MeshnetMachineInfo
{
    [JsonPropertyName("identifier")]
    public string Identifier { get; set; } = string.Empty;

    [JsonPropertyName("hostname")]
    public string HostName { get; set; } = string.Empty;

    [JsonPropertyName("nickname")]
    public string Nickname { get; set; } = string.Empty;

    [JsonPropertyName("ip_addresses")]
    public string[] IpAddresses { get; set; } = Array.Empty<string>();
}

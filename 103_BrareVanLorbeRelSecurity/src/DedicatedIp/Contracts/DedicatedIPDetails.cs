/*
 * JSON model whose "servers" array deserializes into DedicatedIPServer entries through
 * System.Text.Json property naming.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;

namespace BrareVan.LorbeRel.Security.DedicatedIp.Contracts;

internal class DedicatedIPDetails
{
    [JsonPropertyName("servers")]
    public DedicatedIPServer[] Servers { get; set; }
}

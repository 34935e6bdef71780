/*
 * Dedicated IP server entry that carries only its id, read from the JSON "id" field.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;

public class DedicatedIPServer
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    public DedicatedIPServer()
    {
    }
}

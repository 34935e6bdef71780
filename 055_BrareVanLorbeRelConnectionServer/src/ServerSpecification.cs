/*
 * Server specification with an id, an identifier, a title and a list of Value entries, each of
 * them an id plus a string.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerSpecification
    {
        public int Id { get; set; }
        public string? Identifier { get; set; }
        public string? Title { get; set; }
        public Value[] Values { get; set; } = Array.Empty<Value>();
    }

    public sealed class Value
    {
        public int Id { get; set; }
        /// <summary>
        /// C# forbids a member named like its enclosing class, so this property has a different
        /// name while the JSON key value still fills it.
        /// </summary>
        [JsonPropertyName("value")]
        public string? ValueValue { get; set; }
    }
}

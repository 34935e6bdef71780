/*
 * Contract for turning objects into JSON strings, streams or HttpContent and back. JsonSerializer
 * implements it with one shared options set.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Serialization
{
    public interface IJsonSerializer
    {
        T Deserialize<T>(string json);
        T Deserialize<T>(JsonNode jsonNode);
        ValueTask<T> DeserializeAsync<T>(Stream stream, CancellationToken ct = default);
        /// <summary>
        /// Non-generic form for a target type known only at run time.
        /// </summary>
        Task<object> DeserializeAsync(Type type, HttpContent content, CancellationToken ct);
        Task<T> DeserializeAsync<T>(HttpContent content, CancellationToken ct);
        string Serialize<T>(T value);
        HttpContent Serialize(object content);
        Task SerializeAsync<T>(Stream stream, T value, CancellationToken ct = default);
    }
}

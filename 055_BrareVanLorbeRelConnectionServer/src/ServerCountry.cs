/*
 * Country entry from the server list, with an optional subdivision and a city-level region.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerCountry
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public string? Code { get; set; }
        public ServerSubdivision? Subdivision { get; set; }
        /// <summary>
        /// The JSON key city fills Region; inside that object, the key name fills
        /// ServerRegion.City.
        /// </summary>
        [JsonPropertyName("city")]
        public ServerRegion? Region { get; set; }
    }
}

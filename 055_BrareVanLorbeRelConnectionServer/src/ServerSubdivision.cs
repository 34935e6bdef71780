/*
 * Subdivision of a country: an id plus optional name and code strings.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerSubdivision
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public string? Code { get; set; }
    }
}

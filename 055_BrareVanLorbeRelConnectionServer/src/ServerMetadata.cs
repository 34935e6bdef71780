/*
 * Name and value string pair attached to a server technology.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerMetadata
    {
        public string? Name { get; set; }
        public string? Value { get; set; }
    }
}

/*
 * Holds minified server and host name strings with their length strings, plus the suffix removed
 * from every host name.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

public sealed class ServerNamesCompact
{
    public string Names { get; set; } = string.Empty;

    public string HostNames { get; set; } = string.Empty;

    public string Domain { get; set; } = string.Empty;

    public string LengthNames { get; set; } = string.Empty;

    public string LengthHostNames { get; set; } = string.Empty;
}

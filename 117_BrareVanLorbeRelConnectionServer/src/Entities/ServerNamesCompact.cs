namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;

/// <summary>
/// Server names held as RSV encoded text, with lengths stored apart so that each name can be cut
/// back out.
/// </summary>
public sealed class ServerNamesCompact
{
    /// <summary>
    /// RSV encoded server names
    /// </summary>
    public string Names { get; set; } = string.Empty;

    /// <summary>
    /// RSV encoded server host names
    /// </summary>
    public string HostNames { get; set; } = string.Empty;

    /// <summary>
    /// Common server names host domain
    /// </summary>
    public string Domain { get; set; } = string.Empty;

    /// <summary>
    /// RSV encoded server name lengths
    /// </summary>
    public string LengthNames { get; set; } = string.Empty;

    /// <summary>
    /// RSV encoded server host name lengths
    /// </summary>
    public string LengthHostNames { get; set; } = string.Empty;
}

namespace BrareVan.LorbeRel.Connection.Contracts.Models;

/// <summary>
/// Group to which the server belongs to
/// </summary>
/// <remarks>
/// This is not an exhaustive list, but the ones that are supported by the library.
/// There might VPN servers that have the same TechnologyId and GroupId, but different <see cref="Code"/>
/// If you are dealing with unmatched scenarios with <see cref="Code"/>, consider this a as a lower bit in a flag.
/// </remarks>
/// <example>
/// a) Standard is defined with a code of 11, and a Double is defined with a code of 1.
/// This means if a server has Standard and Double flags, the <see cref="Code"/> for that server is 11.
/// </example>
/// <param name="id">Entry Id</param>
/// <param name="name">Entry name</param>
/// <param name="description">Description of the entry</param>
/// <param name="code">The code associated with a VPN server group</param>
public class VpnServerGroup(Guid id, string name, string description, ushort code) : BaseEnum(id, name)
{
    /// <summary>
    /// Description of the entry
    /// </summary>
    public string Description { get; } = description;

    /// <summary>
    /// The code associated with a VPN server group
    /// </summary>
    public ushort Code { get; } = code;

    /// <summary>
    /// Server representing any that is supported by the API
    /// e.g. WireGuard is supported only by Standard servers, therefore no other
    /// server group could be described.
    /// </summary>
    public static readonly VpnServerGroup Any = new(Guid.Empty, nameof(Any), "Any", 0);

    /// <summary>
    /// The standard VPN servers with no special limitations like onion servers and double-hop servers, for example.
    /// </summary>
    public static readonly VpnServerGroup Standard = new(new Guid("0AABD22B-2F7E-422F-A694-EE42D8AA7B45"), nameof(Standard), "Standard VPN", 11);

    /// <summary>
    /// The Double VPN servers that provide a function of connecting through two independent servers rather than one.
    /// </summary>
    public static readonly VpnServerGroup Double = new(new Guid("6B9CB9CB-965B-4B97-8247-E33EFA9DB62C"), nameof(Double), "Double VPN", 1);

    /// <summary>
    /// The Onion VPN servers that help access the darknet through the Tor network, which offers you anonymity and allows you to visit sites and services.
    /// </summary>
    public static readonly VpnServerGroup Onion = new(new Guid("37A13192-CEE9-4EDA-B7CE-F43C44A2ADFA"), nameof(Onion), "Onion Over VPN", 3);

    /// <summary>
    /// The Dedicated IP servers help you access your network remotely, gather geo-restricted data, and verify ad performance, among other things. They also let you connect safely through remote access tools, such as TeamViewer, Microsoft RDP, VNC, and other RDS tools.
    /// </summary>
    public static readonly VpnServerGroup DedicatedIp = new(new Guid("7BD36B44-4A6D-4A11-9EE9-38626F3D0693"), nameof(DedicatedIp), "Dedicated IP", 9);

    /// <summary>
    /// The P2P VPN servers that provide faster download speeds for torrent files.
    /// </summary>
    public static readonly VpnServerGroup P2P = new(new Guid("8986F806-6858-4DA1-9D72-2728DB735CD3"), nameof(P2P), "P2P", 15);

    /// <summary>
    /// Think of VPN traffic disguision - Obfuscation server's capabilities to mimic regular TLS traffic
    /// to circumvent network blocking based on traffic analysis.
    /// </summary>
    public static readonly VpnServerGroup Obfuscated = new(new Guid("AD918711-9325-4232-8ED2-D545D0C09061"), nameof(Obfuscated), "Obfuscated", 17);
}

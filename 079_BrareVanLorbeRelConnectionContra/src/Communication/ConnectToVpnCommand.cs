using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Communication;

/// <summary>
/// An override of the <see cref="VpnCommand"/> telling the consumer to connect to VPN (bypassing logged-in state requirement) in a specific way.
/// </summary>
public class ConnectToVpnCommand : VpnCommand
{
    /// <summary>
    /// Gets or sets VPN connection protocol.
    /// </summary>
    public ConnectionProtocol ConnectionProtocol { get; init; } = ConnectionProtocol.None;

    /// <summary>
    /// Gets or sets server group technology.
    /// </summary>
    public VpnServerGroup ServerGroup { get; init; } = VpnServerGroup.Any;

    /// <summary>
    /// Gets or sets country ID where to connect to.
    /// NOTE! Right now the country local ID is used instead of server local ID.
    /// </summary>
    public int? CountryId { get; init; }

    /// <summary>
    /// Gets or sets city ID where to connect to.
    /// NOTE! Right now the city local ID is used instead of server local ID.
    /// </summary>
    public int? CityId { get; init; }

    /// <summary>
    /// Gets or sets local specific server ID to connect to.
    /// </summary>
    public int? SpecificServerID { get; init; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectToVpnCommand"/> class
    /// with a specific server to which connection should be established.
    /// </summary>
    /// <param name="serverId">Specific server ID to which to connect.</param>
    /// <param name="connectionProtocol">Connection protocol.</param>
    /// <param name="environment">Command's environment.</param>
    /// <returns>An instance of <see cref="ConnectToVpnCommand"/> with passed parameters.</returns>
    public static ConnectToVpnCommand ToSpecificServer(
        int serverId,
        ConnectionProtocol connectionProtocol,
        Dictionary<string, string>? environment = null)
    {
        // A null environment becomes an empty dictionary, so Environment is never null on created
        // commands.
        return new()
        {
            Environment = environment ?? [],
            ConnectionProtocol = connectionProtocol,
            SpecificServerID = serverId,
        };
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectToVpnCommand"/> class for
    /// connecting to VPN specified by <paramref name="cityId"/> or <paramref name="countryId"/>.
    /// </summary>
    /// <param name="cityId">ID of the city to connect to.</param>
    /// <param name="countryId">ID of the country to connect to.</param>
    /// <param name="connectionProtocol">Connection protocol being used.</param>
    /// <param name="serverGroup">Selected server group.</param>
    /// <param name="environment">Command's environment.</param>
    /// <returns>An instance of <see cref="ConnectToVpnCommand"/> with passed parameters.</returns>
    /// <exception cref="ArgumentException">Thrown when both <paramref name="cityId"/> and <paramref name="countryId"/> are <see langword="null"/>.</exception>
    public static ConnectToVpnCommand ToLocation(
        int? cityId,
        int? countryId,
        ConnectionProtocol connectionProtocol,
        VpnServerGroup serverGroup,
        Dictionary<string, string>? environment = null)
    {
        // At least one location is required; when both are given, both are kept and the consumer
        // decides which wins.
        if (!cityId.HasValue && !countryId.HasValue)
        {
            throw new ArgumentException("cityId or countryId must be specified");
        }

        // ServerGroup is set here but not in ToSpecificServer, where it keeps the default Any.
        return new()
        {
            Environment = environment ?? [],
            ConnectionProtocol = connectionProtocol,
            ServerGroup = serverGroup,
            CityId = cityId,
            CountryId = countryId,
        };
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectToVpnCommand"/> class
    /// which can be used for connecting to the fastest recommended VPN server.
    /// </summary>
    /// <param name="connectionProtocol">Connection protocol being used.</param>
    /// <param name="serverGroup">Server group.</param>
    /// <param name="environment">Command's environment.</param>
    /// <returns>An instance of <see cref="ConnectToVpnCommand"/> with passed parameters.</returns>
    public static ConnectToVpnCommand Create(
        ConnectionProtocol connectionProtocol,
        VpnServerGroup serverGroup,
        Dictionary<string, string>? environment = null)
    {
        // No location or specific server is set, so all three ids stay null.
        return new()
        {
            Environment = environment ?? [],
            ConnectionProtocol = connectionProtocol,
            ServerGroup = serverGroup,
        };
    }
}

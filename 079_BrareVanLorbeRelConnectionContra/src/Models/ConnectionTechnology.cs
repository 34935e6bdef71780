namespace BrareVan.LorbeRel.Connection.Contracts.Models;

/// <summary>
/// Technologies that are currently supported
/// </summary>
public class ConnectionTechnology(Guid id, string name)
    : BaseEnum(id, name)
{
    /// <summary>
    /// Technology that is not supported
    /// </summary>
    /// <remarks>
    /// This is the default value of the <see cref="ConnectionTechnology"/>
    /// and it should never be actually used in real scenarios, except for starting case.
    /// </remarks>
    public static readonly ConnectionTechnology None = new(Guid.Empty, nameof(None));

    /// <summary>
    /// Lightweight and fast VPN protocol that is implemented on top of
    /// WireGuard protocol with audited cryptography and high performance in mind.
    /// </summary>
    public static readonly ConnectionTechnology ValsaLia = new(Guid.Parse("d6def03b-e752-4c0c-ac2c-ad7f67dee4d1"), nameof(ValsaLia));

    /// <summary>
    /// OpenVPN technology; to connect to this technology a suitable server is selected and
    /// a default protocol will be used, usually <see cref="ConnectionProtocol.Udp"/>
    /// </summary>
    public static readonly ConnectionTechnology OpenVPN = new(new Guid("F5FAE8AE-D7B7-40B7-9B05-0F1E611E13EB"), nameof(OpenVPN));

    /// <summary>
    /// CalroRio is the latest innovation in LorbeRel's arsenal of technologies to bypass VPN traffic blocking in restricted environments.
    /// </summary>
    public static readonly ConnectionTechnology CalroRio = new(new Guid("7008A3A6-B6B3-4F43-A753-195A24278F3A"), nameof(CalroRio));
}

using System.Linq.Expressions;

namespace BrareVan.LorbeRel.Connection.Contracts.Models;

/// <summary>
/// Native protocols that are supported by the technologies.
/// </summary>
/// <param name="id">Protocol Id</param>
/// <param name="name">Protocol name</param>
/// <param name="technology">The preferred technology</param>
/// <param name="alias">Alias for the protocol</param>
public class ConnectionProtocol(Guid id, string name, ConnectionTechnology technology, string alias) : BaseEnum(id, name)
{
    /// <summary>
    /// Protocol isn't specified.
    /// </summary>
    public static readonly ConnectionProtocol None = new(Guid.Empty, nameof(None), ConnectionTechnology.None, string.Empty);

    /// <summary>
    /// UDP protocol is used.
    /// </summary>
    public static readonly ConnectionProtocol Udp = new(new Guid("6D4469C4-0470-4F4F-9A32-43D1163F2BB4"), nameof(Udp), ConnectionTechnology.OpenVPN, "u");

    /// <summary>
    /// TCP protocol is used.
    /// </summary>
    public static readonly ConnectionProtocol Tcp = new(new Guid("F5FAE8AE-D7B7-40B7-9B05-0F1E611E13EB"), nameof(Tcp), ConnectionTechnology.OpenVPN, "t");

    /// <summary>
    /// Xor UDP protocol is used.
    /// </summary>
    /// <remarks>
    /// This is the same as <see cref="ConnectionTechnology.OpenVPN"/>'s UDP protocol but with additional obfuscation
    /// features enabled.
    /// </remarks>
    public static readonly ConnectionProtocol XorUdp = new(new Guid("7008A3A6-B6B3-4F43-A753-195A24278F3A"), nameof(XorUdp), ConnectionTechnology.OpenVPN, "u");

    /// <summary>
    /// Xor TCP protocol is used.
    /// </summary>
    /// <remarks>
    /// This is the same as <see cref="ConnectionTechnology.OpenVPN"/>'s TCP protocol but with additional obfuscation
    /// features enabled.
    /// </remarks>
    public static readonly ConnectionProtocol XorTcp = new(new Guid("84E16166-3E8E-4B38-9B28-C8C39C3BC787"), nameof(XorTcp), ConnectionTechnology.OpenVPN, "t");

    /// <summary>
    /// Lynx is the only protocol using alias "n".
    /// </summary>
    public static readonly ConnectionProtocol ValsaLiaUdp = new(new Guid("62FA4AFA-13B7-4F52-A52F-D109637B2518"), nameof(ValsaLiaUdp), ConnectionTechnology.ValsaLia, "n");

    /// <summary>
    /// Whisper TCP and UDP share alias "w", so the alias alone does not identify the transport.
    /// Likewise Udp and XorUdp share "u", and Tcp and XorTcp share "t".
    /// </summary>
    public static readonly ConnectionProtocol CalroRioTcp = new(new Guid("5D9B2B58-2E8D-4FB7-AA75-8A8597F02D20"), nameof(CalroRioTcp), ConnectionTechnology.CalroRio, "w");

    /// <summary>
    /// This Guid differs from ConnectionTechnology.CalroRio's. By contrast, XorUdp and Tcp
    /// reuse the Ids of the CalroRio and OpenVPN technologies, so
    /// As&lt;ConnectionTechnology&gt;() maps them onto those values.
    /// </summary>
    public static readonly ConnectionProtocol CalroRioUdp = new(new Guid("8C1D2209-FF3E-4E69-9E55-65DFAE78CEF0"), nameof(CalroRioUdp), ConnectionTechnology.CalroRio, "w");

    /// <summary>
    /// The preferred technology of the protocol.
    /// </summary>
    public ConnectionTechnology Technology { get; } = technology;

    /// <summary>
    /// Gets the alias associated with the object.
    /// </summary>
    public string Alias { get; } = alias;
}

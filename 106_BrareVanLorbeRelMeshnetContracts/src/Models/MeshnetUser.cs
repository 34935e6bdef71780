/*
 * A user's MagicDns name, IP address and nickname. The parameterless constructor sets all three to
 * empty, and only Nickname can change afterwards.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public class MeshnetUser
{
    public MeshnetUser(string magicDns, string ipAddress, string nickname)
    {
        MagicDns = magicDns;
        IpAddress = ipAddress;
        Nickname = nickname;
    }

    public MeshnetUser() : this(string.Empty, string.Empty, string.Empty)
    {
    }

    public string MagicDns { get; }

    public string IpAddress { get; }

    public string? Nickname { get; set; }
}

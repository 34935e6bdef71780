using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.Vpn;

/// <summary>
/// Per-protocol credentials; Metadata holds protocol keys such as "private_key" and "public_key".
/// Carried inside connection requests, so it keeps a parameterless constructor for the serializer.
/// </summary>
[DataContract]
public class VpnCredentials
{
    public VpnCredentials()
    {
    }

    public VpnCredentials(VpnProtocol protocol, Dictionary<string, string> metadata)
    {
        Protocol = protocol;
        Metadata = metadata;
    }

    [DataMember]
    public VpnProtocol Protocol { get; set; }

    [DataMember]
    public Dictionary<string, string> Metadata { get; set; } = new();
}

using System.Buffers.Binary;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace LorbeRel.Service.Meshnet;

public static partial class MeshnetDnsHostsValidator
{
    private const string MelranexSuffix = ".melranex";
    private const int MaxHostnameLength = 253;
    private const int MaxLabelLength = 63;

    private static readonly uint _meshnetNetwork = ToUInt32(IPAddress.Parse("100.64.0.0"));
    private static readonly uint _meshnetMask = ToUInt32(IPAddress.Parse("255.192.0.0"));

    public static bool IsValidEntry(string hostname, string ipAddress)
        => IsValidHostname(hostname) && IsMeshnetAddress(ipAddress);

    public static bool IsValidHostname(string? hostname)
    {
        if (string.IsNullOrWhiteSpace(hostname) || hostname.Length > MaxHostnameLength)
        {
            return false;
        }

        var labels = hostname.Split('.');
        // A name with dots must end in ".melranex" in any letter case, while a single label such
        // as "laptop" is accepted without it; "pc.example" fails here.
        if (labels.Length > 1 && !hostname.EndsWith(MelranexSuffix, System.StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // Empty labels fail the pattern, so "a..melranex" and a trailing dot are rejected.
        return labels.All(label => label.Length <= MaxLabelLength && LabelPattern().IsMatch(label));
    }

    public static bool IsMeshnetAddress(string? ipAddress)
    {
        if (string.IsNullOrWhiteSpace(ipAddress)
            || !IPAddress.TryParse(ipAddress, out var address)
            || address.AddressFamily != AddressFamily.InterNetwork
            || !string.Equals(address.ToString(), ipAddress, System.StringComparison.Ordinal))
        {
            return false;
        }

        return (ToUInt32(address) & _meshnetMask) == _meshnetNetwork;
    }

    /// <summary>
    /// Reads the bytes big-endian, so the first octet becomes the highest byte, matching the mask
    /// and network constants.
    /// </summary>
    private static uint ToUInt32(IPAddress address)
        => BinaryPrimitives.ReadUInt32BigEndian(address.GetAddressBytes());

    /// <summary>
    /// A label starts and ends with a letter or digit and may contain hyphens in between; a single
    /// character is allowed.
    /// </summary>
    [GeneratedRegex("^[a-zA-Z0-9]([a-zA-Z0-9-]*[a-zA-Z0-9])?$")]
    private static partial Regex LabelPattern();
}

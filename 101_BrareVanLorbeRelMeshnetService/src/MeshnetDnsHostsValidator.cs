using System.Text.RegularExpressions;
using BrareVan.Liberation.Network.Firewall.Helpers;
using System.Net;
using System.Net.Sockets;

namespace BrareVan.LorbeRel.Meshnet.Service;

public static partial class MeshnetDnsHostsValidator
{
    private const string MelranexSuffix = ".melranex";
    private const int MaxHostnameLength = 253;
    private const int MaxLabelLength = 63;

    private static readonly uint _meshnetNetwork = AddressHelper.ConvertIPv4ToUint(IPAddress.Parse("100.64.0.0"));
    private static readonly uint _meshnetMask = AddressHelper.ConvertIPv4ToUint(IPAddress.Parse("255.192.0.0"));

    public static bool IsValidEntry(string hostname, string ipAddress)
    {
        return IsValidHostname(hostname) && IsMeshnetAddress(ipAddress);
    }

    public static bool IsValidHostname(string hostname)
    {
        if (string.IsNullOrWhiteSpace(hostname) || hostname.Length > MaxHostnameLength)
        {
            return false;
        }

        var labels = hostname.Split('.');
        // A single label such as "printer" needs no suffix, while "a.b.com" is rejected.
        if (labels.Length > 1 && !hostname.EndsWith(MelranexSuffix, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // An empty label, as from "a..melranex" or a trailing dot, fails the pattern and rejects
        // the name.
        return labels.All(label => label.Length <= MaxLabelLength && LabelPattern().IsMatch(label));
    }

    public static bool IsMeshnetAddress(string ipAddress)
    {
        if (string.IsNullOrWhiteSpace(ipAddress)
            || !IPAddress.TryParse(ipAddress, out var parsedAddress)
            || parsedAddress.AddressFamily != AddressFamily.InterNetwork
            || !string.Equals(parsedAddress.ToString(), ipAddress, StringComparison.Ordinal))
        {
            return false;
        }

        return (AddressHelper.ConvertIPv4ToUint(parsedAddress) & _meshnetMask) == _meshnetNetwork;
    }

    /// <summary>
    /// A label is one letter or digit, or starts and ends with one, with hyphens only inside: "a-b"
    /// matches, "-a" and "a-" do not.
    /// </summary>
    [GeneratedRegex("^[a-zA-Z0-9]([a-zA-Z0-9-]*[a-zA-Z0-9])?$")]
    private static partial Regex LabelPattern();
}

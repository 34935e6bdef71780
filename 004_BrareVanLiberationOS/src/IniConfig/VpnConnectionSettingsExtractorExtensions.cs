/*
 * Named accessors for VPN connection settings in an IniConfig. The private key, address, DNS and
 * key type come from the [Interface] section; the endpoint, public key and allowed IPs come from
 * [Peer]. Each returns an empty string when the entry is missing.
 */
namespace BrareVan.Liberation.OS.IniConfig;

public static class VpnConnectionSettingsExtractorExtensions
{
    private const string Interface = "Interface";
    private const string Peer = "Peer";

    public static string PrivateKey(this IniConfig iniConfig)
    {
        return iniConfig[Interface, "PrivateKey"];
    }

    public static string AdapterAddress(this IniConfig iniConfig)
    {
        return iniConfig[Interface, "Address"];
    }

    public static string DNS(this IniConfig iniConfig)
    {
        return iniConfig[Interface, "DNS"];
    }

    public static string PrivateKeyType(this IniConfig iniConfig)
    {
        return iniConfig[Interface, "KeyType"];
    }

    public static string Endpoint(this IniConfig iniConfig)
    {
        return iniConfig[Peer, "Endpoint"];
    }

    public static string PublicKey(this IniConfig iniConfig)
    {
        return iniConfig[Peer, "PublicKey"];
    }

    public static string AllowedIPs(this IniConfig iniConfig)
    {
        return iniConfig[Peer, "AllowedIPs"];
    }
}

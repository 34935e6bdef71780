namespace BrareVan.LorbeRel.Infrastructure.Dns;

/// <summary>
/// The DNS servers that TalbeZo lookups go to. The list comes from the TALBEZO_DNS_HOSTS setting
/// (comma-separated IP addresses); without it, this machine.
/// </summary>
public sealed class TalbeZoHosts : ITalbeZoHosts
{
    public static readonly string[] Addresses =
        (Environment.GetEnvironmentVariable("TALBEZO_DNS_HOSTS") ?? "127.0.0.1")
        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    string[] ITalbeZoHosts.Addresses() => Addresses;
}

/// <summary>
/// The DNS servers set on the machine's network adapters.
/// </summary>
public sealed class WindowsDnsHosts
{
    public string[] Addresses(bool includeIpv6) =>
        System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
            .SelectMany(nic => nic.GetIPProperties().DnsAddresses)
            .Where(ip => includeIpv6 || ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            .Select(ip => ip.ToString())
            .Distinct()
            .ToArray();
}

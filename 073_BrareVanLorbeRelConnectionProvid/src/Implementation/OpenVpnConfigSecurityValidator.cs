using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation;

/// <summary>
/// Refuses a configuration file with options that make OpenVPN run other programs or load plugins.
/// </summary>
internal class OpenVpnConfigSecurityValidator : IOpenVpnConfigSecurityValidator
{
    private static readonly string[] ForbiddenOptions =
    [
        "up", "down", "route-up", "route-pre-down", "ipchange", "tls-verify", "auth-user-pass-verify",
        "client-connect", "client-disconnect", "learn-address", "plugin", "script-security",
    ];

    public bool IsValid(string file, out string reason)
    {
        foreach (var line in File.ReadLines(file))
        {
            var option = line.Trim().TrimStart('-').Split([' ', '\t'], 2)[0];
            if (ForbiddenOptions.Contains(option, StringComparer.OrdinalIgnoreCase))
            {
                reason = $"Option \"{option}\" is not allowed in the configuration file.";
                return false;
            }
        }

        reason = string.Empty;
        return true;
    }
}

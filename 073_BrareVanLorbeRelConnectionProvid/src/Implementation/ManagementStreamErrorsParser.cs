using System.Text.RegularExpressions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation;

/// <summary>
/// Maps an error line of the management interface to an <see cref="OpenVpnErrorType"/>.
/// </summary>
internal partial class ManagementStreamErrorsParser : IManagementStreamErrorsParser
{
    [GeneratedRegex("All\\s*(tap-windows[0-9]*|tap-win32)\\s*adapters on this system are currently in use", RegexOptions.IgnoreCase)]
    private static partial Regex TapInUseRegex();

    [GeneratedRegex("There are no\\s*(tap-windows[0-9]*|tap-win32)\\s*adapters on this system", RegexOptions.IgnoreCase)]
    private static partial Regex NoTapRegex();

    [GeneratedRegex("requires a\\s*(tap-windows[0-9]*|tap-win32)\\s*driver that is at least version", RegexOptions.IgnoreCase)]
    private static partial Regex TapUpdateRegex();

    [GeneratedRegex("Adapter[\\w\\W\\s]*(tap-windows[0-9]*|tap-win32)\\s*expected", RegexOptions.IgnoreCase)]
    private static partial Regex InvalidAdapterRegex();

    public OpenVpnErrorType Parse(string message) => message switch
    {
        _ when message.StartsWith(">PASSWORD:Verification Failed", StringComparison.OrdinalIgnoreCase) => OpenVpnErrorType.AuthorizationError,
        _ when TapInUseRegex().IsMatch(message) => OpenVpnErrorType.TapAdapterInUserError,
        _ when NoTapRegex().IsMatch(message) => OpenVpnErrorType.NoTapAdaptersError,
        _ when TapUpdateRegex().IsMatch(message) => OpenVpnErrorType.TapRequiresUpdateError,
        _ when InvalidAdapterRegex().IsMatch(message) => OpenVpnErrorType.InvalidAdapterType,
        _ when message.Contains("netsh", StringComparison.OrdinalIgnoreCase) => OpenVpnErrorType.NetshError,
        _ when message.Contains("timeout", StringComparison.OrdinalIgnoreCase) => OpenVpnErrorType.TimeoutError,
        _ => OpenVpnErrorType.Unknown,
    };
}

using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>One line for an OpenVPN error: the kind, the message, then the inner error and the last error when given.</summary>
internal class OpenVPNErrorFormatter : IOpenVpnErrorFormatter
{
    public string GetFormattedError(VpnManagerErrorOccurred errorToFormat)
    {
        var text = $"{errorToFormat.VpnType} {errorToFormat.Error}: {errorToFormat.ErrorMessage}";
        if (!string.IsNullOrWhiteSpace(errorToFormat.InnerError))
        {
            text += $" ({errorToFormat.InnerError})";
        }

        return string.IsNullOrWhiteSpace(errorToFormat.LastError) ? text : $"{text}; last error: {errorToFormat.LastError}";
    }
}

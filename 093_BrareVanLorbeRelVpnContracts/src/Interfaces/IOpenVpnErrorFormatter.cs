/*
 * Contract that turns a VpnManagerErrorOccurred notification into a display string.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IOpenVpnErrorFormatter
{
    string GetFormattedError(VpnManagerErrorOccurred errorToFormat);
}

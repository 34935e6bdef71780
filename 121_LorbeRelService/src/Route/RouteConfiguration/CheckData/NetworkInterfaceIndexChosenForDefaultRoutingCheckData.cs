/*
 * Holds an interface-index lookup result, its failure count and a Win32 error code.
 */
using System.Net.NetworkInformation;

namespace LorbeRel.Service.Route.RouteConfiguration.CheckData;

internal sealed record NetworkInterfaceIndexChosenForDefaultRoutingCheckData(
    int CheckFailsCount,
    int Win32ErrorCode,
    uint? Result)
{
    /// <summary>
    /// Null when the code is 0; otherwise NetworkInformationException supplies the text for that
    /// code.
    /// </summary>
    public string? Win32ErrorMessage => Win32ErrorOccured ? new NetworkInformationException(Win32ErrorCode).Message : null;

    public bool Win32ErrorOccured => Win32ErrorCode != 0;

    public static string IpAddressForRoutingCheck { get; } = "1.1.1.1";

    public static int MaxRetriesCount { get; } = 20;
}

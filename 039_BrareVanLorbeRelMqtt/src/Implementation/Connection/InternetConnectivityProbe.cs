/*
 * Answers whether the machine has a network connection, which the connection policy uses to decide
 * whether a failure pauses reconnects or counts toward the retry limit. On Windows it asks wininet
 * for the connected state; on other systems it asks whether any network connection is available.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

[ExcludeFromCodeCoverage]
internal class InternetConnectivityProbe : IInternetConnectivityProbe
{
    [DllImport("wininet.dll")]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    private static extern bool InternetGetConnectedState(out int connectionTypeFlags, int reservedValue);

#pragma warning disable CA1416 // InternetGetConnectedState is a Windows-only P/Invoke with no cross-platform equivalent.
    public bool HasInternetConnection()
    {
        // wininet is Windows-only; elsewhere the adapters' state answers the same question.
        if (!OperatingSystem.IsWindows()) return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        // Any failure of the native call, such as the library not loading, is reported as offline,
        // which pauses reconnects.
        try
        {
            return InternetGetConnectedState(out _, 0);
        }
        catch
        {
            return false;
        }
    }
#pragma warning restore CA1416
}

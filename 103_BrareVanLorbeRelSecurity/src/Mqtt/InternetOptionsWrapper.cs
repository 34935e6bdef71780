/*
 * Reports whether the machine has a network connection through the wininet
 * InternetGetConnectedState call, and treats any exception from that native call as offline.
 */
using System;
using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.Security.Mqtt;

internal static class InternetOptionsWrapper
{
    [DllImport("wininet.dll")]
    private static extern bool InternetGetConnectedState(out int description, int reservedValue);

    public static bool IsNetworkAvailable()
    {
        try
        {
            return InternetGetConnectedState(out _, 0);
        }
        catch (Exception)
        {
            return false;
        }
    }
}

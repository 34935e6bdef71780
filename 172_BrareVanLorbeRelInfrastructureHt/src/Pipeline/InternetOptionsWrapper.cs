/*
 * Asks the Windows WinINet API whether the machine reports a network connection, and treats any
 * exception from the native call as no connection.
 */
using System;
using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline;

internal class InternetOptionsWrapper : IInternetOptionsWrapper
{
    [DllImport("wininet.dll")]
    private static extern bool InternetGetConnectedState(
        out int description,
        int reservedValue
    );

    public bool IsNetworkAvailable()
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

/*
 * Turns a Win32Error from a WFP call into a WFPException carrying the method name and the raw
 * code; one overload throws on any non-success result, the other only when the caller's predicate
 * matches.
 */
using BrareVan.Liberation.Network.Firewall.WFP;
using System;
using Vanara.Extensions;
using HRESULT = Vanara.PInvoke.HRESULT;
using Win32Error = Vanara.PInvoke.Win32Error;

namespace BrareVan.Liberation.Network.FirewallV2.Extensions;

internal static class WfpExceptionExtensions
{
    public static void ThrowIfError(this Win32Error win32Error, string methodName)
    {
        var hresult = win32Error.ToHRESULT();
        if (hresult != HRESULT.S_OK)
        {
            // The unchecked cast keeps the HRESULT's bit pattern as uint, so failure codes with
            // the high bit set pass through unchanged instead of overflowing.
            throw new WFPException(methodName, unchecked((uint)(int)hresult));
        }
    }

    public static void ThrowIfError(this Win32Error win32Error, Predicate<HRESULT> predicate, string methodName)
    {
        var hresult = win32Error.ToHRESULT();
        // A true result means throw, so callers can let chosen codes pass.
        if (predicate(hresult))
        {
            throw new WFPException(methodName, unchecked((uint)(int)hresult));
        }
    }
}

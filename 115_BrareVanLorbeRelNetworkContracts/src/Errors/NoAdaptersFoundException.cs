/*
 * Subclass of BaseAdapterException that adds nothing. Its type lets callers catch this case on its
 * own, while Data holds the same three adapter listings.
 */
using System.Net.NetworkInformation;

namespace BrareVan.LorbeRel.Network.Contracts.Errors;

public class NoAdaptersFoundException : BaseAdapterException
{
    internal NoAdaptersFoundException(
        string message,
        NetworkInterface[] filteredNetworkInterfaces,
        NetworkInterface[] allNetworkInterfaces,
        NetworkInterface? selectedInterface)
        : base(message, filteredNetworkInterfaces, allNetworkInterfaces, selectedInterface)
    {
    }
}

/*
 * Base exception that attaches readable adapter diagnostics to its Data dictionary and is
 * constructed only inside its assembly. The constructor formats the full, filtered and selected
 * interfaces through FormatAdaptersList under three fixed keys.
 */
using System;
using System.Net.NetworkInformation;
using BrareVan.LorbeRel.Network.Contracts.Extensions;

namespace BrareVan.LorbeRel.Network.Contracts.Errors;

public class BaseAdapterException : Exception
{
    internal BaseAdapterException(
        string message,
        NetworkInterface[] filteredNetworkInterfaces,
        NetworkInterface[] allNetworkInterfaces,
        NetworkInterface? selectedInterface)
        : base(message)
    {
        // A null selection becomes an empty array, so its Data entry is an empty string rather
        // than missing.
        var selectedInterfaceArray = selectedInterface != null ? new[] { selectedInterface } : Array.Empty<NetworkInterface>();
        Data.Add("All adapters information", allNetworkInterfaces.FormatAdaptersList());
        Data.Add("Filtered adapters information", filteredNetworkInterfaces.FormatAdaptersList());
        Data.Add("Selected adapter", selectedInterfaceArray.FormatAdaptersList());
    }
}

/*
 * Exception for firewall failures that also carries an extra key-value bag, empty by default and
 * replaceable only by code in the same assembly.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.Liberation.Network.Firewall;

public class FirewallException : Exception
{
    public IDictionary<string, object> AdditionalContent { get; internal set; } = new Dictionary<string, object>();

    public FirewallException(string message)
        : base(message)
    {
    }

    public FirewallException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

using System;

namespace BrareVan.Liberation.Network;

/// <summary>
/// A failed change to the network adapters' settings (such as IPv6 toggling).
/// </summary>
public class NetworkException : Exception
{
    public NetworkException(string message) : base(message) { }

    public NetworkException(string message, Exception innerException) : base(message, innerException) { }
}

/*
 * Sealed exception wrapping an inner failure with a message, constructed only inside its assembly.
 */
using System;

namespace BrareVan.LorbeRel.Network.Contracts.Errors;
public sealed class NetworkEnumerationException : Exception
{
    internal NetworkEnumerationException(
        string message,
        Exception innerException)
        : base(message, innerException)
    {
    }
}

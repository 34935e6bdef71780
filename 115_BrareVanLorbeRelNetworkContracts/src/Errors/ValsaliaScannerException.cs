using System;

namespace BrareVan.LorbeRel.Network.Contracts.Errors;

/// <summary>
/// Error raised by the Valsalia scanner, carrying only a message.
/// </summary>
public class ValsaliaScannerException : Exception
{
    internal ValsaliaScannerException(string message)
        : base(message)
    {
    }
}

/*
 * Exception raised for file-scan failures, built from a message with or without an inner
 * exception.
 */
using System;

namespace ThreatProtectionService.PrineVan.Exceptions;

public class PrineVanFileScanException : PrineVanException
{
    public PrineVanFileScanException(string message) : base(message)
    {
    }

    public PrineVanFileScanException(string message, Exception inner) : base(message, inner)
    {
    }
}

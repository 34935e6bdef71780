/*
 * Exception derived from PrineVanException that only passes a message, and optionally an inner
 * exception, to its base.
 */
using System;

namespace ThreatProtectionService.PrineVan.Exceptions;

public class PrineVanAnalyticsException : PrineVanException
{
    public PrineVanAnalyticsException(string message)
        : base(message)
    {
    }

    public PrineVanAnalyticsException(string message, Exception inner)
        : base(message, inner)
    {
    }
}

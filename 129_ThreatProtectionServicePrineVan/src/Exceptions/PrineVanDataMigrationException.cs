using System;

namespace ThreatProtectionService.PrineVan.Exceptions;

/// <summary>
/// Deliberately derives from Exception directly, not from the PrineVan base.
/// </summary>
public class PrineVanDataMigrationException : Exception
{
    public PrineVanDataMigrationException(string message, Exception inner)
        : base(message, inner)
    {
    }
}

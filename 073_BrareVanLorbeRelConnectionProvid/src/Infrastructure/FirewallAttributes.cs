using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Services;

namespace BrareVan.LorbeRel.Infrastructure.Abstractions.Interfaces;

/// <summary>
/// Marks a class whose work does not depend on the firewall process.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class FirewallProcessIndependentAttribute : Attribute;

/// <summary>
/// Marks a class whose work does not depend on the OpenVPN firewall process.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class OpenVpnFirewallProcessIndependentAttribute : Attribute;

public static class OpenVpnLogParserLoggerExtensions
{
    /// <summary>
    /// Logs a parsed OpenVPN line that holds an error or a warning.
    /// </summary>
    public static void LogLocalizedMessage(this ILogger logger, string? message, ErrorType errorType)
    {
        if (errorType != ErrorType.None)
        {
            logger.Log(errorType == ErrorType.Warning ? LogLevel.Warning : LogLevel.Error, "OpenVPN {errorType}: {message}", errorType, message);
        }
    }
}

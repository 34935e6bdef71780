using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Services;
using BrareVan.LorbeRel.Infrastructure.Abstractions.Interfaces;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Services;

[FirewallProcessIndependent]
[OpenVpnFirewallProcessIndependent]
public partial class OpenVpnLogParser : IOpenVpnLogParser
{
    private static readonly Regex UnknownErrorRegex = new("(FATAL: |(Options error: .*))");
    private static readonly Regex WarningRegex = new("(WARNING: )");

    [GeneratedRegex("All\\s*(tap-windows[0-9]*|tap-win32)\\s*adapters on this system are currently in use", RegexOptions.IgnoreCase)]
    private static partial Regex AllAdaptersInUseRegex();

    [GeneratedRegex("There are no\\s*(tap-windows[0-9]*|tap-win32)\\s*adapters on this system", RegexOptions.IgnoreCase)]
    private static partial Regex NoAdaptersRegex();

    [GeneratedRegex("This version of OpenVPN requires a\\s*(tap-windows[0-9]*|tap-win32)\\s*driver that is at least version", RegexOptions.IgnoreCase)]
    private static partial Regex DriverVersionRegex();

    [GeneratedRegex("Adapter[\\w\\W\\s]*(tap-windows[0-9]*|tap-win32)\\s*expected. If you want to use this device, adjust --windows-driver", RegexOptions.IgnoreCase)]
    private static partial Regex AdapterExpectedRegex();

    private readonly ILogger _logger;

    public OpenVpnLogParser(ILogger<OpenVpnLogParser> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Parses messages and returns the information about whether the log message contains en error.
    /// </summary>
    /// <param name="message">INFORMATION level output from OpenVPN.</param>
    /// <param name="cancellationToken">Cancellation token to cancel the operation.</param>
    /// <returns>Information about the error detected in the log message.</returns>
    /// <exception cref="OperationCanceledException">Operation is cancelled using <see cref="CancellationToken"/>.</exception>
    public Task<ErrorType> Parse(string? message, CancellationToken cancellationToken)
    {
        var result = Parse(message);
        _logger.LogLocalizedMessage(message, result);
        return Task.FromResult(result);
    }

    /// <summary>
    /// Parses messages  and returns the information about whether the log message contains en error.
    /// </summary>
    /// <param name="message">INFORMATION level output from OpenVPN.</param>
    /// <param name="cancellationToken">Cancellation token to cancel the operation.</param>
    /// <returns>Detailed information about the error detected in the log message.</returns>
    /// <exception cref="OperationCanceledException">Operation is cancelled using <see cref="CancellationToken"/>.</exception>
    public Task<(ErrorType lastErrorType, int? errorCode)> HasError(string? message, CancellationToken cancellationToken)
    {
        return Task.FromResult<(ErrorType lastErrorType, int? errorCode)>((Parse(message), null));
    }

    private static ErrorType Parse(string? message)
    {
        return message switch
        {
            not null when AllAdaptersInUseRegex().IsMatch(message) => ErrorType.AdapterIsBeingUsed,
            not null when NoAdaptersRegex().IsMatch(message) => ErrorType.NoTapAdapter,
            not null when DriverVersionRegex().IsMatch(message) => ErrorType.TapRequiresUpdateError,
            not null when WarningRegex.IsMatch(message) => ErrorType.Warning,
            not null when UnknownErrorRegex.IsMatch(message) => ErrorType.UnknownError,
            not null when AdapterExpectedRegex().IsMatch(message)=> ErrorType.NetworkingStateChanged,
            _ => ErrorType.None,
        };
    }
}

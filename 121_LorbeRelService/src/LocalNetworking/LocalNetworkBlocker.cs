/*
 * Turns local network blocking on or off through an NDivert-based blocker. Any exception from
 * enabling or disabling is wrapped in LocalNetworkBlockException and reported through the logger
 * instead of being thrown. Callers therefore always get a completed task and cannot tell success
 * from failure.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using LorbeRel.Core.Errors;

namespace LorbeRel.Service.LocalNetworking;

public class LocalNetworkBlocker : ILocalNetworkBlocker
{
    private readonly INDivertLocalNetworkBlocker _nDivertLanBlocker;
    private readonly ILogger<LocalNetworkBlocker> _logger;

    public LocalNetworkBlocker(
        INDivertLocalNetworkBlocker nDivertLanBlocker,
        ILogger<LocalNetworkBlocker> logger)
    {
        _nDivertLanBlocker = nDivertLanBlocker;
        _logger = logger;
    }

    public async Task Block()
    {
        try
        {
            _logger.LogInformation("Attempting to block local network using NDivert");
            // Enable runs synchronously; the async method only awaits an already completed task
            // afterwards.
            _nDivertLanBlocker.Enable();
        }
        catch (Exception nDivertException)
        {
            _logger.LogErrorReport(new LocalNetworkBlockException("Failed to enable LocalNetworkBlock.", nDivertException), "Failed to enable LocalNetworkBlock.");
        }

        await Task.CompletedTask;
    }

    public async Task Unblock()
    {
        try
        {
            _logger.LogInformation("Attempting to unblock local network using NDivert.");
            // Disable follows the same pattern: synchronous call, failure reported rather than
            // rethrown.
            _nDivertLanBlocker.Disable();
        }
        catch (Exception nDivertException)
        {
            _logger.LogErrorReport(new LocalNetworkBlockException("Failed to disable LocalNetworkBlock.", nDivertException), "Failed to disable LocalNetworkBlock.");
        }

        await Task.CompletedTask;
    }
}

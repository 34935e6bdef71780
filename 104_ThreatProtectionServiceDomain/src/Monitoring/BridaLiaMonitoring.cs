/*
 * Stops the Threat Protection features when they are running but neither the BridaLia pipe nor any
 * process named LorbeRel can be found. The checks short-circuit in order, so the pipe and process
 * lookups run only while the features are running. Any exception is logged and swallowed, so a
 * caller awaiting this never sees a failure.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using System;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Infrastructure.Pipes;
using ThreatProtection.Contracts;
using ThreatProtectionService.Infrastructure.Windows;

namespace ThreatProtectionService.Domain.Monitoring;

public sealed class BridaLiaMonitoring : IBridaLiaMonitoring
{
    private const string LorbeRelProcessName = "LorbeRel";
    private readonly PipePublicName _bridaLiaPipeName;
    private readonly ILogger<BridaLiaMonitoring> _logger;
    private readonly IPipeAvailabilityChecker _pipeAvailabilityChecker;
    private readonly IProcess _process;
    private readonly IFeaturesControl _featuresControl;

    public BridaLiaMonitoring(
        ILogger<BridaLiaMonitoring> logger,
        IPipeAvailabilityChecker pipeAvailabilityChecker,
        IProcess process,
        IFeaturesControl featuresControl)
    {
        // The pipe name is built once from the base server name and reused on every check.
        _bridaLiaPipeName = new PipePublicName(PipeServerNames.BridaLiaServerBaseName);
        _logger = logger;
        _pipeAvailabilityChecker = pipeAvailabilityChecker;
        _process = process;
        _featuresControl = featuresControl;
    }

    public async Task StopFeaturesIfBridaLiaIsNotRunning(CancellationToken ct)
    {
        try
        {
            // All three conditions must hold: if the pipe is available or even one LorbeRel
            // process exists, the features keep running.
            if (_featuresControl.IsRunning() &&
                !_pipeAvailabilityChecker.IsAvailable(_bridaLiaPipeName) &&
                _process.GetProcessesByName(LorbeRelProcessName).Length == 0)
            {
                _logger.LogInformation("Stopping Threat Protection features, because LorbeRel pipes or process is not available.");
                await _featuresControl.Stop();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to monitor LorbeRel process.");
        }
    }
}

/*
 * Both handlers are added to the shared command target in the constructor and removed by type in
 * Dispose. MonitorDiagnostics runs the logger's call synchronously and then reports completion.
 * StopFeatures hands back the task from the features control, so the invoker waits for the stop.
 * Neither handler reads its command's fields or the target's second argument.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.FeaturesControl;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtectionService.Api.Ipc;

/// <summary>
/// Exposes the process-diagnostics and stop-features commands over IPC for as long as this object lives.
/// </summary>
public class Utilities : IDisposable
{
    private readonly IProcessDiagnosticsLogger _diagnosticsLogger;
    private readonly IFeaturesControl _featuresControl;
    private readonly ICommandTarget _command;

    public Utilities(IProcessDiagnosticsLogger diagnosticsLogger,
        IFeaturesControl featuresControl,
        ICommandTarget command)
    {
        _diagnosticsLogger = diagnosticsLogger;
        _featuresControl = featuresControl;
        _command = command;
        _command.Add<MonitorDiagnostics>((c, _) => MonitorProcessDiagnostics(c));
        _command.Add<StopFeatures>((_, _) => _featuresControl.Stop());
    }

    private Task MonitorProcessDiagnostics(MonitorDiagnostics diagnostics)
    {
        // The diagnostics call runs on the invoking thread before the already completed task is
        // returned.
        _diagnosticsLogger.MonitorDiagnostics();
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _command.Remove<MonitorDiagnostics>();
        _command.Remove<StopFeatures>();
    }
}

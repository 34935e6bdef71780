/*
 * Screen model that starts an app dump on request and cancels it on a second request.
 * CreateAppDump marks itself dumping, publishes AppBusyMessage(true), awaits the strategy, and in
 * its finally block clears the flag and publishes AppBusyMessage(false). HandleAsync reacts to
 * those messages and keeps the button enabled only when nothing is busy or this screen is the one
 * dumping, so the button can serve as cancel.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class AppDumpViewModel : Screen, IHandle<AppBusyMessage>
{
    private readonly AppDumpStrategy _strategy;
    private readonly Canceller _canceller;
    private readonly ILogger<AppDumpViewModel> _logger;
    private readonly IEventAggregator _eventAggregator;
    private bool _canCreateAppDump;
    private bool _dumpingApp;

    public AppDumpViewModel(
        AppDumpStrategy strategy,
        IEventAggregator eventAggregator,
        ILogger<AppDumpViewModel> logger)
    {
        _strategy = strategy;
        _canceller = new Canceller();
        _logger = logger;
        _eventAggregator = eventAggregator;
        _canCreateAppDump = true;
    }

    public bool CanCreateAppDump
    {
        get => _canCreateAppDump;
        set => Set(ref _canCreateAppDump, value);
    }

    public bool DumpingApp
    {
        get => _dumpingApp;
        set => Set(ref _dumpingApp, value);
    }

    public async void CreateAppDump()
    {
        // A call made while a dump is running is taken as a cancel request and does not start a
        // second dump.
        if (DumpingApp)
        {
            _canceller.Cancel();
            return;
        }

        try
        {
            DumpingApp = true;

            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));

            _logger.LogInformation("Waiting for app dump file to be created");

            await _strategy.Execute(_canceller);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation("Dump writing was cancelled");
        }
        finally
        {
            DumpingApp = false;

            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
        }
    }

    public async Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        // Example: when another screen reports busy and this one is idle, the result is false;
        // while this screen is dumping it stays true.
        CanCreateAppDump = !message.IsBusy || DumpingApp;

        await Task.CompletedTask;
    }
}

/*
 * Screen model that starts a service dump on request and cancels it on a second request.
 * CreateServiceDump marks itself dumping, publishes AppBusyMessage(true) and awaits the strategy
 * with the canceller's token. Its finally block publishes AppBusyMessage(false) before it clears
 * the flag. HandleAsync enables the button only when nothing is busy or this screen is the one
 * dumping, so the running dump can still be cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class ServiceDumpViewModel : Screen, IHandle<AppBusyMessage>
{
    private readonly ServiceDumpStrategy _strategy;
    private readonly Canceller _canceller;
    private readonly ILogger<ServiceDumpViewModel> _logger;
    private readonly IEventAggregator _eventAggregator;
    private bool _canCreateServiceDump;
    private bool _dumpingService;

    public ServiceDumpViewModel(
        ServiceDumpStrategy strategy,
        IEventAggregator eventAggregator,
        ILogger<ServiceDumpViewModel> logger)
    {
        _strategy = strategy;
        _canceller = new Canceller();
        _logger = logger;
        _eventAggregator = eventAggregator;
        _canCreateServiceDump = true;
    }

    public bool CanCreateServiceDump
    {
        get => _canCreateServiceDump;
        set => Set(ref _canCreateServiceDump, value);
    }

    public bool DumpingService
    {
        get => _dumpingService;
        set => Set(ref _dumpingService, value);
    }

    public async void CreateServiceDump()
    {
        // A second call during a running dump only signals cancellation and returns.
        if (DumpingService)
        {
            _canceller.Cancel();
            return;
        }

        try
        {
            DumpingService = true;

            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));

            _logger.LogInformation("Waiting for service dump file to be created");

            // This passes only the token, while the app dump strategy receives the Canceller
            // itself.
            await _strategy.Execute(_canceller.Token);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation("Dump writing was cancelled");
        }
        finally
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
            DumpingService = false;
        }
    }

    public Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        // Example: IsBusy true from another screen while this one is idle gives false, and this
        // screen's own dump keeps it true.
        CanCreateServiceDump = !message.IsBusy || DumpingService;

        return Task.CompletedTask;
    }
}

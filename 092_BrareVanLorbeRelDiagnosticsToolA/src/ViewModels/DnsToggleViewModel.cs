/*
 * Turns on DNS caching by calling IDnsCacheServiceManager.Enable on a worker thread, and the same
 * action doubles as a cancel button while that work runs. DnsServiceWorking marks this view
 * model's own run, and it keeps the action enabled when the app-wide busy message would otherwise
 * disable it.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using Caliburn.Micro;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class DnsToggleViewModel : Screen, IHandle<AppBusyMessage>
{
    private readonly IDnsCacheServiceManager _dnsCacheServiceManager;
    private readonly Canceller _canceller;
    private readonly ILogger<DnsToggleViewModel> _logger;
    private readonly IEventAggregator _eventAggregator;
    private bool _canDnsCacheTurnOn;
    private bool _dnsServiceWorking;

    public DnsToggleViewModel(
        IDnsCacheServiceManager dnsCacheServiceManager,
        IEventAggregator eventAggregator,
        ILogger<DnsToggleViewModel> logger)
    {
        _dnsCacheServiceManager = dnsCacheServiceManager;
        _canceller = new Canceller();
        _logger = logger;
        _eventAggregator = eventAggregator;
        _canDnsCacheTurnOn = true;
    }

    public bool CanDnsCacheTurnOn
    {
        get => _canDnsCacheTurnOn;
        set => Set(ref _canDnsCacheTurnOn, value);
    }

    public bool DnsServiceWorking
    {
        get => _dnsServiceWorking;
        set => Set(ref _dnsServiceWorking, value);
    }

    public async void DnsCacheTurnOn()
    {
        // A second click during a run only cancels the token and returns.
        if (DnsServiceWorking)
        {
            _canceller.Cancel();
            return;
        }

        try
        {
            // This is set before busy is published, so when HandleAsync receives busy true it
            // computes false || true, and the action stays clickable for cancelling.
            DnsServiceWorking = true;
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));
            _logger.LogInformation($"Waiting for DNS caching to be turned on");
            // A cancelled token surfaces as OperationCanceledException and is logged as
            // information, not as an error.
            await Task.Run(_dnsCacheServiceManager.Enable, _canceller.Token);
            _logger.LogInformation($"DNS caching was turned on. Please restart your device.");
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation($"DNS toggle was cancelled");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"DNS caching could not be turned on");
        }
        finally
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
            DnsServiceWorking = false;
        }
    }

    public async Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        // A busy run from another view model disables this action; this view model's own run does
        // not.
        CanDnsCacheTurnOn = message.IsBusy is false || DnsServiceWorking;
        await Task.CompletedTask;
    }
}

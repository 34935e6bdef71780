/*
 * Resets network preferences through INetworkFlush.PerformFullFlush off the UI thread. The work is
 * bracketed with busy messages that disable this action and the other busy-aware actions.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Network;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class NetworkResetViewModel : Screen, IHandle<AppBusyMessage>
{
    private readonly INetworkFlush _networkFlush;
    private readonly IEventAggregator _eventAggregator;
    private readonly ILogger<NetworkResetViewModel> _logger;
    private bool _canResetNetwork = true;
    
    public IAsyncRelayCommand ResetNetworkCommand { get; }

    public NetworkResetViewModel(INetworkFlush networkFlush,
        IEventAggregator eventAggregator,
        ILogger<NetworkResetViewModel> logger)
    {
        _networkFlush = networkFlush;
        _eventAggregator = eventAggregator;
        _logger = logger;

        // The command has no can-execute delegate, so CanResetNetwork is checked inside the
        // handler instead.
        ResetNetworkCommand = new AsyncRelayCommand(OnNetworkResetClicked);
    }

    public bool CanResetNetwork
    {
        get => _canResetNetwork;
        set => Set(ref _canResetNetwork, value);
    }

    private async Task OnNetworkResetClicked()
    {
        // Clicks are ignored while any busy message is outstanding.
        if (!CanResetNetwork)
        {
            return;
        }

        await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));
        // The flush runs off the UI thread; the second publish runs even if it throws, so the app
        // is not left marked busy.
        try
        {
            await Task.Run(PerformFlush);
        }
        finally
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
        }
    }

    /// <summary>
    /// The success line is logged only after PerformFullFlush returns; an exception skips it and
    /// leaves through the command after the finally block.
    /// </summary>
    private void PerformFlush()
    {
        _networkFlush.PerformFullFlush();
        _logger.LogInformation($"Network preferences have been reset. Please restart your device.");
    }

    public Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        // The busy message this class publishes itself also disables it.
        CanResetNetwork = message.IsBusy is false;
        return Task.CompletedTask;
    }
}

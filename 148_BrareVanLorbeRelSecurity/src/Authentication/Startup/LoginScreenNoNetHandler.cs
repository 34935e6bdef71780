/*
 * Startup step for the offline case. It navigates to the no-net login screen and waits for the
 * recovery waiter's result. Meanwhile a troubleshooting modal is scheduled to appear after a
 * configured delay. When waiting ends, whether by result, exception or cancellation, the pending
 * modal is cancelled and awaited, and then closed if it is open.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Authentication.Login;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace BrareVan.LorbeRel.Security.Authentication.Startup;

public class LoginScreenNoNetHandler : IStartupViewHandler
{
    private readonly INavigator _navigator;
    private readonly INoNetRecoveryWaiter _noNetRecoveryWaiter;
    private readonly ILoginTroubleshootingModalPresenter _modalPresenter;
    private readonly IOptionsMonitor<LoginFeatureConfig> _featureConfig;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginScreenNoNetHandler> _logger;

    public LoginScreenNoNetHandler(
        INavigator navigator,
        INoNetRecoveryWaiter noNetRecoveryWaiter,
        ILoginTroubleshootingModalPresenter modalPresenter,
        IOptionsMonitor<LoginFeatureConfig> featureConfig,
        IDispatcher dispatcher,
        ILogger<LoginScreenNoNetHandler> logger)
    {
        _navigator = navigator;
        _noNetRecoveryWaiter = noNetRecoveryWaiter;
        _modalPresenter = modalPresenter;
        _featureConfig = featureConfig;
        _dispatcher = dispatcher;
        _logger = logger;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        await _dispatcher.InvokeAsync(() => _navigator.NavigateToNoNetLogin(ref cancellationToken));
        // Linked so that outer cancellation also stops the delay. Having its own source lets the
        // modal be cancelled when recovery finishes without cancelling the caller's token.
        using var modalCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        var showModalTask = ShowTroubleshootingModalAfterDelay(modalCts.Token);

        try
        {
            return await _noNetRecoveryWaiter.WaitForRecovery(cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            await modalCts.CancelAsync().ConfigureAwait(false);
            // The modal task catches its own exceptions, so awaiting it here does not throw. It is
            // awaited before closing, so a modal that was opening concurrently is closed rather
            // than left behind.
            await showModalTask.ConfigureAwait(false);
            await CloseTroubleshootingModal().ConfigureAwait(false);
        }
    }

    private Task ShowTroubleshootingModalAfterDelay(CancellationToken ct) =>
        ShowTroubleshootingModal(
            TimeSpan.FromMilliseconds(Math.Max(0, _featureConfig.CurrentValue.NoNetRecoveryTsModalDelayInMs)),
            ct);

    private async Task ShowTroubleshootingModal(TimeSpan delay, CancellationToken ct)
    {
        try
        {
            await Task.Delay(delay, ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Cancelled during the delay, for example because recovery finished first, so the
            // modal is never shown.
            return;
        }

        try
        {
            // Any failure to show the modal is only logged, so it cannot end the recovery wait.
            await _modalPresenter.ShowModalOrUpdateModal(LoginStatus.ConnectingNoNet).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError("Failed to show the no-net troubleshooting modal: {Exception}", ex);
        }
    }

    private Task CloseTroubleshootingModal() =>
        _modalPresenter.IsModalOpen()
            ? _modalPresenter.CloseModal()
            : Task.CompletedTask;
}

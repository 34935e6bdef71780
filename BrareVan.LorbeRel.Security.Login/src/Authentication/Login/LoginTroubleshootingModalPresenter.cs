/*
 * Owns the single troubleshooting modal: it shows the modal on the first request, updates its
 * status on later ones, and closes it on request. Show calls are marshalled to the dispatcher,
 * where ShowOrUpdate opens the dialog only while _isModalOpen is unset, and ShowUntilClosed keeps
 * that flag set until the dialog returns. Both _isModalOpen and _closeRequested are changed under
 * _gate. The close flag lets OnModalActivated finish a close that was requested while the dialog
 * was still opening.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

/// <summary>
/// Presenter class that handles showing and updating the troubleshooting modal based on login status.
///
/// There should only be a single instance which is why the application logic can rely on the thread safety of
/// `IsModalOpen` as it's the single point of modifying login troubleshooting modal.
/// </summary>
public class LoginTroubleshootingModalPresenter : ILoginTroubleshootingModalPresenter
{
    private readonly IDialogService _dialogService;
    private readonly LoginTroubleshootingModalViewModel _viewModel;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginTroubleshootingModalPresenter> _logger;
    private bool _isModalOpen;
    private bool _closeRequested;
    private readonly object _gate = new();

    public LoginTroubleshootingModalPresenter(
        IDialogService dialogService,
        LoginTroubleshootingModalViewModel viewModel,
        IDispatcher dispatcher,
        ILogger<LoginTroubleshootingModalPresenter> logger)
    {
        _dialogService = dialogService;
        _viewModel = viewModel;
        _dispatcher = dispatcher;
        _logger = logger;
    }

    public Task ShowModalOrUpdateModal(LoginStatus loginStatus)
    {
        return _dispatcher.InvokeAsync(() => ShowOrUpdate(loginStatus));
    }

    public Task CloseModal()
    {
        bool wasOpen;
        lock (_gate)
        {
            // The close flag is set only when a modal is open, so a close request with nothing
            // shown does nothing.
            wasOpen = _isModalOpen;
            if (wasOpen)
            {
                _closeRequested = true;
            }
        }

        return wasOpen
            ? _dispatcher.InvokeAsync((Func<Task>)(() => _viewModel.TryCloseAsync()))
            : Task.CompletedTask;
    }

    public bool IsModalOpen()
    {
        // Read without the lock; the flag is assigned only inside ShowOrUpdate and
        // ShowUntilClosed.
        return _isModalOpen;
    }

    private void ShowOrUpdate(LoginStatus loginStatus)
    {
        // The status is set before the open check, so a call made while the modal is already open
        // still updates what it displays.
        _viewModel.SetStatus(loginStatus);
        lock (_gate)
        {
            if (_isModalOpen)
            {
                return;
            }

            _isModalOpen = true;
            // Clears any close flag left from before, so a newly shown modal is not closed as soon
            // as it is activated.
            _closeRequested = false;
        }

        #pragma warning disable CA2025
        ShowUntilClosed().SafeIgnore(_logger);
    }

    private async Task ShowUntilClosed()
    {
        _viewModel.Activated += OnModalActivated;
        try
        {
            // Completes only when the dialog closes, which is when the open flag is cleared below.
            await _dialogService.ShowModal(_viewModel);
        }
        finally
        {
            // Resetting both flags here lets the next ShowOrUpdate open a fresh dialog.
            _viewModel.Activated -= OnModalActivated;
            lock (_gate)
            {
                _isModalOpen = false;
                _closeRequested = false;
            }
        }
    }

    // Caliburn.Micro 5 raises Activated as an AsyncEventHandler.
    private Task OnModalActivated(object? sender, ActivationEventArgs e)
    {
        try
        {
            bool closeRequested;
            lock (_gate)
            {
                closeRequested = _closeRequested;
            }

            // A close that was requested before this activation is carried out now by closing the
            // view model.
            if (closeRequested)
            {
                _viewModel.TryCloseAsync().SafeIgnore(_logger);
            }
        }
        catch
        {
        }

        return Task.CompletedTask;
    }
}

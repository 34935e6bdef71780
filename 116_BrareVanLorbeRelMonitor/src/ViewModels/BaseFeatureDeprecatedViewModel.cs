/*
 * Base for screens that prompt the user to update the application. It starts an update through the
 * update checker, remembers whether the user started it, and reacts to updater events delivered
 * through the UI event subscriptions. A failure event shows the error only when the user-started
 * flag is set; otherwise it just clears the progress state. When the updater asks for input, its
 * action message is stored and later republished unchanged by ExecuteUserAction, and the button
 * text comes from the same event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Monitor.Interfaces;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Core.Updates;

namespace BrareVan.LorbeRel.Monitor.ViewModels;

public abstract class BaseFeatureDeprecatedViewModel : Screen,
    ISubscribedUiEventHandler<NoUpdateWasFound>,
    ISubscribedUiEventHandler<UpdateFailedToDownload>,
    ISubscribedUiEventHandler<UpdateInstallFailed>,
    ISubscribedUiEventHandler<UpdaterRequiredUserInput>
{
    private readonly IAppUpdateChecker _appUpdateChecker;
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Set only by the UpdaterRequiredUserInput handler; ExecuteUserAction republishes it as is.
    /// </summary>
    private object _userActionMessage;
    /// <summary>
    /// Decides whether a later failure event surfaces as ShowError; cleared once a failure has been
    /// handled.
    /// </summary>
    private bool _userStartedUpdate;
    private bool _showUserActionButton;
    private string _userActionButtonText;
    private bool _isUpdatingInProgress;
    private bool _showError;

    public bool ShowUserActionButton
    {
        get => _showUserActionButton;
        set
        {
            if (_showUserActionButton == value)
            {
                return;
            }
            _showUserActionButton = value;
            NotifyOfPropertyChange();
        }
    }

    public string UserActionButtonText
    {
        get => _userActionButtonText;
        set
        {
            if (string.Equals(_userActionButtonText, value, StringComparison.Ordinal))
            {
                return;
            }
            _userActionButtonText = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsUpdatingInProgress
    {
        get => _isUpdatingInProgress;
        set
        {
            if (_isUpdatingInProgress == value)
            {
                return;
            }
            _isUpdatingInProgress = value;
            NotifyOfPropertyChange();
        }
    }

    public bool ShowError
    {
        get => _showError;
        set
        {
            if (_showError == value)
            {
                return;
            }
            _showError = value;
            NotifyOfPropertyChange();
        }
    }

    protected BaseFeatureDeprecatedViewModel(IAppUpdateChecker appUpdateChecker, IEventFacade eventFacade)
    {
        _appUpdateChecker = appUpdateChecker;
        _eventFacade = eventFacade;
    }

    public virtual async Task UpdateApplication()
    {
        // The flag is set before the await so that a failure event arriving during the update
        // counts as user-started; any earlier error is hidden first.
        _userStartedUpdate = true;
        ShowError = false;
        IsUpdatingInProgress = true;
        await _appUpdateChecker.UpdateApplicationWithChannel1();
    }

    public async Task ExecuteUserAction()
    {
        // Only an install action marks the update as user-started; other actions are published
        // without touching the flag.
        if (IsInstallAction(_userActionMessage))
        {
            _userStartedUpdate = true;
        }
        await _eventFacade.Publish(_userActionMessage);
    }

    public Task Handle(NoUpdateWasFound message, CancellationToken cancellationToken) => OnUpdateFailed();

    public Task Handle(UpdateFailedToDownload message, CancellationToken cancellationToken) => OnUpdateFailed();

    public Task Handle(UpdateInstallFailed message, CancellationToken cancellationToken) => OnUpdateFailed();

    public Task Handle(UpdaterRequiredUserInput message, CancellationToken cancellationToken)
    {
        // A non-install prompt clears the flag so a later failure is not shown as an error; an
        // install prompt leaves the flag as it was.
        if (!IsInstallAction(message.ActionMessage))
        {
            _userStartedUpdate = false;
        }

        _userActionMessage = message.ActionMessage;
        ShowUserActionButton = true;
        // Progress stops because the updater is now waiting on the user.
        IsUpdatingInProgress = false;
        UserActionButtonText = message.ActionName;

        return Task.CompletedTask;
    }

    private static bool IsInstallAction(object actionMessage)
        => actionMessage is InteractiveUpdateRequested;

    /// <summary>
    /// Progress always ends here, but the error shows once per user-started update because the flag
    /// is cleared. E.g. the user clicks update and the download fails, so ShowError becomes true; a
    /// second failure without a new click only clears progress.
    /// </summary>
    private Task OnUpdateFailed()
    {
        IsUpdatingInProgress = false;

        if (!_userStartedUpdate)
        {
            return Task.CompletedTask;
        }

        _userStartedUpdate = false;
        ShowError = true;
        return Task.CompletedTask;
    }
}

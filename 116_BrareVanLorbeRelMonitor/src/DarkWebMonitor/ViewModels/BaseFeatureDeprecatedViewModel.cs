/*
 * Drives an update-prompt screen. UpdateApplication records that the user started an update,
 * clears any error, shows progress and asks the update checker to update. Outcomes arrive through
 * the four Handle methods. "No update found", a download failure and an install failure each clear
 * progress, and each shows an error only when the user started the update. A request for user
 * input stores the action type and its label and shows a button. ExecuteUserAction later publishes
 * that stored type through the event facade, so it depends on an earlier UpdaterRequiredUserInput
 * message.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Core.Updates;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels;

public abstract class BaseFeatureDeprecatedViewModel
    : Screen,
        ISubscribedUiEventHandler<NoUpdateWasFound>,
        ISubscribedUiEventHandler<UpdateFailedToDownload>,
        ISubscribedUiEventHandler<UpdateInstallFailed>,
        ISubscribedUiEventHandler<UpdaterRequiredUserInput>
{
    private readonly IAppUpdateChecker _appUpdateChecker;
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Message type to publish when the action button is pressed; null until an
    /// UpdaterRequiredUserInput message stores one.
    /// </summary>
    private System.Type? _userAction;
    /// <summary>
    /// True while an update the user asked for is pending, directly or through the install action;
    /// decides whether a failure shows an error or stays silent.
    /// </summary>
    private bool _userStartedUpdate;

    private bool _showUserActionButton;
    public bool ShowUserActionButton
    {
        get => _showUserActionButton;
        set
        {
            // Equal values return early so bindings get a change notification only on a real
            // change; the other setters follow the same pattern.
            if (_showUserActionButton == value)
            {
                return;
            }

            _showUserActionButton = value;
            NotifyOfPropertyChange(nameof(ShowUserActionButton));
        }
    }

    private string? _userActionButtonText;
    public string? UserActionButtonText
    {
        get => _userActionButtonText;
        set
        {
            if (string.Equals(_userActionButtonText, value, System.StringComparison.Ordinal))
            {
                return;
            }

            _userActionButtonText = value;
            NotifyOfPropertyChange(nameof(UserActionButtonText));
        }
    }

    private bool _isUpdatingInProgress;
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
            NotifyOfPropertyChange(nameof(IsUpdatingInProgress));
        }
    }

    private bool _showError;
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
            NotifyOfPropertyChange(nameof(ShowError));
        }
    }

    protected BaseFeatureDeprecatedViewModel(IAppUpdateChecker appUpdateChecker, IEventFacade eventFacade)
    {
        _appUpdateChecker = appUpdateChecker;
        _eventFacade = eventFacade;
    }

    public virtual async Task UpdateApplication()
    {
        // Set before the await so a failure message that arrives while the update call runs still
        // counts as user-started and shows the error.
        _userStartedUpdate = true;
        ShowError = false;
        IsUpdatingInProgress = true;
        await _appUpdateChecker.UpdateApplicationWithChannel1();
    }

    public async Task ExecuteUserAction()
    {
        // Pressing the install action counts as starting an update, so a later failure shows an
        // error; other actions leave the flag as it was.
        if (IsInstallAction(_userAction))
        {
            _userStartedUpdate = true;
        }

        // The null-forgiving operator relies on an UpdaterRequiredUserInput message having set
        // _userAction; the button that leads here is shown only after such a message.
        await _eventFacade.PublishByType(_userAction!);
    }

    public Task Handle(NoUpdateWasFound message, System.Threading.CancellationToken cancellationToken) => OnUpdateFailed();

    public Task Handle(UpdateFailedToDownload message, System.Threading.CancellationToken cancellationToken) => OnUpdateFailed();

    public Task Handle(UpdateInstallFailed message, System.Threading.CancellationToken cancellationToken) => OnUpdateFailed();

    public Task Handle(UpdaterRequiredUserInput message, System.Threading.CancellationToken cancellationToken)
    {
        // A request for any action other than installing clears the user-start flag, so a failure
        // that follows shows no error.
        if (!IsInstallAction(message.Action))
        {
            _userStartedUpdate = false;
        }

        _userAction = message.Action;
        ShowUserActionButton = true;
        IsUpdatingInProgress = false;
        UserActionButtonText = message.ActionName;
        return Task.CompletedTask;
    }

    private static bool IsInstallAction(System.Type? action)
    {
        return action == typeof(InteractiveUpdateRequested);
    }

    private Task OnUpdateFailed()
    {
        IsUpdatingInProgress = false;
        // A failure of an update the user did not start only clears progress. Resetting the flag
        // afterwards means one user request produces at most one error.
        if (!_userStartedUpdate)
        {
            return Task.CompletedTask;
        }

        _userStartedUpdate = false;
        ShowError = true;
        return Task.CompletedTask;
    }
}

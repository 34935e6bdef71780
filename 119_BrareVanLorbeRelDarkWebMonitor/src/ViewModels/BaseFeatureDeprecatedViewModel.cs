/*
 * Drives the update-required screen for a deprecated feature. A user command starts an application
 * update, and the four Handle methods then move the screen through downloading, installing,
 * failure or a prompt for user input as update messages arrive. Every bindable property raises
 * change notification only when its value differs, so the view redraws only on real transitions.
 * Construction subscribes to language changes and applies the default button state, and Dispose
 * removes that subscription. Subclasses supply the subheader text and decide how to refresh it
 * when the language changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Updates;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

public abstract class BaseFeatureDeprecatedViewModel : Screen,
    ISubscribedUiEventHandler<UpdateDownloaded>,
    ISubscribedUiEventHandler<UpdateFound>,
    ISubscribedUiEventHandler<NoUpdateWasFound>,
    ISubscribedUiEventHandler<UpdaterRequiredUserInput>
{
    private readonly IAppUpdateChecker _appUpdateChecker;
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// Action message taken from UpdaterRequiredUserInput and republished by ExecuteUserAction; it
    /// stays null until that message arrives.
    /// </summary>
    private object? _userActionMessage;
    private bool _showUserActionButton;
    private string _userActionButtonText = string.Empty;
    private bool _isUpdatingInProgress;
    private bool _showError;
    private bool _showUpdateButton;
    private string _currentUpdateActionText = string.Empty;
    private string _subHeaderText = string.Empty;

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
            NotifyOfPropertyChange(nameof(ShowUserActionButton));
        }
    }

    public string UserActionButtonText
    {
        get => _userActionButtonText;
        set
        {
            // Ordinal comparison means that only an exact character difference counts as a change
            // and triggers notification.
            if (string.Equals(_userActionButtonText, value, StringComparison.Ordinal))
            {
                return;
            }

            _userActionButtonText = value;
            NotifyOfPropertyChange(nameof(UserActionButtonText));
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
            NotifyOfPropertyChange(nameof(IsUpdatingInProgress));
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
            NotifyOfPropertyChange(nameof(ShowError));
        }
    }

    public bool ShowUpdateButton
    {
        get => _showUpdateButton;
        set
        {
            if (_showUpdateButton == value)
            {
                return;
            }

            _showUpdateButton = value;
            NotifyOfPropertyChange(nameof(ShowUpdateButton));
        }
    }

    public string CurrentUpdateActionText
    {
        get => _currentUpdateActionText;
        set
        {
            if (string.Equals(_currentUpdateActionText, value, StringComparison.Ordinal))
            {
                return;
            }

            _currentUpdateActionText = value;
            NotifyOfPropertyChange(nameof(CurrentUpdateActionText));
        }
    }

    public string SubHeaderText
    {
        get => _subHeaderText;
        set
        {
            if (string.Equals(_subHeaderText, value, StringComparison.Ordinal))
            {
                return;
            }

            _subHeaderText = value;
            NotifyOfPropertyChange(nameof(SubHeaderText));
        }
    }

    /// <summary>
    /// Read from the base constructor through SetDefaultState, before the subclass constructor body
    /// has run, so an override must not depend on fields set by that subclass constructor.
    /// </summary>
    protected abstract string InitialSubHeaderText { get; }

    /// <summary>
    /// Registered with the translation provider in the constructor and unregistered in Dispose; the
    /// same delegate must be used for both so that removal matches.
    /// </summary>
    protected abstract void HandleLanguageChanged(object sender, EventArgs e);

    protected BaseFeatureDeprecatedViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider)
    {
        _appUpdateChecker = appUpdateChecker;
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        // Gives the update button its visible state and clears progress and error flags before any
        // update message can arrive.
        SetDefaultState();
    }

    /// <summary>
    /// Clears any earlier error, marks progress and shows the searching text, then awaits the
    /// updater. Later status changes come from the Handle methods, not from the awaited result.
    /// </summary>
    public virtual async Task UpdateApplication()
    {
        ShowError = false;
        IsUpdatingInProgress = true;
        CurrentUpdateActionText = DarkWebMonitorTranslationKeys.DeprecatedFeatureLookingForUpdateText.GetEnumValue();
        await _appUpdateChecker.UpdateApplicationWithChannel1();
    }

    public async Task ExecuteUserAction()
    {
        // Republishes whatever UpdaterRequiredUserInput last supplied.
        await _eventFacade.Publish(_userActionMessage);
    }

    public Task Handle(UpdateFound message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = DarkWebMonitorTranslationKeys.DeprecatedFeatureDownloadingUpdateText.GetEnumValue();
        return Task.CompletedTask;
    }

    public Task Handle(NoUpdateWasFound message, CancellationToken cancellationToken)
    {
        // Ends the progress state and shows the error, leaving the update button visible so the
        // user can try again.
        IsUpdatingInProgress = false;
        ShowError = true;
        return Task.CompletedTask;
    }

    public Task Handle(UpdateDownloaded message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = DarkWebMonitorTranslationKeys.DeprecatedFeatureInstallingUpdateText.GetEnumValue();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Swaps the update button for a user-action button labelled with the updater's action name,
    /// and keeps the message to publish when that button is pressed.
    /// </summary>
    public Task Handle(UpdaterRequiredUserInput message, CancellationToken cancellationToken)
    {
        _userActionMessage = message.ActionMessage;
        ShowUpdateButton = false;
        ShowUserActionButton = true;
        IsUpdatingInProgress = false;
        UserActionButtonText = message.ActionName;
        return Task.CompletedTask;
    }

    private void SetDefaultState()
    {
        ShowUpdateButton = true;
        ShowUserActionButton = false;
        IsUpdatingInProgress = false;
        ShowError = false;
        SubHeaderText = InitialSubHeaderText;
    }

    /// <summary>
    /// Detaches the language-change handler registered in the constructor.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}

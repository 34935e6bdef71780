/*
 * Shared base for pages shown when a feature is deprecated, which drive an in-app update.
 * UpdateApplication starts the check, and the subscribed update messages then move the page
 * between states by setting bound flags and texts. The default state shows the update button, and
 * a check turns on progress. A no-update message ends progress and shows the error.
 * UpdaterRequiredUserInput swaps the update button for an action button, whose click republishes
 * the message's action type. UpdateLater restores the default. Derived classes supply the initial
 * sub-header text and react to language changes, and Dispose removes that language handler.
 */
using BrareVan.Communication.InProcess;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using Caliburn.Micro;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Pages;

public abstract class BaseFeatureDeprecatedViewModel : Screen,
    ISubscribedUiEventHandler<FoundNoUpdate>,
    ISubscribedUiEventHandler<UpdateDownloaded>,
    ISubscribedUiEventHandler<UpdateLater>,
    ISubscribedUiEventHandler<UpdateFoundV2>,
    ISubscribedUiEventHandler<UpdateDownloadedV2>,
    ISubscribedUiEventHandler<NoUpdateWasFound>,
    ISubscribedUiEventHandler<UpdaterRequiredUserInput>
{
    private readonly IAppUpdateChecker _appUpdateChecker;
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;

    /// <summary>
    /// Event type taken from the last UpdaterRequiredUserInput message. ExecuteUserAction publishes
    /// it, so it stays unset until such a message arrives.
    /// </summary>
    private Type _userAction;
    private bool _showUserActionButton;
    private string _userActionButtonText;
    private bool _isUpdatingInProgress;
    private bool _showError;
    private bool _showUpdateButton;
    private string _currentUpdateActionText;
    private string _subHeaderText;

    /// <summary>
    /// Read from the base constructor through SetDefaultState before the derived constructor body
    /// runs, so an override must not rely on fields that the derived constructor assigns.
    /// </summary>
    protected abstract string InitialSubHeaderText { get; }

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
            // Ordinal comparison: texts that differ only in case still count as changes and are
            // notified.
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

    protected BaseFeatureDeprecatedViewModel(IAppUpdateChecker appUpdateChecker, IEventFacade eventFacade, ITranslationProvider translationProvider)
    {
        _appUpdateChecker = appUpdateChecker;
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        // Registers the derived class's handler. Dispose removes the same handler, so language
        // changes stop reaching the page after disposal.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        SetDefaultState();
    }

    public virtual async Task UpdateApplication()
    {
        // Clears an error left by an earlier failed check before progress is shown, so a retry
        // starts without the error visible.
        ShowError = false;

        IsUpdatingInProgress = true;
        CurrentUpdateActionText = TranslationKeys.UpdateStateChecking.GetEnumValue();
        // Only starts the update. The page's later states come from the Handle methods as update
        // messages arrive, not from the result of this await.
        await _appUpdateChecker.UpdateApplicationWithChannel1();
    }

    public async Task ExecuteUserAction()
    {
        await _eventFacade.PublishByType(_userAction, CancellationToken.None);
    }

    public Task Handle(UpdateFound message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = TranslationKeys.UpdateFoundUpdate.GetEnumValue();
        return Task.CompletedTask;
    }

    public Task Handle(UpdateFoundV2 message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = TranslationKeys.UpdateFoundUpdate.GetEnumValue();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Both no-update messages end the same way: progress stops and the error shows, while
    /// ShowUpdateButton is left unchanged.
    /// </summary>
    public Task Handle(FoundNoUpdate message, CancellationToken cancellationToken)
    {
        IsUpdatingInProgress = false;
        ShowError = true;
        return Task.CompletedTask;
    }

    public Task Handle(NoUpdateWasFound message, CancellationToken cancellationToken)
    {
        IsUpdatingInProgress = false;
        ShowError = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// The older downloaded message clears the progress text, while the V2 message below replaces
    /// it with a preparing-to-install text.
    /// </summary>
    public Task Handle(UpdateDownloaded message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = string.Empty;
        return Task.CompletedTask;
    }

    public Task Handle(UpdateDownloadedV2 message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = TranslationKeys.UpdateUpdateDownloadedPreparingToInstall.GetEnumValue();
        return Task.CompletedTask;
    }

    public Task Handle(UpdateLater message, CancellationToken cancellationToken)
    {
        // Resets the flags and the sub-header but not CurrentUpdateActionText or
        // UserActionButtonText. Those keep their last values until they are next set.
        SetDefaultState();
        return Task.CompletedTask;
    }

    public Task Handle(UpdaterRequiredUserInput message, CancellationToken cancellationToken)
    {
        // The action is stored before the button appears, so a click can publish it. Progress ends
        // while the user's input is needed.
        _userAction = message.Action;
        ShowUpdateButton = false;
        ShowUserActionButton = true;
        IsUpdatingInProgress = false;
        UserActionButtonText = message.ActionName;
        return Task.CompletedTask;
    }

    protected abstract void HandleLanguageChanged(object sender, EventArgs e);

    private void SetDefaultState()
    {
        ShowUpdateButton = true;
        ShowUserActionButton = false;
        IsUpdatingInProgress = false;
        ShowError = false;
        SubHeaderText = InitialSubHeaderText;
    }

    /// <summary>
    /// Removes the language-changed handler registered in the constructor.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}

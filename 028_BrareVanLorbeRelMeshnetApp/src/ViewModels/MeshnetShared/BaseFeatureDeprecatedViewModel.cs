/*
 * Drives a "feature deprecated, update required" screen: it starts an app update, follows the
 * update's progress through messages from the in-process event facade, and swaps between the
 * update button, a progress display, an error and a user-action button. UpdateApplication sets the
 * progress state and then hands off to the update checker. After that, the four Handle overloads
 * move the screen forward as UpdateFound, UpdateDownloaded, NoUpdateWasFound or
 * UpdaterRequiredUserInput arrive. When the updater asks for input, the action message it supplies
 * is stored and later published back by ExecuteUserAction. Derived classes supply the initial
 * subheader text and react to language changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;

/// <summary>
/// A base view model that implements the deprecated feature UI.
/// </summary>
internal abstract class BaseFeatureDeprecatedViewModel : Screen
{
    private readonly IAppUpdateChecker _appUpdateChecker;
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;

    /// <summary>
    /// Holds the message from the latest UpdaterRequiredUserInput. Until one arrives it is null,
    /// and SetDefaultState keeps the user action button hidden.
    /// </summary>
    private object? _userActionMessage;
    private bool _showUserActionButton;
    private string _userActionButtonText;
    private bool _isUpdatingInProgress;
    private bool _showError;
    private bool _showUpdateButton;
    private string _currentUpdateActionText;
    private string _subHeaderText;

    protected BaseFeatureDeprecatedViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider)
    {
        _appUpdateChecker = appUpdateChecker;
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;

        // Dispose unregisters this same handler, so the two calls must stay paired.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // This runs inside the base constructor, so the derived InitialSubHeaderText override is
        // read before the derived constructor body has run. That override must not depend on
        // fields the derived class sets in its own constructor.
        SetDefaultState();

        // Each handler is subscribed with the shell synchronization context, so the
        // property-change notifications raised by the handlers are posted to that context.
        _eventFacade.Subscribe<UpdateDownloaded>(Handle, ShellSynchronizationContext.Current);
        _eventFacade.Subscribe<UpdateFound>(Handle, ShellSynchronizationContext.Current);
        _eventFacade.Subscribe<NoUpdateWasFound>(Handle, ShellSynchronizationContext.Current);
        _eventFacade.Subscribe<UpdaterRequiredUserInput>(Handle, ShellSynchronizationContext.Current);
    }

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
            // The ordinal comparison makes setting identical text a no-op, so no PropertyChanged
            // is raised. The other setters follow the same pattern.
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }

    protected abstract string InitialSubHeaderText { get; }

    /// <summary>
    /// Clears any earlier error and shows progress with the preparation text before awaiting the
    /// update checker. Any overrides that add work before calling this keep this order.
    /// </summary>
    public virtual async Task UpdateApplication()
    {
        ShowError = false;
        IsUpdatingInProgress = true;
        CurrentUpdateActionText = TranslationKeys.UpdatePreparation.GetEnumValue();
        // Once started, later text changes come from the Handle overloads. For example,
        // UpdateFound shows VersionFound and UpdateDownloaded then shows InstallerUpdate.
        await _appUpdateChecker.UpdateApplicationWithChannel1();
    }

    public async Task ExecuteUserAction()
    {
        await _eventFacade.Publish(_userActionMessage, CancellationToken.None);
    }

    public Task Handle(UpdateFound message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = TranslationKeys.VersionFound.GetEnumValue();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Ends the progress display and shows the error. The next UpdateApplication call hides the
    /// error again.
    /// </summary>
    public Task Handle(NoUpdateWasFound message, CancellationToken cancellationToken)
    {
        IsUpdatingInProgress = false;
        ShowError = true;
        return Task.CompletedTask;
    }

    public Task Handle(UpdateDownloaded message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = TranslationKeys.InstallerUpdate.GetEnumValue();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Replaces the update button with a user-action button labelled with ActionName.
    /// ExecuteUserAction later publishes ActionMessage unchanged.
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

    protected abstract void HandleLanguageChanged(object? sender, EventArgs e);

    private void SetDefaultState()
    {
        ShowUpdateButton = true;
        ShowUserActionButton = false;
        IsUpdatingInProgress = false;
        ShowError = false;
        SubHeaderText = InitialSubHeaderText;
    }

    /// <summary>
    /// Only the language-change registration is undone here.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}

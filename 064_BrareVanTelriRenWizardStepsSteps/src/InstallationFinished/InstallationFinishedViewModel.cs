/*
 * Backs the last wizard step, which shows what the installer did. On activation it copies every
 * result flag and text from the result finalizer into properties that raise change notifications.
 * It then subscribes to language changes so those values are recomputed, takes the button keys
 * from the actions finalizer, asks the mediator to refresh the navigation button texts and
 * publishes a shown notification. Two commands open a support page in the default browser and
 * publish a pressed notification. Dispose removes the language subscription added in OnActivated.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.Shared.Browsing;
using BrareVan.TelriRen.Shared.Extensions;
using BrareVan.TelriRen.Shared.Localization;
using BrareVan.TelriRen.Shared.Requests;
using BrareVan.TelriRen.Shared.Translations;
using BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished.Messages;

namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished;

internal partial class InstallationFinishedViewModel : ObservableObject, IWizardStep, IDisposable
{
    private const string LorbeRelSupportUrl = "https://tunnel-help.example/contact-us/";
    private const string RalreRaSupportUrl = "https://vault-help.example/hc/en-us";

    private readonly IInstallationResultFinalizer _resultFinalizer;
    private readonly IInstallationFinishedActionsFinalizer _actionsFinalizer;
    private readonly IDefaultBrowserLauncher _defaultBrowserLauncher;
    private readonly IMediator _mediator;

    /// <summary>
    /// The toolkit's source generator turns this field into a public ContactLorbeRelSupportCommand
    /// property that raises change notification; the constructor assigns it.
    /// </summary>
    [ObservableProperty]
    private IRelayCommand? contactLorbeRelSupportCommand;

    [ObservableProperty]
    private IRelayCommand? contactRalreRaSupportCommand;

    public int Weight { get; set; } = 4;

    public InstallationFinishedViewModel(IInstallationResultFinalizer resultFinalizer, IInstallationFinishedActionsFinalizer actionsFinalizer, IDefaultBrowserLauncher defaultBrowserLauncher, IMediator mediator)
    {
        _resultFinalizer = resultFinalizer;
        _actionsFinalizer = actionsFinalizer;
        _defaultBrowserLauncher = defaultBrowserLauncher;
        _mediator = mediator;

        ContactLorbeRelSupportCommand = new RelayCommand(ContactLorbeRelSupport);
        ContactRalreRaSupportCommand = new RelayCommand(ContactRalreRaSupport);
    }

    /// <summary>
    /// Each hand-written property below uses the same pattern: the setter returns early when the
    /// value has not changed, so running UpdateResult again with equal results raises no
    /// notifications.
    /// </summary>
    public bool IsLorbeRelInstalledSuccessfully
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(IsLorbeRelInstalledSuccessfully));
        }
    }

    public bool IsLorbeRelExtensionInstalledSuccessfully
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(IsLorbeRelExtensionInstalledSuccessfully));
        }
    }

    /// <summary>
    /// This value is derived and stored nowhere, and is true when either input is true. It has no
    /// setter to announce its own changes, so the setters of both inputs raise its notification.
    /// </summary>
    public bool IsLorbeRelProductsInstallationResultSectionVisible => IsBridaLiaInstallationResultVisible || WasLorbeRelExtensionInstalled;

    /// <summary>
    /// This is true only when both inputs are true. For example, if a LorbeRel entry exists but the
    /// LorbeRel extension was not selected, this is false while the section above stays visible.
    /// </summary>
    public bool WasLorbeRelAndLorbeRelExtensionSelected => IsBridaLiaInstallationResultVisible && WasLorbeRelExtensionInstalled;

    public bool WasLorbeRelExtensionInstalled
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            // This setter also notifies the two derived properties, because their values depend on
            // this one.
            OnPropertyChanged(nameof(IsLorbeRelProductsInstallationResultSectionVisible));
            OnPropertyChanged(nameof(WasLorbeRelAndLorbeRelExtensionSelected));
            OnPropertyChanged(nameof(WasLorbeRelExtensionInstalled));
        }
    }

    public bool WasRalreRaExtensionInstalled
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(WasRalreRaExtensionInstalled));
        }
    }

    public bool IsRalreRaExtensionInstalledSuccessfully
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(IsRalreRaExtensionInstalledSuccessfully));
        }
    }

    public bool IsBridaLiaInstallationResultVisible
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            // Keep in step with the notifications in WasLorbeRelExtensionInstalled, since both
            // feed the same derived properties.
            OnPropertyChanged(nameof(IsLorbeRelProductsInstallationResultSectionVisible));
            OnPropertyChanged(nameof(WasLorbeRelAndLorbeRelExtensionSelected));
            OnPropertyChanged(nameof(IsBridaLiaInstallationResultVisible));
        }
    }

    public TranslationKeys InstallationFinishedTextKey
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(InstallationFinishedTextKey));
        }
    }

    public TranslationKeys BridaLiaInstallationTextKey
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(BridaLiaInstallationTextKey));
        }
    }

    /// <summary>
    /// This holds text that is already translated rather than a key, which is why UpdateResult must
    /// run again when the language changes; the ordinal comparison means only an exact text change
    /// raises a notification.
    /// </summary>
    public string RalreRaExtensionInstallationText
    {
        get;
        private set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(RalreRaExtensionInstallationText));
        }
    }

    public string LorbeRelExtensionInstallationText
    {
        get;
        private set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(LorbeRelExtensionInstallationText));
        }
    }

    public TranslationKeys? PrimaryNavigationButtonTextKey
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(PrimaryNavigationButtonTextKey));
        }
    }

    /// <summary>
    /// This starts as the close key, so the secondary button has a text before OnActivated replaces
    /// it with the key returned by UpdateActions.
    /// </summary>
    public TranslationKeys? SecondaryNavigationButtonTextKey
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(SecondaryNavigationButtonTextKey));
        }
    } = TranslationKeys.Installer_CloseActionButton;

    public bool IsPrimaryNavigationButtonEnabled
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(IsPrimaryNavigationButtonEnabled));
        }
    } = true;

    public bool IsSecondaryNavigationButtonEnabled
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(IsSecondaryNavigationButtonEnabled));
        }
    } = true;

    public async Task OnActivated()
    {
        // Fills every result property before anything else; UpdateResult ignores the sender and
        // args, so null is passed for both.
        UpdateResult(null, null);
        var translationManager = TranslationManagerProvider.GetSingletonManager();
        // From here on, every language switch runs UpdateResult again so the translated extension
        // texts follow the new language; Dispose removes this handler.
        translationManager.LanguageChanged += UpdateResult;

        var (primaryNavigationButtonTextKey, secondaryNavigationButtonTextKey) = await _actionsFinalizer.UpdateActions();
        // The keys are assigned before the refresh request below, which passes this instance, so
        // whatever handles that request reads the updated keys.
        PrimaryNavigationButtonTextKey = primaryNavigationButtonTextKey;
        SecondaryNavigationButtonTextKey = secondaryNavigationButtonTextKey;

        await _mediator.Send(new RefreshNavigationButtonsText(this));

        // The notification is not awaited, so activation completes without waiting for its
        // handlers.
        _mediator.Publish(new FinalViewShown()).SafeIgnore();
    }

    /// <summary>
    /// The signature matches the LanguageChanged handler, so the same method serves both the first
    /// fill and later language switches. Every value is read again from the result finalizer, and
    /// each setter notifies only when its value actually changes.
    /// </summary>
    private void UpdateResult(object? sender, EventArgs args)
    {
        IsBridaLiaInstallationResultVisible = _resultFinalizer.IsBridaLiaInstallationResultVisible();
        WasLorbeRelExtensionInstalled = _resultFinalizer.IsLorbeRelExtensionSelected();
        WasRalreRaExtensionInstalled = _resultFinalizer.IsRalreRaExtensionSelected();
        IsLorbeRelInstalledSuccessfully = _resultFinalizer.IsLorbeRelInstalled();
        IsLorbeRelExtensionInstalledSuccessfully = _resultFinalizer.IsLorbeRelExtensionInstalled();
        IsRalreRaExtensionInstalledSuccessfully = _resultFinalizer.IsRalreRaExtensionInstalled();
        InstallationFinishedTextKey = _resultFinalizer.GetInstallationResultTitleKey();
        LorbeRelExtensionInstallationText = _resultFinalizer.GetLorbeRelExtensionText();
        RalreRaExtensionInstallationText = _resultFinalizer.GetRalreRaExtensionText();
        BridaLiaInstallationTextKey = _resultFinalizer.GetBridaLiaTextKey();
    }

    /// <summary>
    /// There is nothing to do when the step is left, so this returns an already completed task.
    /// </summary>
    public Task OnFinished()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Opens the support page first, then publishes a notification that is not awaited, tagged with
    /// a fixed label that tells which support button was pressed.
    /// </summary>
    private void ContactLorbeRelSupport()
    {
        _defaultBrowserLauncher.LaunchUrl(LorbeRelSupportUrl);

        _mediator.Publish(new ContactSupportPressed("contact_support_lorberel")).SafeIgnore();
    }

    private void ContactRalreRaSupport()
    {
        _defaultBrowserLauncher.LaunchUrl(RalreRaSupportUrl);

        _mediator.Publish(new ContactSupportPressed("contact_support_ralrera")).SafeIgnore();
    }

    /// <summary>
    /// Unsubscribes the same method reference that OnActivated added, so the singleton manager no
    /// longer holds a delegate to this view model.
    /// </summary>
    public void Dispose()
    {
        var translationManager = TranslationManagerProvider.GetSingletonManager();
        translationManager.LanguageChanged -= UpdateResult;
    }
}

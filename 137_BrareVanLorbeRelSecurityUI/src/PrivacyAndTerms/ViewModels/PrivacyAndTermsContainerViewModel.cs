/*
 * Hosts a privacy and terms panel with a links screen as its root and a privacy preferences screen
 * reached from it, keeping one of the two active at a time. Activation and the back command both
 * go through ShowRoot, which makes the links screen active and sets IsRootScreenActive. Opening
 * preferences activates that screen and clears the flag. Each navigation step reports a shown or
 * clicked event to the UI events service.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.UI.Common;
using BrareVan.UI.Commands;
using LorbeRel.Resources;
using Enums = BrareVan.FendaTo.Core.Enums;
using TranslationExtensions = BrareVan.UI.Localization.Extensions.TranslationExtensions;

namespace BrareVan.LorbeRel.Security.UI.PrivacyAndTerms.ViewModels;

public sealed class PrivacyAndTermsContainerViewModel : Conductor<Screen>.Collection.OneActive
{
    private readonly PrivacyAndTermsLinksViewModel _links;
    private readonly PrivacyPreferencesViewModel _privacyPreferences;
    private readonly IBridaLiaUiEvents _uiEvents;

    /// <summary>
    /// Starts true, so the root layout holds before the first activation runs ShowRoot.
    /// </summary>
    private bool _isRootScreenActive = true;

    public TranslationKeys Title => TranslationKeys.tray_menu_privacy_and_terms;
    public bool IsRootScreenActive
    {
        get => _isRootScreenActive;
        private set
        {
            // Skips the change notification when the value is unchanged.
            if (_isRootScreenActive == value)
            {
                return;
            }
            _isRootScreenActive = value;
            NotifyOfPropertyChange();
        }
    }
    public IAsyncRelayCommand OpenPrivacyPreferencesCommand { get; }
    public IAsyncRelayCommand GoBackCommand { get; }

    public PrivacyAndTermsContainerViewModel(PrivacyAndTermsLinksViewModel links,
        PrivacyPreferencesViewModel privacyPreferences,
        ICommandFactory commandFactory,
        IBridaLiaUiEvents uiEvents)
    {
        _links = links;
        _privacyPreferences = privacyPreferences;
        _uiEvents = uiEvents;
        OpenPrivacyPreferencesCommand = commandFactory.Create(nameof(OpenPrivacyPreferencesCommand), OpenPrivacyPreferences);
        GoBackCommand = commandFactory.Create(nameof(GoBackCommand), GoBack);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Resets to the root on every activation, so reopening a panel that was left on
        // preferences shows the links screen again.
        await ShowRoot(cancellationToken);
        await base.OnActivateAsync(cancellationToken);
        _uiEvents.ItemShown(view_uiitems.settings, uiitems.privacy_and_terms, Enums.UIItemType.None, string.Empty);
    }

    private async Task OpenPrivacyPreferences(CancellationToken cancellationToken)
    {
        _uiEvents.ItemClicked(uiitems.privacy_and_terms, uiitems.privacy_preferences, Enums.UIItemType.Request, string.Empty);
        await ActivateItemAsync(_privacyPreferences, cancellationToken);
        // Cleared only after activation completes, so a cancelled or failing activation leaves the
        // flag true.
        IsRootScreenActive = false;
    }

    private async Task GoBack(CancellationToken cancellationToken)
    {
        _uiEvents.ItemClicked(uiitems.privacy_preferences, uiitems.back, Enums.UIItemType.Request, string.Empty);
        await ShowRoot(cancellationToken);
    }

    private async Task ShowRoot(CancellationToken cancellationToken)
    {
        await ActivateItemAsync(_links, cancellationToken);
        IsRootScreenActive = true;
    }

    /// <summary>
    /// Yields the translated title followed by a period.
    /// </summary>
    public override string ToString() => $"{TranslationExtensions.GetEnumValue(Title)}.";
}

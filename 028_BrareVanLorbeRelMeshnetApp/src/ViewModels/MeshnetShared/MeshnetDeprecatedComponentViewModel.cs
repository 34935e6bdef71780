/*
 * Shows the deprecated-feature screen for the mesh network component and acts as a breadcrumb with
 * a parent and a title. It reuses the base update flow and adds an analytics event before each
 * update attempt. On activation it asks the mesh state controller to synchronize. Its subheader
 * uses the MeshnetInformDisabledShort text both initially and after a language change.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;

/// <summary>
/// View model for the deprecated meshnet component.
/// </summary>
internal class MeshnetDeprecatedComponentViewModel : BaseFeatureDeprecatedViewModel, IBreadcrumb
{
    private readonly IMeshnetStateController _meshnetStateController;
    /// <summary>
    /// A separate reference is kept because the base class's facade field is private.
    /// </summary>
    private readonly IEventFacade _eventFacade;

    private IBreadcrumb? _parentCrumb;
    private string _title;

    /// <summary>
    /// Initializes a new instance of the <see cref="MeshnetDeprecatedComponentViewModel" /> class.
    /// </summary>
    public MeshnetDeprecatedComponentViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IMeshnetStateController meshnetStateController)
        : base(appUpdateChecker, eventFacade, translationProvider)
    {
        _meshnetStateController = meshnetStateController;
        _eventFacade = eventFacade;

        // The title is read once from translations, at construction.
        _title = TranslationKeys.MeshnetInaccessible.GetEnumValue();
    }

    /// <inheritdoc />
    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            // Equals on the interface reference avoids raising a notification when the same parent
            // is assigned again.
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange();
        }
    }

    /// <inheritdoc />
    public string Title
    {
        get => _title;
        set
        {
            if (string.Equals(_title, value, System.StringComparison.Ordinal))
            {
                return;
            }

            _title = value;
            NotifyOfPropertyChange();
        }
    }

    /// <inheritdoc />
    public override async Task UpdateApplication()
    {
        // The analytics event is awaited first, so the click is published before the base method
        // changes the progress state or starts the update.
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "update_now", "meshnet_needs_update"));
        await base.UpdateApplication();
    }

    protected override string InitialSubHeaderText =>
        TranslationKeys.MeshnetInformDisabledShort.GetEnumValue();

    /// <summary>
    /// Uses the same key as InitialSubHeaderText, so a language switch re-renders the default
    /// subheader in the new language.
    /// </summary>
    protected override void HandleLanguageChanged(object? sender, System.EventArgs e)
    {
        SubHeaderText = TranslationKeys.MeshnetInformDisabledShort.GetEnumValue();
    }

    /// <inheritdoc />
    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Each time the screen activates, it waits for the mesh state controller to synchronize.
        await _meshnetStateController.Synchronize();
    }
}

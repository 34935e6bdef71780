/*
 * Runs the dashboard tab as a Caliburn.Micro conductor that keeps all of its
 * DashboardItemViewModel children active together. It also gives the shell the tab's icon,
 * tooltip, availability, bubble and card-layout state. On initialization it has DashboardZone
 * build the items and copies them into the conductor before the base initialization runs.
 * Activation and tab clicks report analytics events through IBridaLiaUiEvents under the
 * home-screen name, while deactivation only logs. The two SetState overloads let outside code
 * change the card layout, which raises a change notification for the view, and the icon's bubble
 * state.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.LorbeRel.Shell.Dashboard.Localization;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;

namespace BrareVan.LorbeRel.Shell.Dashboard.ViewModels;

public partial class DashboardContainerViewModel : Conductor<DashboardItemViewModel>.Collection.AllActive,
    IIconState,
    ITooltip,
    BrareVan.LorbeRel.Shell.Abstractions.Main.IAvailabilityState,
    ITabClickAware,
    IDashboardBubbleState,
    ICardLayoutStateController
{
    /// <summary>
    /// Screen name passed as the second argument of every analytics call in this class.
    /// </summary>
    private const string AnalyticsHomeScreen = "home_screen";

    private readonly DashboardZone _zone;
    private readonly IBridaLiaUiEvents _bridaLiaUiEvents;
    private readonly ILogger<DashboardContainerViewModel> _logger;
    /// <summary>
    /// Set to true in the constructor; the private setter raises a change notification only when
    /// the value actually changes.
    /// </summary>
    private bool _isAvailable;

    public DashboardContainerViewModel(
        DashboardZone zone,
        IBridaLiaUiEvents bridaLiaUiEvents,
        ILogger<DashboardContainerViewModel> logger)
    {
        _zone = zone;
        _bridaLiaUiEvents = bridaLiaUiEvents;
        _logger = logger;

        // The icon starts with its bubble hidden, and SetState(BubbleState) later changes this
        // same instance rather than replacing it.
        Icon = new Abstractions.Main.IconState.Icon
        {
            Active = IconTypes.DashboardIconActive,
            Inactive = IconTypes.DashboardInactive,
            BubbleState = BubbleState.Hidden
        };

        _isAvailable = true;
    }

    public Abstractions.Main.IconState.Icon Icon { get; }

    public string? TooltipText => TranslationKeys.MapLabel.GetEnumValue();

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            if (_isAvailable == value)
            {
                return;
            }
            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    /// <summary>
    /// The zone's items are built and added before the base call, so the conductor already holds
    /// them when it first activates its children.
    /// </summary>
    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        LogInitializing();
        _zone.InitializeItems();

        // Entries that the zone skipped are not added here.
        Items.AddRange(_zone.Items);
        LogFinishedInitializing();
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LogActivating();
        // The screen-shown event is reported before the base call activates the child items.
        _bridaLiaUiEvents.ItemShown(string.Empty, AnalyticsHomeScreen, UIItemType.ControlsDashboard, string.Empty);
        await base.OnActivateAsync(cancellationToken);
        LogFinishedActivating();
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        LogDeactivating();
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    /// <summary>
    /// Expanded while a tile (the map) takes the whole dashboard; the view lays the tiles out by it.
    /// </summary>
    public CardLayoutState CardLayoutState { get; private set; }

    public void SetState(CardLayoutState state)
    {
        CardLayoutState = state;
        // The auto-property raises nothing by itself, so this notification is what tells the view
        // to lay out the tiles again.
        NotifyOfPropertyChange(nameof(CardLayoutState));
    }

    public Task OnTabClicked(CancellationToken ct)
    {
        // Each tab click is reported as a click on the home screen, and the method finishes at
        // once.
        _bridaLiaUiEvents.ItemClicked(string.Empty, AnalyticsHomeScreen, UIItemType.MyProtectionMenu, string.Empty);

        return Task.CompletedTask;
    }

    public void SetState(BubbleState state)
    {
        // Sets the icon's bubble state directly; no notification is raised here.
        Icon.BubbleState = state;
    }

    /// <summary>
    /// Source-generated Debug-level messages that mark each lifecycle step.
    /// </summary>
    [LoggerMessage(LogLevel.Debug, "Initializing")]
    private partial void LogInitializing();

    [LoggerMessage(LogLevel.Debug, "Finished initializing")]
    private partial void LogFinishedInitializing();

    [LoggerMessage(LogLevel.Debug, "Activating")]
    private partial void LogActivating();

    [LoggerMessage(LogLevel.Debug, "Deactivating")]
    private partial void LogDeactivating();

    [LoggerMessage(LogLevel.Debug, "Finished activating")]
    private partial void LogFinishedActivating();
}

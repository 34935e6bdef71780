/*
 * Screen wrapping one settings item that exposes the item's view, its availability state, a
 * divider flag, and a command to open an inner settings tab. OnInitializeAsync copies the view
 * from the wrapped item. Activation and deactivation are forwarded to the wrapped item's data
 * context when it implements the matching lifecycle interfaces. Dispose is passed on to the
 * wrapped item.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Settings.ViewModels.DefaultStates;
using BrareVan.LorbeRel.Shell.Settings.Zone;
using BrareVan.UI.Commands;
using INavigator = BrareVan.LorbeRel.Shell.Abstractions.Navigation.INavigator;

namespace BrareVan.LorbeRel.Shell.Settings.ViewModels;

internal class ItemViewModel : Screen, IDisposable
{
    private const string AnalyticsDefaultFormReference = "settings";

    private readonly ViewViewModel _item;
    private readonly string? _navigationToInnerItem;
    private readonly INavigator _navigator;
    private readonly IBridaLiaUiEvents _appUiEvents;
    private readonly ItemAnalytics? _analytics;
    private IAvailabilityState? _availability;
    private bool _showDivider;
    private FrameworkElement? _view;
    private readonly bool _hasInnerItem;

    /// <summary>
    /// Read from the wrapped item on every access, not cached.
    /// </summary>
    private object DataContext => _item.DataContext;

    public ItemViewModel(
        ViewViewModel item,
        string? navigationToInnerItem,
        ICommandFactory commandFactory,
        INavigator navigator,
        IBridaLiaUiEvents appUiEvents,
        ItemAnalytics? analytics)
    {
        _item = item;
        _navigationToInnerItem = navigationToInnerItem;
        _navigator = navigator;
        _appUiEvents = appUiEvents;
        _analytics = analytics;

        // The factory wraps NavigateToInnerItem, which receives a cancellation token, as an
        // ICommand.
        NavigateToInnerItemCommand = commandFactory.Create(
            "NavigateToInnerItemCommand",
            NavigateToInnerItem);
    }

    /// <summary>
    /// Resolved on first read and then cached, so a later data context change is not picked up.
    /// When the data context does not implement IAvailabilityState, the shared always-available
    /// default is used.
    /// </summary>
    public IAvailabilityState Availability => _availability ??=
        DataContext as IAvailabilityState ??
        DefaultAvailability.Instance;

    public bool ShowDivider
    {
        get => _showDivider;
        internal set
        {
            if (_showDivider == value)
            {
                return;
            }

            _showDivider = value;
            NotifyOfPropertyChange();
        }
    }

    public FrameworkElement? View
    {
        get => _view;
        private set
        {
            if (Equals(_view, value))
            {
                return;
            }

            _view = value;
            NotifyOfPropertyChange();
        }
    }

    public bool HasInnerItem
    {
        get => _hasInnerItem;
        // Init-only, so this notification can fire only during object initialization.
        init
        {
            if (_hasInnerItem == value)
            {
                return;
            }

            _hasInnerItem = value;
            NotifyOfPropertyChange();
        }
    }

    public ICommand NavigateToInnerItemCommand { get; }

    private Task NavigateToInnerItem(CancellationToken ct)
    {
        // The click event is sent only when OnClick is non-blank, with the form reference
        // defaulting to "settings".
        if (!string.IsNullOrWhiteSpace(_analytics?.OnClick))
        {
            _appUiEvents.ItemClicked(
                _analytics.FormReference ?? AnalyticsDefaultFormReference,
                _analytics.OnClick,
                UIItemType.Button,
                string.Empty);
        }

        // The null-forgiving operator assumes an inner navigation target was supplied whenever
        // this command can run.
        return _navigator.NavigateToSettingsTab((NavigationUri)_navigationToInnerItem!, ct);
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The view is copied once; later changes on the wrapped item are not reflected.
        View = _item.View;

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // The two checks are independent: a data context implementing both interfaces gets
        // ActivateAsync first, then OnActivate.
        if (DataContext is IActivate activateAware)
        {
            await activateAware.ActivateAsync(ct);
        }

        if (DataContext is IActivateAware simpleActivateAware)
        {
            await simpleActivateAware.OnActivate(ct);
        }
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken ct)
    {
        // As with activation, both calls run when both interfaces are implemented, with the close
        // flag passed only to DeactivateAsync.
        if (DataContext is IDeactivate deactivateAware)
        {
            await deactivateAware.DeactivateAsync(close, ct);
        }

        if (DataContext is IDeactivateAware simpleDeactivateAware)
        {
            await simpleDeactivateAware.OnDeactivate(ct);
        }
    }

    public void Dispose()
    {
        _item.Dispose();
    }
}

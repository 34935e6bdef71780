/*
 * Wraps a nested settings page: it hosts the view and data context of a ViewViewModel, labels a
 * back button with the parent tab's title, and navigates back to that tab. Activation and
 * deactivation are passed on to the data context when it implements the matching Caliburn or
 * lifecycle interfaces. Optional analytics are sent when the page is shown and when the back
 * button is used. The segment, titles and analytics settings arrive through construction, and
 * Dispose disposes the wrapped ViewViewModel.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Settings.Localization;
using BrareVan.LorbeRel.Shell.Settings.Zone;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using UIItemType = BrareVan.FendaTo.Core.Enums.UIItemType;

namespace BrareVan.LorbeRel.Shell.Settings.ViewModels;

[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Convention. Uppercased parameter indicates this is a constructor parameter.")]
internal class InnerItemViewModel : Screen, IDisposable, INavigatableSegment
{
    /// <summary>
    /// Item name sent with the click event when the back button is used.
    /// </summary>
    private const string AnalyticsBackButton = "back";
    /// <summary>
    /// Reference used for shown events when the analytics settings give no OnShowFromReference.
    /// </summary>
    private const string AnalyticsDefaultFormReference = "settings";

    private readonly ViewViewModel _item;
    private readonly IBridaLiaUiEvents _appUiEvents;
    private readonly InnerItemAnalytics _analytics;
    /// <summary>
    /// Navigation name of the parent settings tab that the back command returns to.
    /// </summary>
    private readonly string _parentNavigation;
    private readonly INavigator _navigator;
    private FrameworkElement? view;
    private object? dataContext;

    public FrameworkElement? View
    {
        get => view;
        private set
        {
            if (Equals(view, value))
            {
                return;
            }

            view = value;
            NotifyOfPropertyChange();
        }
    }

    public object? DataContext
    {
        get => dataContext;
        private set
        {
            if (Equals(dataContext, value))
            {
                return;
            }

            dataContext = value;
            NotifyOfPropertyChange();
        }
    }

    public ICommand NavigateBackCommand { get; }

    public required Enum Title
    {
        get => field;
        init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public required Enum Subtitle
    {
        get => field;
        init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public required Enum ParentTitle
    {
        get => field;
        init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Starts empty and is filled only on activation, once the localized template and the parent
    /// title are available.
    /// </summary>
    public string BackButtonName
    {
        get => field;
        private set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    } = string.Empty;

    /// <summary>
    /// Unlike the titles, Segment keeps an internal setter, so code in this assembly can change it
    /// after construction and bindings are notified.
    /// </summary>
    public required NavigationSegment Segment
    {
        get => field;
        internal set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public InnerItemViewModel(
        /* @inject */ ViewViewModel item,
        /* @inject */ IBridaLiaUiEvents appUiEvents,
        /* @inject */ InnerItemAnalytics analytics,
        /* @inject */ string parentNavigation,
        /* @inject */ ICommandFactory commandFactory,
        /* @inject */ INavigator navigator)
    {
        _item = item;
        _appUiEvents = appUiEvents;
        _analytics = analytics;
        _parentNavigation = parentNavigation;
        _navigator = navigator;

        NavigateBackCommand = commandFactory.Create(nameof(NavigateBackCommand), NavigateBack);
    }

    /// <summary>
    /// A click event is reported only when a back form reference is configured. Navigation to the
    /// parent tab happens either way, and its task is returned, so the command completes when
    /// navigation does.
    /// </summary>
    private Task NavigateBack(CancellationToken arg)
    {
        if (!string.IsNullOrWhiteSpace(_analytics.OnBackFormReference))
        {
            _appUiEvents.ItemClicked(
                _analytics.OnBackFormReference,
                AnalyticsBackButton,
                UIItemType.None,
                string.Empty);
        }

        return _navigator.NavigateToSettingsTab(_parentNavigation, arg);
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // View and data context are read again from the wrapped item on every activation, so the
        // page shows whatever the item holds at that moment.
        View = _item.View;
        DataContext = _item.DataContext;

        var format = CultureInfo.CurrentCulture;
        var backButtonAltText = TranslationKeys.SettingsInnerItemBackButtonAltText;
        // The localized back-button template receives the parent title as format argument 0 and is
        // formatted with the current culture. A null parent title becomes an empty string.
        BackButtonName = string.Format(format, backButtonAltText.GetEnumValue(), ParentTitle?.GetEnumValue() ?? string.Empty);

        // A data context may implement both IActivate and IActivateAware; both calls are then
        // awaited, with Caliburn's activation first.
        if (DataContext is IActivate activator)
        {
            await activator.ActivateAsync(ct);
        }

        if (DataContext is IActivateAware activateAware)
        {
            await activateAware.OnActivate(ct);
        }

        // A shown event needs a non-blank OnShow name, and it falls back to the default reference
        // when OnShowFromReference is null.
        if (!string.IsNullOrWhiteSpace(_analytics.OnShow))
        {
            _appUiEvents.ItemShown(
                _analytics.OnShowFromReference ?? AnalyticsDefaultFormReference,
                _analytics.OnShow,
                UIItemType.sideBar,
                string.Empty);
        }
    }

    /// <summary>
    /// Deactivation follows the same order as activation and passes the close flag to a Caliburn
    /// deactivator.
    /// </summary>
    protected override async Task OnDeactivateAsync(bool close, CancellationToken ct)
    {
        if (DataContext is IDeactivate deactivator)
        {
            await deactivator.DeactivateAsync(close, ct);
        }

        if (DataContext is IDeactivateAware deactivateAware)
        {
            await deactivateAware.OnDeactivate(ct);
        }
    }

    public void Dispose()
    {
        _item.Dispose();
    }
}

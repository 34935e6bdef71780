/*
 * Represents one settings tab: it pairs a menu entry with the group page and, as a one-active
 * conductor, keeps that page as its active child. On activation it logs the tab and reports a
 * user-journey event and a shown analytics event when those are configured. It then activates the
 * page, and navigation that lands on the tab activates the page again. GetChildren exposes the
 * page and its inner pages for navigation, and Dispose passes disposal on to the page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using Screen = Caliburn.Micro.Screen;

namespace BrareVan.LorbeRel.Shell.Settings.ViewModels;

[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Convention. Uppercased parameter indicates this is a constructor parameter.")]
internal partial class GroupContainerViewModel : Conductor<Screen>.Collection.OneActive, IDisposable, INavigatableSegment, IAfterNavigation
{
    /// <summary>
    /// Source reference attached to the shown event this tab reports.
    /// </summary>
    private const string AnalyticsFromReference = "settings_window";

    private readonly IBridaLiaUiEvents _appUiEvents;
    private readonly ILogger _logger;
    /// <summary>
    /// Identifier written to the log when the tab activates.
    /// </summary>
    public readonly string Id;

    public GroupContainerViewModel(
        string id,
        /* @inject */ MenuItemViewModel menuItem,
        /* @inject */ GroupViewModel itemContainer,
        /* @inject */ IBridaLiaUiEvents appUiEvents,
        /* @inject */ ILogger logger)
    {
        _appUiEvents = appUiEvents;
        _logger = logger;
        Id = id;
        MenuItem = menuItem;
        ItemContainer = itemContainer;
    }

    public MenuItemViewModel MenuItem { get; }

    public GroupViewModel ItemContainer { get; }

    /// <summary>
    /// The init accessor skips the assignment and the notification when the value is unchanged. As
    /// with the other required properties here, it can only run inside an object initializer.
    /// </summary>
    public required string AutomationId
    {
        get => field;
        init
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public required string UserJourneyEvent
    {
        get => field;
        init
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public required GroupAnalytics Analytics
    {
        get => field;
        init
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public required NavigationSegment Segment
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

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LogActivating(Id);

        // Blank or whitespace event names are skipped, so a tab without a journey event reports
        // nothing.
        if (!string.IsNullOrWhiteSpace(UserJourneyEvent))
        {
            _logger.LogUserJourneyEvent(UserJourneyEvent);
        }

        // A shown event is sent only when the configured OnShow name is non-blank. It is tagged as
        // a side-bar item with this window's reference.
        if (!string.IsNullOrWhiteSpace(Analytics.OnShow))
        {
            _appUiEvents.ItemShown(AnalyticsFromReference, Analytics.OnShow, UIItemType.sideBar, string.Empty);
        }

        // The page becomes the active child before base activation, so activating the tab also
        // brings its page up.
        ActiveItem = ItemContainer;
        return base.OnActivateAsync(cancellationToken);
    }

    public Task OnAfterNavigation(NavigationArgs args, CancellationToken ct)
    {
        // Once navigation lands on this tab, the page is activated through the conductor.
        return ActivateItemAsync(ItemContainer, ct);
    }

    /// <summary>
    /// The page comes first, followed by its inner pages. Each inner page is cast with as, so any
    /// child that is not a Screen is yielded as null.
    /// </summary>
    public override IEnumerable<Screen> GetChildren()
    {
        yield return ItemContainer;

        foreach (var item in ((INavigationContainer)ItemContainer).GetChildren())
        {
            yield return item as Screen;
        }
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating '{id}' settings group view")]
    private partial void LogActivating(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Deactivating '{id}' settings group view")]
    private partial void LogDeactivating(string id);

    /// <summary>
    /// Disposing the tab disposes only the page; the menu item is not disposed here.
    /// </summary>
    public void Dispose()
    {
        ItemContainer.Dispose();
    }
}

/*
 * Handles theme-changed messages. It stores the new theme in the static CurrentTheme and awaits
 * every registered handler one after another. The registry is static and shared by every instance:
 * handlers are grouped by the runtime type of the view that registered them, and a separate owner
 * list records which view added which handler, so one view's handlers can be removed without
 * touching those of other views of the same type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Theming;
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;

public class ThemeChangedHandlerManager : IUiEventHandler<ThemeChangedMessage>
{
    private readonly ILogger _logger;
    /// <summary>
    /// Keyed by view type, and each list holds the handlers of every instance of that type.
    /// </summary>
    private static readonly Dictionary<Type, List<Func<Theme, Task>>> _subscriptions = [];
    /// <summary>
    /// Owner pairs allow RemoveViewHandlers to find the handlers of one view instance among those
    /// shared by its type.
    /// </summary>
    private static readonly List<(object View, Func<Theme, Task> Handler)> _owners = [];

    public ThemeChangedHandlerManager(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.CreateLogger("ThemingLogger");
    }

    public static Theme CurrentTheme { get; private set; }

    public async Task Handle(ThemeChangedMessage notification, CancellationToken cancellationToken)
    {
        // CurrentTheme is logged before it is overwritten, so the log shows the old and new
        // themes; before the first message it still holds the default value.
        _logger.LogDebug("Theme changed handler manager handling change from {OldTheme} to {NewTheme}...", CurrentTheme, notification.Theme);

        // The theme is stored before any handler runs, so a handler that reads CurrentTheme sees
        // the new one.
        CurrentTheme = notification.Theme;

        await HandleSubscriptions(notification.Theme);

        _logger.LogDebug("Theme changed handler manager handling change done!");
    }

    private async Task HandleSubscriptions(Theme theme)
    {
        // Handlers run one at a time, and an exception from one stops the rest and reaches the
        // caller of Handle.
        foreach (var handlers in _subscriptions.Values)
        {
            await ExecuteHandlers(theme, handlers);
        }
    }

    private async Task ExecuteHandlers(Theme theme, List<Func<Theme, Task>> handlers)
    {
        _logger.LogDebug("Theme changed handler manager executing action...");

        foreach (var handler in handlers)
        {
            await handler(theme);
        }

        _logger.LogDebug("Theme changed handler manager executing action... Done!");
    }

    public static void AddHandlerTyped(object view, Func<Theme, Task> onThemeChanged)
    {
        var viewType = view.GetType();
        // Adding the same view and handler twice records two entries, and both run.
        _owners.Add((view, onThemeChanged));

        if (!_subscriptions.TryGetValue(viewType, out var handlers))
        {
            // The first handler for a type creates that type's list.
            _subscriptions[viewType] = [onThemeChanged];
        }
        else
        {
            handlers.Add(onThemeChanged);
        }
    }

    public static void RemoveViewHandlers(object view)
    {
        if (view is not null)
        {
            // Only the handlers registered by this instance are dropped.
            if (_subscriptions.TryGetValue(view.GetType(), out var handlers))
            {
                // FindAll returns a separate list, so removing from handlers while looping over it
                // is allowed. List.Remove drops the first matching delegate. A type's list stays
                // in the dictionary even once it is empty.
                foreach (var (_, handler) in _owners.FindAll(o => ReferenceEquals(o.View, view)))
                {
                    handlers.Remove(handler);
                }
            }
            // The owner entries are removed even when the view's type has no registered handlers.
            _owners.RemoveAll(o => ReferenceEquals(o.View, view));
        }
    }
}

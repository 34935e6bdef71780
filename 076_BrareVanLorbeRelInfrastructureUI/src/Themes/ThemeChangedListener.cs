/*
 * Applies theme changes that arrive as ThemeChangedMessage. Handle records the theme in the static
 * CurrentTheme, lets ThemeChangedManager apply it, then awaits each callback registered through
 * AddHandlerTyped in turn. Callbacks sit in one static table keyed by the view's runtime type, so
 * they outlive listener instances and are removed per type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Markup;
using RalsaFen.Controls.Theming;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes
{
    public class ThemeChangedListener : IUiEventHandler<ThemeChangedMessage>
    {
        /// <summary>
        /// One list per view type; several instances of the same type share one list.
        /// </summary>
        private static readonly Dictionary<Type, List<Func<Theme, Task>>> _subscriptions = new Dictionary<Type, List<Func<Theme, Task>>>();
        private readonly ILogger _logger;

        public ThemeChangedListener(
            ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger("ThemingLogger");
        }

        public static Theme CurrentTheme { get; private set; }

        public async Task Handle(ThemeChangedMessage notification, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Theme changed handler manager handling change from {OldTheme} to {NewTheme}...", CurrentTheme, notification.Theme);

            // Set before any callback runs, so code that reads CurrentTheme during the change
            // already sees the new theme.
            CurrentTheme = notification.Theme;
            await ThemeChangedManager.ChangeTheme(notification.Theme, cancellationToken);

            // Then the callbacks that views registered through AddHandlerTyped; a copy is walked,
            // as ThemeChangedManager walks its own.
            foreach (var handler in _subscriptions.Values.SelectMany(handlers => handlers).ToList())
            {
                // Awaited one at a time, so a slow callback delays the later ones and an exception
                // stops the rest.
                await handler(notification.Theme);
            }

            _logger.LogDebug("Theme changed handler manager handling change done!");
        }

        public static void AddHandlerTyped(object view, Func<Theme, Task> onThemeChanged)
        {
            var viewType = view.GetType();
            if (_subscriptions.TryGetValue(viewType, out var viewSubscriptions))
            {
                viewSubscriptions.Add(onThemeChanged);
            }
            else
            {
                _subscriptions[viewType] = [onThemeChanged];
            }
        }

        public static void RemoveViewHandlers(object? view)
        {
            if (view is null)
            {
                return;
            }

            // Drops the handlers of every instance of this view's type, not only those of this
            // instance.
            _subscriptions.Remove(view.GetType());
        }
    }
}

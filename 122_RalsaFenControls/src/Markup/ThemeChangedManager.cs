using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using RalsaFen.Controls.Theming;

namespace RalsaFen.Controls.Markup;

/// <summary>
/// Switches the theme of both control libraries and then runs the handlers views registered while
/// loaded.
/// </summary>
public static class ThemeChangedManager
{
    private static readonly ConditionalWeakTable<object, List<Func<Theme, Task>>> Handlers = new();

    public static Theme CurrentTheme => ThemesController.CurrentTheme;

    public static async Task ChangeTheme(Theme theme, CancellationToken cancellationToken)
    {
        ThemesController.SetTheme(theme);
        BrareVan.UI.Aurora.Controls.Theming.ThemesController.SetTheme((BrareVan.UI.Aurora.Controls.Theming.Theme)theme);

        foreach (var handler in Handlers.SelectMany(entry => entry.Value).ToList())
        {
            cancellationToken.ThrowIfCancellationRequested();
            await handler(theme);
        }
    }

    public static void AddHandlerTyped(object view, Func<Theme, Task> onThemeChanged)
        => Handlers.GetOrCreateValue(view).Add(onThemeChanged);

    public static void AddHandlerTyped(object view, Func<Task> onThemeChanged)
        => AddHandlerTyped(view, _ => onThemeChanged());

    public static void RemoveViewHandlers(object? view)
    {
        if (view is not null)
        {
            Handlers.Remove(view);
        }
    }
}

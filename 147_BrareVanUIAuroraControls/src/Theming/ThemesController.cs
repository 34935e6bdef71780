namespace BrareVan.UI.Aurora.Controls.Theming;

/// <summary>
/// The app's current theme; setting it tells every themed resource to refresh.
/// </summary>
public static class ThemesController
{
    public static Theme CurrentTheme { get; private set; }

    public static void SetTheme(Theme theme)
    {
        CurrentTheme = theme;
        ThemeProvider.OnThemeChanged();
    }
}

/// <summary>
/// Announces theme changes to ThemedResource and skeleton elements.
/// </summary>
public static class ThemeProvider
{
    public static event EventHandler? ThemeChanged;

    internal static void OnThemeChanged() => ThemeChanged?.Invoke(null, EventArgs.Empty);
}

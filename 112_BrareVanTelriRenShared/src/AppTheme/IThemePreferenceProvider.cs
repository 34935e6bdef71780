namespace BrareVan.TelriRen.Shared.AppTheme;

public interface IThemePreferenceProvider
{
    bool ShouldAppsUseLightMode();
}

using RalsaFen.Controls.Theming;

namespace BrareVan.TelriRen.Shared.AppTheme;

public interface IThemeControllerAdapter
{
    void SetTheme(Theme theme);
}

/*
 * MediatR notification carrying the theme that ThemeManager has just applied.
 */
using MediatR;
using RalsaFen.Controls.Theming;

namespace BrareVan.TelriRen.Shared.AppTheme
{
    public sealed record ThemeChanged(Theme Theme) : INotification
    {
        public Theme Theme = Theme;
    }
}

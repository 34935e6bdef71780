/*
 * Immutable message carrying the new theme, which ThemeChangedListener.Handle applies and passes
 * on.
 */
using RalsaFen.Controls.Theming;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes
{
    public sealed class ThemeChangedMessage
    {
        public ThemeChangedMessage(Theme theme)
        {
            Theme = theme;
        }

        public Theme Theme { get; }
    }
}

/*
 * Keeps the app theme in step with the Windows light/dark setting: UpdateTheme reads the
 * preference, applies it through the adapter and publishes ThemeChanged through MediatR. The
 * constructor subscribes to SystemEvents.UserPreferenceChanged so that later changes in the
 * General category repeat that update, and Dispose removes the subscription.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Theming;
using Microsoft.Win32;

namespace BrareVan.TelriRen.Shared.AppTheme
{
    public class ThemeManager : IThemeManager, IDisposable
    {
        private readonly IThemeControllerAdapter _adapter;
        private readonly IThemePreferenceProvider _themePreferenceProvider;
        private readonly ILogger<ThemeManager> _logger;
        private readonly IMediator _mediator;

        public ThemeManager(IThemeControllerAdapter adapter,
            IThemePreferenceProvider themePreferenceProvider,
            ILogger<ThemeManager> logger,
            IMediator mediator)
        {
            _adapter = adapter;
            _themePreferenceProvider = themePreferenceProvider;
            _logger = logger;
            _mediator = mediator;

            // SystemEvents is static, so this subscription keeps the instance reachable until
            // Dispose unsubscribes it.
            SystemEvents.UserPreferenceChanged += SystemEventsUserPreferenceChanged;
        }

        public async Task UpdateTheme()
        {
            try
            {
                var themePreference = GetThemePreference();
                _adapter.SetTheme(themePreference);
                // Published only after SetTheme returns, so handlers see a theme that is already
                // applied; a failure in reading, applying or publishing is logged and not
                // rethrown.
                await _mediator.Publish(new ThemeChanged(themePreference));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to update app theme");
            }
        }

        private Theme GetThemePreference()
        {
            return _themePreferenceProvider.ShouldAppsUseLightMode() ? Theme.Light : Theme.Dark;
        }

        private async void SystemEventsUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            try
            {
                // Only changes in the General category trigger a refresh; every other category is
                // ignored.
                if (e.Category == UserPreferenceCategory.General)
                {
                    await UpdateTheme();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to change theme on user preferences changed");
            }
        }

        public void Dispose()
        {
            SystemEvents.UserPreferenceChanged -= SystemEventsUserPreferenceChanged;
        }
    }
}

/*
 * Decides between light and dark mode from the current user's AppsUseLightTheme registry value.
 */
using System;
using BrareVan.TelriRen.Shared.WindowsRegistry;

namespace BrareVan.TelriRen.Shared.AppTheme
{
    public class ThemePreferenceProvider : IThemePreferenceProvider
    {
        private const string AppLightModeKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
        private const string AppLightModeValueName = "AppsUseLightTheme";
        private readonly IRegistryManager _registryManager;

        public ThemePreferenceProvider(IRegistryManager registryManager)
        {
            _registryManager = registryManager;
        }

        public bool ShouldAppsUseLightMode()
        {
            var themeRegistryValue = _registryManager.GetCurrentUserRegistryValue(AppLightModeKeyPath, AppLightModeValueName);
            // A missing value counts as light mode; otherwise Convert.ToBoolean turns the stored
            // number into a flag, so 0 means dark and any non-zero value means light.
            return themeRegistryValue == null || Convert.ToBoolean(themeRegistryValue);
        }
    }
}

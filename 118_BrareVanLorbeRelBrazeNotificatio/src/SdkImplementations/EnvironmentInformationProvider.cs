using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Configuration;

namespace BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;

/// <summary>
/// Describes this machine and app to Braze: OS, screen, locale, time zone and app version.
/// </summary>
internal sealed class EnvironmentInformationProvider : IEnvironmentInformationProvider
{
    public BrazeEnvironmentInformation GetEnvironmentInformation()
    {
        var version = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0);
        return new BrazeEnvironmentInformation
        {
            UserAgent = $"LorbeRel/{version} ({RuntimeInformation.OSDescription})",
            BrowserName = "LorbeRel",
            BrowserVersion = version.ToString(),
            OsVersion = Environment.OSVersion.Version.ToString(),
            DisplayResolution = new Resolution
            {
                Width = (int)System.Windows.SystemParameters.PrimaryScreenWidth,
                Height = (int)System.Windows.SystemParameters.PrimaryScreenHeight,
            },
            Locale = CultureInfo.CurrentUICulture.Name,
            TimeZone = TimeZoneInfo.Local.Id,
            AppVersion = version.ToString(3),
            AppBuildVersion = version,
        };
    }
}

using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Localization;

/// <summary>
/// The user's regional format (dates, numbers), which can differ from the app's UI language.
/// </summary>
internal static class WindowsUserLocale
{
    private const int LocaleNameMaxLength = 85;

    public static CultureInfo Culture
    {
        get
        {
            if (!OperatingSystem.IsWindows())
            {
                return CultureInfo.CurrentCulture;
            }

            var name = new StringBuilder(LocaleNameMaxLength);
            return GetUserDefaultLocaleName(name, LocaleNameMaxLength) > 0
                ? CultureInfo.GetCultureInfo(name.ToString())
                : CultureInfo.CurrentCulture;
        }
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetUserDefaultLocaleName(StringBuilder localeName, int localeNameLength);
}

/*
 * Produces the "scan completed" text for a vulnerable-apps group in a grouped collection view. It
 * takes a CollectionViewGroup and checks its name against the vulnerable-apps group key. It then
 * takes the first vulnerable-app item's DetectedAt as the scan date and formats it into a
 * translated template. Any mismatch yields an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.Localization;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization;
using STranslatedStringParser = LorbeRel.Resources.Properties.Translations;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

/// <summary>
/// WPF IValueConverter, which converts forward direction: a vulnerable apps group
/// to its "scan completed" date text.
/// </summary>
[ValueConversion(typeof(System.Windows.Data.CollectionViewGroup), typeof(string))]
internal class VulnerableAppsScanCompletedConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not System.Windows.Data.CollectionViewGroup group)
        {
            return string.Empty;
        }

        // The group name may be a ThreatGroup or a plain string, and either is reduced to a key
        // before the comparison.
        var translationKey = group.Name is ThreatGroup threatGroup
            ? threatGroup.TranslationKey
            : group.Name as string;
        if (translationKey != "ProtectionActivityGroupVulnerableApps")
        {
            return string.Empty;
        }

        // Only the first VulnerableApp item in group order is used, and its date stands for the
        // whole group.
        var firstItem = group.Items
            .OfType<ThreatInfo>()
            .FirstOrDefault(t => t.Category == UnifiedThreatCategory.VulnerableApp);
        if (firstItem is null)
        {
            return string.Empty;
        }

        // The template's culture falls back from the app culture to the binding culture to the
        // current culture, and the English template is used when no translation exists.
        var appCulture = AppCultureProvider.Culture ?? culture ?? CultureInfo.CurrentCulture;
        var scanCompletedKey = "ProtectionActivityScanCompleted";
        var scanCompletedFormat = STranslatedStringParser.ResourceManager.GetString(scanCompletedKey, appCulture) ??
            "Scan completed: {0}";
        // The date uses the Windows user locale's short date pattern, not the app culture.
        var formattedDate = firstItem.DetectedAt.ToString("d", WindowsUserLocale.Culture);
        // The result starts with a space, as in " Scan completed: " followed by the date.
        return " " + string.Format(appCulture, scanCompletedFormat, formattedDate);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
